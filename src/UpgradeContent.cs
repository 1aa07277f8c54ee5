/*
 * Binds a city to its income and military upgrade panels and takes the window title from it, so
 * SetCity must run before GetTitle.
 */
using UnityEngine;

public class UpgradeContent : MonoBehaviour {
	
	public RectTransform homePanel;

	private City city;

	public void SetCity(City city) {
		this.city = city;
		// The home panel is shown only for the city at index 0.
		homePanel.gameObject.SetActiveUI(city.cityIndex == 0);
		this.GetComponentInChildren<IncomeUpgradePanel>().SetCity(city);
		this.GetComponentInChildren<MilitaryUpgradePanel>().SetCity(city);
	}

	public string GetTitle() {
		return city.GenericName;
	}

}
