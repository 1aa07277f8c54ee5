/*
 * Panel for buying one income level in a city. SetCity binds the city and game and must come
 * before Update. Each frame, Update shows the current income and transport with the gain from the
 * next level, colours the price by affordability and sets the button and marker. UpgradeMoney
 * rechecks the price before raising the level and logging.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IncomeUpgradePanel : MonoBehaviour {
    City city;
    Game game;

    public Text lblInfo;
    public Text lblIncome;

    public Button cmdUpgradeIncome;
    public TextMeshProUGUI lblNewLevel;

    public TextMeshProUGUI lblPrice;

    public Marker marker;

    public void SetCity(City city) {
        this.city = city;
        this.game = city.Game;
        // City index 0 gets no income panel, but Update still runs once.
        if (city.cityIndex == 0) {
            gameObject.SetActiveUI(false);
        }
        Update();
    }

    bool CanUpgrade() {
        return game.Money >= GetMoneyUpgradePrice();
    }

    double GetMoneyUpgradePrice() {
        return city.GetMoneyUpgradePrice(1);
    }

    public void UpgradeMoney() {
        if (CanUpgrade()) {
            city.IncrementMoneyLevel(1);
            Analytics.current.LogUpgrade(city.cityIndex, city.poiIndex, city.MoneyLevel);
        }
    }

    public void UpgradeMoneyClick() {
        if (!cmdUpgradeIncome.interactable) {
            Toast.current.ShowInsiffucientFundsError();
        }
    }

    double GetNewCityIncome() {
        return city.GetIncome(city.MoneyLevel + 1);
    }

    double GetOldCityIncome() {
        return city.Income;
    }

    double GetOldTransport() {
        return city.TransporterCapacity;
    }

    double GetNewTransport() {
        return city.GetTransporterCapacity(city.MoneyLevel + 1);
    }

    void Update() {
        lblNewLevel.text = $"Level {city.MoneyLevel + 1}";
        lblInfo.text = $"Income: {Unit.Abbreviate(GetOldCityIncome())}/s" +
            $" <color=#009900>+{Unit.Abbreviate(GetNewCityIncome() - GetOldCityIncome())}/s" +
            $"</color>\n" +
            $"Transport: {Unit.Abbreviate(GetOldTransport())}/s" +
            $" <color=#009900>+{Unit.Abbreviate(GetNewTransport() - GetOldTransport())}" +
            $"</color>";
        lblPrice.text = $"{Unit.Abbreviate(GetMoneyUpgradePrice())}";
        lblPrice.color = GetMoneyUpgradePrice() > game.Money ? Color.red : Color.green;
        cmdUpgradeIncome.interactable = CanUpgrade();
        // The marker shows only in city 1 at money level 1 while the upgrade is affordable.
        marker.IsActive = city.cityIndex == 1 && city.MoneyLevel == 1 && CanUpgrade();
    }
}
