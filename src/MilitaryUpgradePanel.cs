/*
 * Panel for recruiting warriors in a city. SetCity binds the city and game and must come before
 * Update. Each frame, Update shows the siege strength, the power a recruit adds, the queue and
 * production time, and the price, button and marker. BuyWarrior rechecks funds, recruits one
 * warrior and logs the purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class MilitaryUpgradePanel : MonoBehaviour {
    public Button cmdRecruit;

    public Text lblInfo;

    public Warrior warriorPrefab;
    public TextMeshProUGUI lblNewLevel;
    public TextMeshProUGUI lblPrice;

    public Marker marker;

    Game game;
    City city;

    public void SetCity(City city) {
        this.city = city;
        this.game = city.Game;
        Update();
    }

    double GetNewMilitaryPower() {
        return city.GetMilitaryPower();
    }

    double GetLastMilitaryPower() {
        return city.GetMilitaryPower(city.MilitaryLevel - 1);
    }

    void Update() {
        lblNewLevel.text = $"Level {city.MilitaryLevel}";
        lblInfo.text = $"Strength: {Unit.Abbreviate(game.Siege.Military)} <color=#009900>+{Unit.Abbreviate(GetNewMilitaryPower())}</color>\n" +
            $"In production: {city.RecruitingCount}\n" +
            $"Production time: {Unit.TimeSpan(city.ProductionTime)}";
        lblPrice.text = $"{Unit.Abbreviate(GetBuyWarriorPrice())}";
        lblPrice.color = GetBuyWarriorPrice() > game.Money ? Color.red : Color.green;
        cmdRecruit.interactable = CanBuyWarrior();
        // The marker shows only in city 0 at military level 1 while a recruit is affordable.
        marker.IsActive = city.cityIndex == 0 && city.MilitaryLevel == 1 && CanBuyWarrior();
    }

    bool CanBuyWarrior() {
        return game.Money >= GetBuyWarriorPrice();
    }

    /// <summary>
    /// Price for one recruit. The same value drives the label colour, the button and CanBuyWarrior,
    /// so all three agree.
    /// </summary>
    double GetBuyWarriorPrice() {
        return city.GetMilitaryUpgradePrice(1);
    }

    public void BuyWarrior() {
        if (CanBuyWarrior()) {
            city.Recruit(1);
            Analytics.current.LogRecruit(city.cityIndex, city.poiIndex, city.MilitaryLevel);
        }
    }

    public void BuyWarriorClick() {
        if (!cmdRecruit.interactable) {
            Toast.current.ShowInsiffucientFundsError();
        }
    }
}
