/*
 * Holds the central state of one game run: the map of points of interest, the siege's military,
 * the governor roster and the play-time counters. It derives money, income and ownership progress
 * from that state. Awake builds the map and the siege, then hands the finished game to the views
 * and controllers. Each frame, Update advances play time, ticks every point of interest and the
 * siege, and compares wall-clock time with the previous frame to offer an idle-income summary
 * after a long gap. GetState and ApplyState convert the whole run to and from a GS_Game snapshot,
 * delegating each part to that part's own state methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour {
  public Map Map { get; } = new Map();
  public Siege Siege { get; } = new Siege();

  public ViewSpotController ViewSpotController { get; } = new ViewSpotController();

  public MapView mapView;
  public SiegeView siegeView;
  public Transporter transporterPrefab;
  public Pricing pricing;
  public TransporterController transporterController;
  public WarriorController warriorController;
  public BirdController birdController;
  public Battlefield battlefield;
  public ViewSpot view;
  public WelcomeBackContent welcomeBackPrefab;

  // Governor
  private List<Governor> governors = new List<Governor>();
  /// <summary>
  /// Governors not placed in any city. HireGovernor adds to both lists, AssignGovernor removes only
  /// from this one, and UnassignGovernor reinserts here.
  /// </summary>
  private List<Governor> unassignedGovernors = new List<Governor>();

  // Is continuously increased without interruption, independed on in-game events.
  public double PlayTime { get; private set; }
  /// <summary>
  /// Wall-clock milliseconds recorded at the end of the previous Update, or restored from a save.
  /// Zero suppresses the welcome-back check.
  /// </summary>
  public long LastSimulationMS { get; private set; }

  /// <summary>
  /// ApplyState sets this to the saved value plus one, so it grows by one with each load of the
  /// same game.
  /// </summary>
  public int Session { get; set; }

  /// <summary>
  /// Random per instance. ApplyState replaces it with the saved value when one exists, so the
  /// identifier carries across save and load.
  /// </summary>
  private string guid = Guid.NewGuid().ToString();

  private int maxOwnedPOIIndex;
  public int MaxOwnedPOIIndex {
    get {
      return maxOwnedPOIIndex;
    }
    set {
      // Clamps to [0, PointsOfInterest.Length - 1]. With 10 points, setting 15 stores 9 and
      // setting -3 stores 0. Map.Init must have run first, because this reads the array length.
      maxOwnedPOIIndex = Mathf.Min(Mathf.Max(value, 0), Map.PointsOfInterest.Length - 1);
    }
  }

  public double Money {
    get {
      // Money is not stored on Game. It is the balance of the first city, and every spend or earn
      // passes through it.
      return Map.Cities[0].Money;
    }
    set {
      Map.Cities[0].Money = value;
    }
  }

  public double Military {
    get {
      return Siege.Military;
    }
  }

  /// <summary>
  /// Sums city incomes in array order and stops at the first city past MaxOwnedPOIIndex. This
  /// relies on Cities being in ascending poiIndex order, as Map.Init builds them. With cities at
  /// points 0, 2 and 5 and a maximum of 3, only the first two count.
  /// </summary>
  public double Income {
    get {
      double r = 0.0;
      for (int i = 0; i < Map.Cities.Length; ++i) {
        City city = Map.Cities[i];
        if (city.poiIndex > MaxOwnedPOIIndex) {
          break;
        }
        r += city.Income;
      }
      return r;
    }
  }

  public double IdleIncome {
    get {
      // One percent of the owned income; an income of 250 gives 2.5.
      return 0.01 * Income;
    }
  }

  /// <summary>
  /// Map.Init must come before the starting money is set, since Cities only exists afterwards. The
  /// controllers are initialised last, so they receive a game whose map and siege are already
  /// built.
  /// </summary>
  void Awake() {
    ViewSpotController.Push(view);
    Map.Init(this, mapView);
    Siege.Init(this);
    siegeView.Init(Siege);
    Map.Cities[0].Money = pricing.moneyAtStart;
    Siege.Military = pricing.militaryAtStart;
    transporterController.Init(this);
    warriorController.Init(this);
    birdController.Init(this);
  }

  public void AssimilateCity(City city) {
    // May be called for unowned already!
    MaxOwnedPOIIndex = Mathf.Max(MaxOwnedPOIIndex, city.poiIndex);
    city.AssimilationTime = GetGameTime();
  }

  public bool CanAttackCity(City city) {
    // Only the point right after the furthest owned one can be attacked. With MaxOwnedPOIIndex 3,
    // only a city at point 4 qualifies, and only while military meets its minimum and the siege is
    // not cooling down.
    return city != null && city.poiIndex == MaxOwnedPOIIndex + 1 && Military >= city.MinMilitaryToCapture && !Siege.IsCoolingDown;
  }

  public PointOfInterest GetNextTarget() {
    int n = MaxOwnedPOIIndex;
    // Returns null once the last point of interest is owned.
    if (n < Map.PointsOfInterest.Length - 1) {
      return Map.PointsOfInterest[n + 1];
    }
    return null;
  }

  void Update() {
    PlayTime += Time.deltaTime;
    for (int i = 0; i < Map.PointsOfInterest.Length; ++i) {
      Map.PointsOfInterest[i].Update();
    }
    Siege.Update();

    long mS = AbsoluteTime.GetMS();
    long diff = mS - LastSimulationMS;

    // Show Idle State if available and duration is long enough
    if (LastSimulationMS > 0 && diff > 1000 * 60 && IdleIncome > 0.0) {
      welcomeBackPrefab.Show(this, diff, IdleIncome);
    }

    LastSimulationMS = mS;
  }

  // MARK: Transactions

  public void SpendMoney(double amount) {
    Money -= amount;
  }
  public void EarnMoney(double amount) {
    Money += amount;
  }

  // MARK: Governors

  public int UnassignedGovernorCount {
    get { return unassignedGovernors.Count; }
  }

  public int GovernorCount {
    get { return governors.Count; }
  }

  public Governor[] Governors {
    // Returns a copy, so changing the array does not change the roster.
    get { return governors.ToArray(); }
  }

  public Governor[] UnassignedGovernors {
    get { return unassignedGovernors.ToArray(); }
  }

  public double GovernorPrice {
    get {
      // The price depends on how many governors have been hired so far, whether assigned or not.
      return pricing.GetGovernorPrice(governors.Count);
    }
  }

  public Governor HireGovernor() {
    Money -= GovernorPrice;
    // IDs come from the roster size, so they run 0, 1, 2 in hiring order. GovernorCreator treats
    // id 0 specially.
    int id = governors.Count;
    long creationTime = AbsoluteTime.GetMS();
    Governor governor = new GovernorCreator().Create(id, creationTime);
    governors.Add(governor);
    unassignedGovernors.Add(governor);
    return governor;
  }

  public void AssignGovernor(Governor govenor, City city) {
    // Does nothing if the city already has a governor or the governor is not in the unassigned
    // list, so one governor cannot sit in two cities.
    if (city.Governor == null && unassignedGovernors.Remove(govenor)) {
      city.Governor = govenor;
    }
  }

  public void UnassignGovernor(City city) {
    // Appends the governor at the end of the unassigned list.
    UnassignGovernor(city, unassignedGovernors.Count);
  }

  public void UnassignGovernor(City city, int targetIndex) {
    if (city.Governor != null) {
      // List.Insert throws ArgumentOutOfRangeException if targetIndex is negative or greater than
      // the unassigned count.
      unassignedGovernors.Insert(targetIndex, city.Governor);
      city.Governor = null;
    }
  }

  /// <summary>
  /// Linear search by ID; returns null when no governor matches.
  /// </summary>
  public Governor GetGovernor(int id) {
    foreach (Governor governor in governors) {
      if (governor.ID == id) {
        return governor;
      }
    }
    return null;
  }


  // MARK: Save / Load

  public GameTime GetGameTime() {
    // Captures a timestamp on four clocks at once: wall clock, play time, app session and game
    // session.
    return new GameTime {
      absoluteTime = AbsoluteTime.GetMS(),
      playTime = PlayTime,
      appSession = App.current.Session,
      gameSession = Session
    };
  }

  public void ApplyState(GS_Game state) {
    if (state.guid != null) {
      this.guid = state.guid;
    }

    PlayTime = state.playTime;
    LastSimulationMS = state.lastSimulationStep;
    // Goes through the clamping setter, so the map must already be initialised.
    MaxOwnedPOIIndex = state.maxOwnedPOIIndex;

    Session = state.session + 1;

    view.y = state.viewSpotY;

    // Every restored governor is placed in the unassigned list as well as the roster.
    governors.Clear();
    unassignedGovernors.Clear();
    if (state.governors != null) {
      foreach (var gs in state.governors) {
        Governor g = new Governor(gs);
        governors.Add(g);
        unassignedGovernors.Add(g);
      }
    }

    // Copies only as many cities as both the snapshot and the map have.
    for (int i = 0; i < state.cities.Length && i < Map.Cities.Length; ++i) {
      City city = Map.Cities[i];
      GS_City gs = state.cities[i];
      city.ApplyState(gs);
    }
    if (state.obstacles != null) {
      for (int i = 0; i < state.obstacles.Length && i < Map.Obstacles.Length; ++i) {
        Obstacle obstacle = Map.Obstacles[i];
        GS_Obstacle gs = state.obstacles[i];
        obstacle.ApplyState(gs);
      }
    }

    // Siege.ApplyState returns early on a null snapshot, so it is not checked here.
    Siege.ApplyState(state.siege);
    if (state.transporters != null) {
      transporterController.ApplyState(state.transporters);
    }
    if (state.warriors != null) {
      warriorController.ApplyState(state.warriors);
    }
    if (state.birds != null) {
      birdController.ApplyState(state.birds);
    }
  }

  public GS_Game GetState() {
    GS_Game gs = new GS_Game();

    gs.guid = guid;

    gs.maxOwnedPOIIndex = MaxOwnedPOIIndex;

    gs.governors = new GS_Governor[governors.Count];
    for (int i = 0; i < governors.Count; ++i) {
      gs.governors[i] = governors[i].GetState();
    }

    // The array keeps the full city count, but slots for cities beyond the furthest owned point
    // are left null.
    gs.cities = new GS_City[Map.Cities.Length];
    for (int i = 0; i < gs.cities.Length; ++i) {
      if (Map.Cities[i].poiIndex > MaxOwnedPOIIndex) {
        break;
      }
      gs.cities[i] = Map.Cities[i].GetState();
    }

    gs.obstacles = new GS_Obstacle[Map.Obstacles.Length];
    for (int i = 0; i < gs.obstacles.Length; ++i) {
      gs.obstacles[i] = Map.Obstacles[i].GetState();
    }
    gs.siege = Siege.GetState();
    gs.transporters = transporterController.GetState();
    gs.warriors = warriorController.GetState();
    gs.birds = birdController.GetState();

    // ApplyState in this class does not read these four values back.
    gs.money = Money;
    gs.military = Military;
    gs.income = Income;
    gs.idleIncome = IdleIncome;

    gs.playTime = PlayTime;
    gs.lastSimulationStep = LastSimulationMS;

    gs.session = Session;
    gs.viewSpotY = view.y;
    return gs;
  }
}

/// <summary>
/// Serializable snapshot of a Game. JsonUtility uses these field names as keys, so renaming one
/// orphans existing saves.
/// </summary>
[Serializable]
public class GS_Game {
  public string guid;
  public int maxOwnedPOIIndex;
  public double money;
  public double military;
  public double income;
  public double idleIncome;
  public double playTime;
  public long lastSimulationStep;
  public int session;
  public float viewSpotY;
  public GS_City[] cities;
  public GS_Obstacle[] obstacles;
  public GS_Siege siege;
  public GS_TransporterController transporters;
  public GS_WarriorController warriors;
  public GS_BirdController birds;
  public GS_Governor[] governors;
}

/// <summary>
/// A moment recorded on four clocks, as filled in by Game.GetGameTime.
/// </summary>
[Serializable]
public class GameTime {
  public long absoluteTime;
  public double playTime;
  public int appSession;
  public int gameSession;
}
