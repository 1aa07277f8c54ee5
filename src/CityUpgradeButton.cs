/*
 * Shows a city's money and military levels and the upgrade arrows, and opens the upgrade window
 * for that city on click. Start hides the arrows and calls Update at once, so the first frame is
 * already correct. Update then toggles each arrow from CanUpgradeMoney and CanUpgradeMilitary.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CityUpgradeButton : MonoBehaviour {
    public CityView cityView;

    private City city;

    public TextMeshProUGUI lblMoneyLevel;
    public TextMeshProUGUI lblMilitaryLevel;
    
    public RectTransform arrowMoney;
    public RectTransform arrowMilitary;

    public RectTransform moneyPanel;

    public Window windowPrefab;
    public RectTransform upgradeContentPrefab;

    // Use this for initialization
    void Start() {
        this.city = cityView.City;
        arrowMoney.gameObject.SetActiveUI(false);
        arrowMilitary.gameObject.SetActiveUI(false);
        Update();
    }
	
	// Update is called once per frame
	private void Update() {
        // With no city there is nothing to show, so the labels keep their current text.
        if (city == null) { return; }
        // The money panel is hidden for the city at index 0.
        moneyPanel.gameObject.SetActiveUI(city.cityIndex > 0);
        lblMoneyLevel.text = "Level " + city.MoneyLevel;
        lblMilitaryLevel.text = "Level " + city.MilitaryLevel;

        Game game = city.Game;
        arrowMoney.gameObject.SetActiveUI(city.CanUpgradeMoney());
        arrowMilitary.gameObject.SetActiveUI(city.CanUpgradeMilitary());
    }

    public void ShowUpgradeWindow() {
        // SetCity runs before Show, so the content already has its city when its title is read.
        if (EventSystem.current.currentSelectedGameObject != null) {
            Window window = Instantiate(windowPrefab);
            RectTransform content = Instantiate(upgradeContentPrefab);
            UpgradeContent upgradeContent = content.GetComponent<UpgradeContent>();
            upgradeContent.SetCity(city);
            window.Show(upgradeContent.GetTitle(), content);
        }
    }
}
