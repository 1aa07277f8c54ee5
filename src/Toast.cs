/*
 * Scene-wide notifier reached through the static current field, which Awake points at the latest
 * instance. It has two channels: a coloured text toast and an icon toast with a title and body.
 * Each is shown by firing its animator's Show trigger. Info, error and item messages also play a
 * sound.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Toast : MonoBehaviour {
    public static Toast current;

    public TextMeshProUGUI toastText;
    public Animator toastAnimator;

    public Image iconImage;
    public TextMeshProUGUI iconTitle;
    public TextMeshProUGUI iconText;
    public Animator iconAnimator;

    [Header("Icons")]
    public Sprite victoryIcon;
    public Sprite defeatIcon;

    [Header("Sounds")]
    public AudioClip errorSound;
    public AudioClip infoSound;
    public AudioClip itemSound;

    public void Awake() {
        current = this;
    }

    void ShowIconText(Sprite icon, string title, string text) {
        iconImage.sprite = icon;
        iconTitle.text = title;
        // An empty title or text hides its label, so an icon toast can show just the icon and
        // body.
        iconTitle.gameObject.SetActiveUI(title != string.Empty);
        iconText.text = text;
        iconText.gameObject.SetActiveUI(text != string.Empty);
        iconAnimator.SetTrigger("Show");
    }

    public void ShowVictory(City city) {
        ShowIconText(victoryIcon, "Victory",
            $"Congratulations, you conquered {city.GenericName}");
    }

    public void ShowDefeat(City city) {
        ShowIconText(defeatIcon, "Defeated",
            $"You got defeated and have to rest for a while");
    }

    public void ShowNewItem(Item item, int amount) {
        // The title reads like "3 x name", with the item's description as the body.
        ShowIconText(item.sprite, $"{amount} x {item.name}",
            item.desc);
        AudioController.current.Play(itemSound);
    }

    void ShowText(string text, Color color) {
        toastText.color = color;
        toastText.text = text;
        toastAnimator.SetTrigger("Show");
    }

    public void ShowInfo(string text) {
        ShowText(text, Color.white);
        AudioController.current.Play(infoSound);
    }

    public void ShowError(string text) {
        ShowText(text, Color.red);
        AudioController.current.Play(errorSound);
    }

    /// <summary>
    /// Fixed messages go through ShowError, so they appear red with the error sound.
    /// </summary>
    public void ShowInsiffucientFundsError() {
        ShowError("Insufficient funds");
    }

    public void ShowNoAdError() {
        ShowError("No ad available");
    }
}
