/*
 * Shows an obstacle's normal sprite while it is unowned and its removed sprite once it is owned,
 * and deactivates itself when no obstacle is bound.
 */
using UnityEngine;

public class ObstacleView : MonoBehaviour {

	public Obstacle Obstacle { get; private set; }
	public SpriteRenderer sprite;
	public SpriteRenderer spriteRemoved;


	public void Init(Obstacle obstacle) {
		this.Obstacle = obstacle;

		Update();
	}

	// Update is called once per frame
	void Update() {
		if (Obstacle == null) {
			gameObject.SetActive(false);
			return;
		}

		sprite.gameObject.SetActive(!Obstacle.IsOwned);
		spriteRemoved.gameObject.SetActive(Obstacle.IsOwned);
	}
}
