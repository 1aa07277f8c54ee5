/*
 * Window content for hiring governors and assigning them to one city. Show clones the prefab into
 * a new window, and Init then binds the city and game and builds two things: the current-governor
 * slot and the list of unassigned governors. Until Init runs, game is null and the object hides
 * itself. Hire, Assign and Unassign change the game state, then rebuild the slot and the list and
 * fire the Activate animation on the affected entries. GovernorEntry rows call back here for their
 * button states and actions.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class GovernorContent : MonoBehaviour {
    City city;
    Game game;

    public Window windowPrefab;

    public Button hireButton;

    public RectTransform currentContent;
    public RectTransform noCurrentContent;

    public RectTransform listContent;
    public RectTransform listParent;
    public RectTransform noGovernorsContent;

    public GovernorEntry entryPrefab;

    public TextMeshProUGUI hireText;
    public TextMeshProUGUI hirePriceText;
    public Marker hireMarker;

    /// <summary>
    /// Hides the template entry and keeps it under this object, so it appears in neither list.
    /// AddTo activates each clone.
    /// </summary>
    void Awake() {
        entryPrefab.gameObject.SetActiveUI(false);
        entryPrefab.transform.SetParent(transform);
    }

    void Start() {
        // A copy that never received Init has no game, so it hides instead of drawing.
        if (game == null) {
            gameObject.SetActiveUI(false);
        } else {
            Update();
        }
    }

    void Update() {
        if (game == null) {
            gameObject.SetActiveUI(false);
            return;
        }
        hireButton.interactable = CanHire;
        hireText.text = city.Governor == null ? "Hire & Assign" : "Hire";
        hirePriceText.text = Unit.Abbreviate(game.GovernorPrice);
        hirePriceText.color = game.Money < game.GovernorPrice ? Color.red : Color.green;
        // The marker lights only for city index 1, and only while it has no governor, no governor
        // has been hired yet and one is affordable.
        hireMarker.IsActive = city.cityIndex == 1 && city.Governor == null && game.GovernorCount == 0 && CanHire;
    }

    public bool CanHire => game.Money >= game.GovernorPrice;
    public void Hire() {
        // A city with no governor gets the new hire assigned directly. Otherwise the list is
        // rebuilt and its last entry is animated.
        var governor = game.HireGovernor();
        if (city.Governor == null) {
            Assign(governor);
        } else {
            var entries = RebuildList();
            if (entries.Length > 0) {
                entries[entries.Length - 1].Activate();
            }
        }
    }

    public void HireClick() {
        if (!hireButton.interactable) {
            Toast.current.ShowInsiffucientFundsError();
        }
    }

    GovernorEntry UpdateCurrent() {
        currentContent.DestroyChildren();
        GovernorEntry currentEntry = null;
        if (city.Governor != null) {
            currentEntry = entryPrefab.AddTo(city.Governor, city, currentContent);
        }
        currentContent.gameObject.SetActiveUI(city.Governor != null);
        noCurrentContent.gameObject.SetActiveUI(city.Governor == null);
        return currentEntry;
    }

    GovernorEntry[] RebuildList() {
        listContent.DestroyChildren();
        var governors = game.UnassignedGovernors;
        var entries = new GovernorEntry[governors.Length];
        for (int i = 0; i < governors.Length; i++) {
            var governor = governors[i];
            entries[i] = entryPrefab.AddTo(governor, null, listContent);
        }
        listParent.gameObject.SetActiveUI(governors.Length > 0);
        noGovernorsContent.gameObject.SetActiveUI(governors.Length == 0);
        return entries;
    }

    /// <summary>
    /// Assignment is allowed when the city is empty or its current governor is not active. The
    /// governor argument itself is not consulted.
    /// </summary>
    public bool CanAssign(Governor governor) => city.Governor == null || CanUnassign(city.Governor, city);
    public bool CanUnassign(Governor governor, City city) => city.Governor == governor && !governor.IsActive;

    public void Assign(Governor governor) {
        if (CanAssign(governor)) {
            var lastGovernor = this.city.Governor;
            if (this.city.Governor != null) {
                // Releases the current governor first, passing the incoming governor's index in
                // the unassigned array, then clears the city's reference before the new
                // assignment.
                game.UnassignGovernor(city, Array.FindIndex(game.UnassignedGovernors, x => x == governor));
                this.city.Governor = null;
            }
            game.AssignGovernor(governor, city);
            // The city now has a governor, so UpdateCurrent returns an entry to animate. The
            // replaced governor is then looked up in the rebuilt list and animated too.
            UpdateCurrent().Activate();
            var entries = RebuildList();
            if (lastGovernor != null) {
                Array.Find(entries, e => e.Governor == lastGovernor).Activate();
            }
        }
    }

    public void Unassign(Governor governor, City city) {
        if (CanUnassign(governor, city)) {
            game.UnassignGovernor(city);
            UpdateCurrent();
            var list = RebuildList();
            // Animates the last entry of the rebuilt list.
            list[list.Length - 1].Activate();
        }
    }

    void Init(City city) {
        this.city = city;
        this.game = city.Game;
        UpdateCurrent();
        RebuildList();
    }

    public void Show(City city) {
        var window = Instantiate(windowPrefab);
        var content = Instantiate(this);
        content.gameObject.SetActiveUI(true);
        window.Show("Governor", content.GetComponent<RectTransform>());
        // Init runs before the clone's Start, so Start finds game set and draws at once instead of
        // hiding.
        content.Init(city);
    }

}
