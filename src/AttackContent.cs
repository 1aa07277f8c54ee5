/*
 * Fills an attack dialog for one city. SetCity stores the city and its game and runs Update at
 * once, so the labels hold real values before the window is shown; Unity then calls Update every
 * frame. Update shows your military and the minimum and maximum military needed, a banded chance
 * of victory and any siege cooldown. It enables the attack button only when the game allows the
 * attack. TryToAttackClick explains why a disabled button can't be used, while TryToAttack closes
 * the top window and starts the battlefield for this city.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackContent : MonoBehaviour {
    private Game game;
    private City city;

    public Button cmdAttack;

    public Text lblMilitary;
    public Text lblMinMilitary;
    public Text lblMaxMilitary;
    public Text lblProbability;
    public Text lblCooldown;
    public Marker marker;

    /// <summary>
    /// Must run before the first frame, since Update reads game and city without null checks.
    /// </summary>
    public void SetCity(City city) {
        this.game = city.Game;
        this.city = city;
        Update();
    }

    private void Start() {
    }

    public void TryToAttack() {
        CameraController.current.CancelTopWindow();
        game.battlefield.Init(city);
    }

    /// <summary>
    /// Reports a reason only while the button is disabled. Cooldown is checked first, so a
    /// recovering siege shows that message even when military is also too low.
    /// </summary>
    public void TryToAttackClick() {
        if (!cmdAttack.interactable) {
            if (game.Siege.IsCoolingDown) {
                Toast.current.ShowError("Still recovering");
            } else {
                Toast.current.ShowError("Insuficient military power");
            }
        }
    }

    private void Update() {
        lblMilitary.text = string.Format("Your military: {0}", Unit.Abbreviate(game.Military));
        lblMinMilitary.text = string.Format("Min needed: {0}", Unit.Abbreviate(city.MinMilitaryToCapture));
        lblMaxMilitary.text = string.Format("Max needed: {0}", Unit.Abbreviate(city.MaxMilitaryToCapture));

        // Bands the probability: 0.15 gives Impossible, 0.5 gives Even, and 0.9 or more gives
        // Certain.
        float prob = city.GetVictoryProbability(game.Military);
        string probString;
        if (prob < .2) {
            probString = "<color=#990000>Impossible</color>";
        } else if (prob < .4) {
            probString = "<color=#994400>Unlikely</color>";
        } else if (prob < .6) {
            probString = "<color=#999900>Even</color>";
        } else if (prob < .9f) {
            probString = "<color=#449900>Likely</color>";
        } else {
            probString = "<color=#009900>Certain</color>";       
        }

        lblProbability.text = string.Format("Chance of victory: {0}", probString);
        if (Settings.current.isDebug) {
            // With the debug setting on, appends the truncated percentage, so 0.456 shows as 45%.
            lblProbability.text += string.Format(" ({0}%)", (int)(100 * city.GetVictoryProbability(game.Military)));
        }

        lblCooldown.gameObject.SetActiveUI(game.Siege.IsCoolingDown);
        if (game.Siege.IsCoolingDown) {
            lblCooldown.text = string.Format("Attack failed!\nRecovering right now. {0} remaining", Unit.TimeSpan(game.Siege.GetRemainingCoolingDownTime()));
        }

        cmdAttack.interactable = game.CanAttackCity(city);
        // The marker highlights only the city at index 1, while it is still unowned and can be
        // attacked.
        marker.IsActive = city.cityIndex == 1 && !city.IsOwned && game.CanAttackCity(city);
    }

    public string GetTitle() {
        return "Attack " + city.GenericName;
    }
}
