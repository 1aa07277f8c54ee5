/*
 * Each frame this refreshes the money, military and diamond labels. It also fills a two-part
 * military progress bar, measured against the next target's capture range for a city or price
 * range for an obstacle. It also opens the attack window for a city target and the money window.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class TopBar : MonoBehaviour {

	public Game game;
	public TextMeshProUGUI lblMoney;
	public TextMeshProUGUI lblMilitary;
	public TextMeshProUGUI lblDiamonds;
	public ProgressBar militaryProgressBar;

	public Window windowPrefab;
	public AttackContent attackContentPrefab;
	public MoneyContent moneyContentPrefab;

	private void Update() {
		lblMoney.text = Unit.Abbreviate(game.Money);
		lblMilitary.text = Unit.Abbreviate(game.Military);
		lblDiamonds.text = "" + App.current.itemDrawer.diamond.Amount;
		var target = game.GetNextTarget();
		if(target is City city) {
			var m1 = game.Military;
			var minM2 = city.MinMilitaryToCapture;
			var maxM2 = city.MaxMilitaryToCapture;
			// Value is military divided by the minimum, and SecondaryValue is military's position
			// between minimum and maximum; for example, military 300 with min 100 and max 300
			// gives Value 3 and SecondaryValue 1.
			militaryProgressBar.Value = (float)(m1/minM2);
			militaryProgressBar.SecondaryValue = (float)((m1-minM2)/(maxM2-minM2));
		} else if(target is Obstacle monument) {
			var m1 = game.Military;
			var minM2 = monument.MinMilitaryPrice;
			var maxM2 = monument.MaxMilitaryPrice;
			militaryProgressBar.Value = (float)(m1/minM2);
			militaryProgressBar.SecondaryValue = (float)((m1-minM2)/(maxM2-minM2));
		} else {
			militaryProgressBar.Value = 0;
			militaryProgressBar.SecondaryValue = 0;
		}
	}

	public void ShowAttackWindow() {
		var target = game.GetNextTarget();
		if(target is City city) {
			// The window and its content are created only when the next target is a city;
			// otherwise the call does nothing.
			var window = Instantiate<Window>(this.windowPrefab);
			var content = Instantiate<AttackContent>(this.attackContentPrefab);
			content.SetCity(game.GetNextTarget() as City);
			window.Show(content.GetTitle(), content.GetComponent<RectTransform>());
		}
	}

	public void ShowMoneyWindow() {
		this.moneyContentPrefab.Show(this.game);
	}

}
