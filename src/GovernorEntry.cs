/*
 * One row for a governor, made from a template by AddTo and bound by Init. A row with no city sits
 * in the unassigned list and shows only its assign button. A row with a city is the current
 * governor and shows only unassign. Each frame, the visible button's state is taken from
 * GovernorContent, and the actions are forwarded to it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GovernorEntry : MonoBehaviour {
    public GovernorContent governorContent;

    public TextMeshProUGUI text;
    public Button assignButton;
    public Button unassignButton;

    public Animator animator;

    public Governor Governor { get; private set; }

    City city;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (city == null) {
            assignButton.interactable = governorContent.CanAssign(Governor);
        } else {
            unassignButton.interactable = governorContent.CanUnassign(Governor, city);
        }
    }

    public void Assign() {
        governorContent.Assign(Governor);
    }

    /// <summary>
    /// The click handlers only report the disabled case, with a message blaming an active governor.
    /// </summary>
    public void AssignClick() {
        if (!assignButton.interactable) {
            Toast.current.ShowError("Current governor is active");
        }
    }

    public void Unassign() {
        governorContent.Unassign(Governor, city);
    }

    public void UnassignClick() {
        if (!unassignButton.interactable) {
            Toast.current.ShowError("Current governor is active");
        }
    }

    void Init(Governor governor, City city) {
        Governor = governor;
        this.city = city;

        text.text = $"Generic governor {governor.ID}\n" +
            $"{governor.LocalizedEffect}\n" +
            $"Effect time: {Unit.TimeSpan(governor.EffectTime)}";

        assignButton.gameObject.SetActiveUI(city == null);
        unassignButton.gameObject.SetActiveUI(city != null);

        // Calling Update directly makes the button state correct before the first frame.
        Update();
    }

    public GovernorEntry AddTo(Governor governor, City city, RectTransform parent) {
        var entry = Instantiate(this, parent);
        entry.gameObject.SetActiveUI(true);
        entry.Init(governor, city);
        return entry;
    }

    public void Activate() {
        animator.SetTrigger("Activate");
    }

}
