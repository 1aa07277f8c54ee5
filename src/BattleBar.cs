/*
 * Each frame, enables the heal button only while the item drawer holds heal potions, and shows
 * their current count on its label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleBar : MonoBehaviour {
    public Button buttonHealPotions;
    public TextMeshProUGUI textHealPostions;

    public Battlefield battlefield; 

    private void Start() {
    }

    private void Update() {
        buttonHealPotions.interactable = App.current.itemDrawer.healPotion > 0;
        textHealPostions.text = string.Format("{0} x Heal", App.current.itemDrawer.healPotion.Amount);
    }
}
