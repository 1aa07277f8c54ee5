/*
 * Shows a countdown banner while the battlefield's TimeUntilStart is positive and hides it
 * otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleWaitingBanner : MonoBehaviour {
    public Battlefield battlefield;
    public Image banner;
    public TextMeshProUGUI text;
    public Image bg;

    private void Start() {
    }

    private void Update() {
        float time = battlefield.TimeUntilStart;

        banner.gameObject.SetActiveUI(time > 0);
        text.gameObject.SetActiveUI(time > 0);
        bg.gameObject.SetActiveUI(time > 0);

        if (time > 0) {
            var color = bg.color;
            // The background fades with the time left: 3 gives alpha 0.5 and 1.5 gives 0.25. The
            // label rounds up, so 2.3 shows 3.
            color.a = .5f * time / 3;
            bg.color = color;
            text.text = System.String.Format("{0}", (int)Mathf.Ceil(time));
        }
    }
}
