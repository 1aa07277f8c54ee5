/*
 * Shows hp over total as abbreviated text and sets the bar to their ratio.
 */
using UnityEngine;
using TMPro;

public class HealthPanel : MonoBehaviour {
    public TextMeshProUGUI textHP;
    public HealthBar healthBar;

    public void Set(double hp, double totalHP) {
        textHP.text = $"{Unit.Abbreviate(hp)} / {Unit.Abbreviate(totalHP)}";
        healthBar.Value = (float)(hp / totalHP);
    }
}
