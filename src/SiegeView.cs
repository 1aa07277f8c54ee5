/*
 * Moves the siege marker along the map path and shows its abbreviated military, and deactivates
 * itself once the siege is no longer needed; each new warrior fires the Add animator trigger.
 */
using TMPro;
using UnityEngine;

public class SiegeView : MonoBehaviour {

	public Siege Siege { get; private set; }
	public Game Game { get; private set; }

	public TextMeshPro lblMilitary;
	public GameObject siege;
	public Animator animator;

	public void Init(Siege siege) {
		this.Siege = siege;
		// Each Init call subscribes one more handler.
		this.Siege.OnNewWarrior += (sender, args) => {
			this.animator.SetTrigger("Add");
		};
	}

	// Update is called once per frame
	void Update() {
		if (Siege.IsNeeded()) {
			var pos = Siege.GetPositionOnPath();
			transform.position = Siege.Game.Map.GetPathPosition(pos);
			lblMilitary.text = Unit.Abbreviate(Siege.Military);
		} else {
			gameObject.SetActive(false);
		}

		siege.SetActive(Siege.Military > 0);
		lblMilitary.gameObject.SetActiveUI(Siege.Military > 0);
	}
}
