/*
 * Shows the warrior's fraction of remaining health on a health bar each frame.
 */
using UnityEngine;

public class WarriorUnitHealthBar : MonoBehaviour {

    public HealthBar healthBar;
    public WarriorUnit warrior;

    private void Start() {
        this.Update();
    }

    private void Update() {
        healthBar.Value = (float)(this.warrior.HP/this.warrior.TotalHP);
    }
}
