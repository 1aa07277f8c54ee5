/*
 * Overlay for an obstacle that reads its Obstacle from the view at Start. Each frame it shows one
 * of two panels: the unlocking panel, with efficiency, time left and progress, or the
 * insufficient-military panel when this obstacle is the game's next target but is not unlocking
 * yet.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ObstacleCanvas : MonoBehaviour {
    public ObstacleView obstacleView;

    public Button cmdUnlock;
    public TextMeshProUGUI lblPrice;

    public RectTransform unlockingPanel;
    public RectTransform insufficientMilitaryPanel;

    public RectTransform panelRemainingTime;
    public TextMeshProUGUI lblRemainingTime;

    public TextMeshProUGUI lblEfficiency;
    public ProgressBar progEfficiency;

    public Obstacle Obstacle { get; private set; }

    public void Start() {
        Obstacle = obstacleView.Obstacle;
    }

    public void Update() {
        if (Obstacle == null || Obstacle.Game == null) {
            // An inactive object gets no further Update calls, so it stays hidden until something
            // reactivates it.
            gameObject.SetActiveUI(false);
            return; // wait for initialization
        }
        unlockingPanel.gameObject.SetActiveUI(Obstacle.IsUnlocking);
        insufficientMilitaryPanel.gameObject.SetActiveUI(
            !Obstacle.IsUnlocking && Obstacle.Game.GetNextTarget() == Obstacle);
        if (Obstacle.IsUnlocking) {
            lblEfficiency.text = $"{Unit.Percentage(Obstacle.UnlockEfficiency)} efficiency";
            lblRemainingTime.text = Unit.TimeSpan(Obstacle.RemainingUnlockTime);
            progEfficiency.Value = (float)Obstacle.UnlockEfficiency;
        }
    }

    public void TryToUnlock() {
    }
}
