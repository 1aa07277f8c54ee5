/*
 * Spawns a bird that flies across the main view at random intervals and, when tapped, awards a
 * heal potion. A bird spawns only while the main view is current and both the 10-second flight
 * timer and the 4-to-8-minute wait timer have run out. The wait timer restarts right after each
 * spawn. UpdateBird moves the bird each frame, and the bird is removed when its flight ends or the
 * view changes. Tap counts and the last spawn time are saved and restored through
 * GS_BirdController.
 */
using UnityEngine;

public class BirdController : MonoBehaviour {
    public Bird birdPrefab;
    public EarnItemContent earnItemContentPrefab;
    private Bird bird;
    private float birdY;

    public Game Game { get; private set; }

    private long lastSpawnedMS = 0;
    private int spawnCounter = 0;
    private int clickCounter = 0;

    public int minMinutesDelay = 4;
    public int maxMinutesDelay = 8;
    private TimeUnlockable birdUnlockable = new TimeUnlockable();
    private TimeUnlockable waitingUnlockable = new TimeUnlockable();

    public void Init(Game game) {
        Game = game;
        SetWaitingTime();
    }

    void Start() {
    }

    private void CreateBird(Item item, int amount) {
        bird = Instantiate<Bird>(birdPrefab);
        // The marker shows only until the player has tapped a bird once.
        bird.Init(clickCounter == 0, item);
        bird.onTap += (x, y) => {
            earnItemContentPrefab.Show().Init(item, amount);
            bird = null;
            clickCounter ++;
        };
        // Starts a fresh 10-second flight whose progress UpdateBird turns into the horizontal
        // position.
        birdUnlockable.RemainingTime = 10;

        var cam = Camera.main;
        float height = cam.orthographicSize;

        // A random height within the visible camera range around the view's current y.
        birdY = Game.view.y + Random.Range(-height, height);

        spawnCounter++;
        lastSpawnedMS = AbsoluteTime.GetMS();
    }

    private void UpdateBird() {
        var viewBounds = Game.view.bounds;

        Bounds rect = viewBounds.bounds;
        Vector3 pos = bird.transform.position;
        // x runs from 1 unit left of the view bounds to 1 unit right of them as Progress goes from
        // 0 to 1, so the bird enters and leaves off-screen.
        pos.x = rect.min.x - 1 + (float)birdUnlockable.Progress * (rect.max.x - rect.min.x + 2);
        // y sits halfway between the view's current y and birdY, so the bird partly follows
        // scrolling.
        pos.y = Game.view.y + (birdY - Game.view.y) / 2;
        bird.transform.position = pos;
    }

    private void RemoveBird() {
        Destroy(bird.gameObject);
        bird = null;
    }

    void Update() {
        if (bird == null && CanSpawnBird() && !birdUnlockable.IsLocked && !waitingUnlockable.IsLocked) {
            CreateBird(App.current.itemDrawer.healPotion, 1);
            SetWaitingTime();
        }

        if (bird != null) {
            if (birdUnlockable.IsLocked && Game.ViewSpotController.Current == Game.view) {
                UpdateBird();
            } else {
                RemoveBird();
            }
        }
    }

    private bool CanSpawnBird() {
        return Game.ViewSpotController.Current == Game.view;
    }

    private void SetWaitingTime() {
        waitingUnlockable.RemainingTime = SampleWaitingTimeSeconds();
    }

    private float SampleWaitingTimeSeconds() {
        // With the defaults 4 and 8, this gives 240 to 480 seconds.
        return Random.Range((float)minMinutesDelay, (float)maxMinutesDelay) * 60.0f;
    }

    #region State

    /// <summary>
    /// Restores only the counters and the last spawn time; both timers start fresh.
    /// </summary>
    public void ApplyState(GS_BirdController state) {
        lastSpawnedMS = state.lastSpawnedMS;
        spawnCounter = state.spawnCounter;
        clickCounter = state.clickCounter;
    }

    public GS_BirdController GetState() {
        var result = new GS_BirdController();
        result.lastSpawnedMS = lastSpawnedMS;
        result.spawnCounter = spawnCounter;
        result.clickCounter = clickCounter;
        return result;
    }

    #endregion
}

[System.Serializable]
public class GS_BirdController {
    public long lastSpawnedMS;
    public int spawnCounter;
    public int clickCounter;
}
