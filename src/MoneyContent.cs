/*
 * Window content listing money, income and idle income. Show clones this into a new window, sets
 * the clone's game and fills the text at once, and Update then refreshes it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyContent : MonoBehaviour {
    public Text label;

    public Window windowPrefab;
    public Game game;

    void Update() {
        UpdateText();
    }

    void UpdateText() {
        label.text = $"Money: {Unit.Abbreviate(game.Money)}\n" +
            $"Income: {Unit.Abbreviate(game.Income)}/s\n" +
            $"Idle income: {Unit.Abbreviate(game.IdleIncome)}/s";
    }

    public void Show(Game game) {
        var window = Instantiate(windowPrefab);
        var content = Instantiate(this);
        content.game = game;
        content.UpdateText();
        window.Show("Money", content.GetComponent<RectTransform>());
    }
}
