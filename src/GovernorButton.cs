/*
 * Each frame, mirrors the governor of the view's city on a button: which image shows, its tint and
 * a countdown while the governor is active or cooling down.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GovernorButton : MonoBehaviour {
    public CityView cityView;
    public Image notAssignedImage;
    public Image assignedImage;
    public TextMeshProUGUI timeText;

    City city;
    void Start() {
        // The city is read once at Start, so the view's City must be set by then, because Update
        // dereferences it every frame.
        city = cityView.City;
    }

    void Update() {
        var governor = city.Governor;
        notAssignedImage.gameObject.SetActiveUI(governor == null);
        assignedImage.gameObject.SetActiveUI(governor != null);
        // The tint is cyan while the governor is active, gray while it cools down, and white
        // otherwise.
        if (governor != null && governor.IsActive) {
            assignedImage.color = Color.cyan;
        } else if (governor != null && governor.IsCoolingDown) {
            assignedImage.color = Color.gray;
        } else {
            assignedImage.color = Color.white;
        }
        if (governor != null) {
            if (governor.IsActive || governor.IsCoolingDown) {
                timeText.gameObject.SetActiveUI(true);
                // Active takes precedence, so the remaining active time is shown rather than the
                // cooldown time.
                var value = governor.IsActive ? governor.RemainingActiveTime : governor.RemainingCooldownTime;
                timeText.text = Unit.TimeSpan(value);
            } else {
                timeText.gameObject.SetActiveUI(false);
            }
        } else {
            timeText.gameObject.SetActiveUI(false);
        }
    }
}
