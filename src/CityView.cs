/*
 * Shows a city's one-based index and its abbreviated money on text labels, refreshes them every
 * frame, and deactivates itself when no city is bound.
 */
using TMPro;
using UnityEngine;

public class CityView : MonoBehaviour {

	public City City { get; private set; }
	public GameObject castle;
	public TextMeshPro lblMoney;
	public TextMeshPro lblIndex;

	public void Init(City city) {
		this.City = city;
		this.lblIndex.text = string.Format("{0}", city.cityIndex+1);

		// Calling Update here fills the money label at once instead of waiting for the next frame.
		Update();
	}

	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {
		if (City == null) {
			gameObject.SetActive(false);
			return;
		}

		lblMoney.text = Unit.Abbreviate(City.Money);
		lblMoney.gameObject.SetActiveUI(City.IsOwned && City.Money > -1.0);
	}
}
