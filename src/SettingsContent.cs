/*
 * Menu window content. At Start it shows the version and GUID, binds the toggles to their settings
 * and initialises the debug panel with the game. Show clones it into a new window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsContent : MonoBehaviour {
    public Game game;
    public GameLoader gameLoader;

    public Text textVersion;
    public Text textGUID;

    public Window windowPrefab;

    public DebugPanel DebugPanel;

    public Toggle toggleFOW;
    public Toggle toggleMusic;

    void Start() {
        textVersion.text = $"Version {Application.version}";
        textGUID.text = $"{App.current.Guid}";
        BindToogleSetting(toggleFOW, Settings.current.fogOfWar);
        BindToogleSetting(toggleMusic, Settings.current.backgroundMusic);
        DebugPanel.Init(game);
    }

    public void SendFeedback() {
        Application.OpenURL("mailto:feedback@studio.example");
    }

    public void Show() {
        var window = Instantiate(windowPrefab);
        var content = Instantiate(this);
        window.Show("Menu", content.GetComponent<RectTransform>());
    }

    /// <summary>
    /// The listener is added only after the stored value is set, so that first assignment does not
    /// write back to the setting. The toggle's UI sound is muted around the assignment.
    /// </summary>
    public static void BindToogleSetting(Toggle toggle, Settings.Property<bool> prop) {
        var audio = toggle.GetComponent<UIAudio>();
        if (audio != null) {
            audio.muted = true;
        }
        toggle.isOn = prop.RealValue;
        if (audio != null) {
            audio.muted = false;
        }
        toggle.onValueChanged.AddListener(x => {
            prop.Value = x;
        });
    }
}
