/*
 * Reads the siege from its view at Start, and each frame shows the cooldown panel with the
 * remaining time while the siege is cooling down.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SiegeCanvas : MonoBehaviour {
    public SiegeView siegeView;
    public RectTransform cooldownPanel;
    public TextMeshProUGUI lblTime;

    public Siege Siege { get; private set; }

    void Start() {
        Siege = siegeView.Siege;
    }

    void Update() {
        cooldownPanel.gameObject.SetActiveUI(Siege.IsCoolingDown);
        if (Siege.IsCoolingDown) {
            lblTime.text = Unit.TimeSpan(Siege.GetRemainingCoolingDownTime());
        }
    }
}
