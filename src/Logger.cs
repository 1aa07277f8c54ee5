/*
 * Drives a marker and a gold effect for one city view. The marker shows while only the first point
 * is owned, the city is at military level 1, and its level-1 upgrade costs more than the current
 * money. OnIncome adds 2 money to the city each time a flying gold object reaches its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Logger : MonoBehaviour {
  public CityView cityView;
  public Marker marker;
  public Axe axe;
  public Transform moneySource;
  public Transform moneySink;
  public FlyingObject flyingGold;

  public void Update() {
    City city = cityView.City;
    Game game = city.Game;
    marker.IsActive = game.MaxOwnedPOIIndex == 0 && city.MilitaryLevel == 1 && city.GetMilitaryUpgradePrice(1) > game.Money;
  }

  public void OnClick() {
    // Forwards the click only when the event system has a selected object.
    if (EventSystem.current.currentSelectedGameObject != null) {
      axe.OnClick();
    }
  }

  public void OnIncome() {
    flyingGold.Spawn(moneySource, moneySink, transform).onTarget += (sender, args) => {
      cityView.City.Money += 2.0;
    };
  }
}
