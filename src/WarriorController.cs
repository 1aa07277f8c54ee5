/*
 * Moves warrior objects along the map path each frame until they come just short of the siege,
 * then adds their military to the siege and destroys them. Warriors can be spawned from a city,
 * from the siege, or at a raw path distance. Saving sums the military of the warriors still in
 * transit, and loading adds that sum straight to the siege. Init must run before spawning, because
 * spawning from a city reads map.
 */
using System.Collections.Generic;
using UnityEngine;

public class Warrior : MonoBehaviour {
    public TMPro.TextMeshPro lblMilitry;
    public GameObject character;
    public Animator animator;
    private double military;
    private bool positioned;

    public double Military {
        get {
            return military;
        }
        set {
            military = value;
            UpdateText();
        }
    }

	public float Progress { get; set; }

	public Vector3 Position {
		get {
			return transform.position;
		}
		set {
            // The first assignment snaps the warrior into place; later ones move it a tenth of the
            // way toward the target, turn the character to face the direction of travel, and keep
            // walking on while the remaining gap exceeds 0.01.
            if (positioned) {
                var pos = transform.position;
                var scale = character.transform.localScale;
                if (pos.x < value.x) {
                    scale.x = -Mathf.Abs(scale.x);
                } else {
                    scale.x = Mathf.Abs(scale.x);
                }
                character.transform.localScale = scale;
                transform.position = Vector3.Lerp(pos, value, 0.1f);
                animator.SetBool("Walking", (pos - value).magnitude > 0.01f);
            } else {
                transform.position = value;
                positioned = true;
            }
		}
	}

    void UpdateText() {
        lblMilitry.text = Unit.Abbreviate(Military);
    }
}

[System.Serializable]
public class GS_WarriorController {
    public double Military;
}

public class WarriorController : MonoBehaviour {

	private const float EPSILON = 0.1f;

	public Warrior warriorPrefab;
	private Game game;
	private Map map;
	private Siege siege;

	private List<Warrior> warriors = new List<Warrior>();

	public void Init(Game game) {
		this.game = game;
		this.map = game.Map;
		this.siege = game.Siege;
	}

	private void Update() {
		if (siege == null) {
			return;
		}

		// A warrior arrives once its progress is within 0.1 of the siege position.
		var target = siege.GetPositionOnPath() - EPSILON;

		for (int i = 0; i < warriors.Count; i++) {
			var w = warriors[i];

			// Progress advances by the elapsed seconds, which is one unit of path position per
			// second.
			w.Progress += Time.deltaTime;

			if (w.Progress >= target) {
                siege.RegisterWarrior(w.Military);
				Destroy(w.gameObject);
				// Decrementing i makes sure the warrior that shifts into the freed slot is not
				// skipped.
				warriors.RemoveAt(i--);
			} else {
				w.Position = map.GetPathPosition(w.Progress);
			}
		}
	}

    public void SpawnWarrior(Siege siege, double military) {
        SpawnWarrior(siege.GetPositionOnPath(), military);
	}

    public void SpawnWarrior(City city, double military) {
        // Adding EPSILON starts the warrior just past the city's point on the path.
        var pos = map.GetPathLength(city.poiIndex) + EPSILON;
        SpawnWarrior(pos, military);
	}

    public void SpawnWarrior(float pos, double military) {
        var warrior = Instantiate(warriorPrefab, transform);
        warrior.Military = military;
		warrior.Progress = pos;

		warriors.Add(warrior);
	}

    public void ApplyState(GS_WarriorController state) {
        // Only a positive saved total is added to the siege.
        if (state.Military > 0.0) {
            siege.Military += state.Military;
        }
    }

    public GS_WarriorController GetState() {
        var ret = new GS_WarriorController();

        for (int i = 0; i < warriors.Count; i++) {
            ret.Military += warriors[i].Military;
        }

        return ret;
    }
}
