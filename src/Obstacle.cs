/*
 * An obstacle on the path that is cleared over time rather than attacked. Once it is the next
 * target and military reaches its minimum price, an unlock timer starts, and the timer is shorter
 * the closer military is to the maximum price. Update banks elapsed time into Progress about once
 * per second and restarts the timer from the remaining fraction, so rising military shortens the
 * rest of the wait. When the timer runs out, ownership advances to this point.
 */
using System;
using UnityEngine;

public class Obstacle : PointOfInterest {
  // Unlocking
  private Pricing pricing;
  public int nextCityIndex;
  public int obstacleIndex;
  private bool unlocking;
  private TimeUnlockable timeUnlockable = new TimeUnlockable();
  // Progress is in percent (for saving)
  public double Progress { get; private set; }

  public GameTime AssimilationTime { get; set; }

  public bool IsUnlocking {
    get { return !IsOwned && unlocking; }
  }
  public double RemainingUnlockTime {
    get { return timeUnlockable.RemainingTime; }
  }
  private bool IsUnlockable {
    get { return Game.GetNextTarget() == this && !IsUnlocking; }
  }
  /// When Military reaches this value, the unlock is initiated
  public double MinMilitaryPrice {
    get { return pricing.GetMinObstacleUnlockMilitary(poiIndex, obstacleIndex); }
  }
  /// When Military reaches this value, the unlock is done immediately
  public double MaxMilitaryPrice {
    get { return pricing.GetMaxObstacleUnlockMilitary(poiIndex, obstacleIndex); }
  }
  public double UnlockEfficiency {
    get {
      double min = MinMilitaryPrice;
      double max = MaxMilitaryPrice;
      // With a minimum of 100, a maximum of 300 and military of 200, efficiency is 0.5. Values
      // outside that range clamp to 0 or 1.
      double p = Math.Max(Math.Min((Game.Military - min) / (max - min), 1.0f), 0.0f);
      return p;  // [0..1]
    }
  }

  public void Init(Game game) {
    base.Init(game);
    this.pricing = game.pricing;
  }

  public override void Update() {
    base.Update();

    if (!IsOwned && Game.GetNextTarget() == this) {
      // The first branch starts the unlock. Once unlocking, an expired timer finishes it, and
      // otherwise progress is banked.
      if (!IsUnlocking && Game.Military >= MinMilitaryPrice) {
        BeginUnlock();
      } else if (IsUnlocking && !timeUnlockable.IsLocked) {
        UnlockNow();
      } else if (IsUnlocking) {
        double elapsed = timeUnlockable.ElapsedTime;
        if (elapsed >= 1f) {
          // Progress is a fraction of the total time. Two seconds banked against a 100 s total
          // adds 0.02, and the timer restarts for the remaining 98% at the current speed.
          Progress += elapsed / TotalUnlockTime;
          timeUnlockable.RemainingTime = GetRemainingTime();
        }
      }
    }
  }

  private void BeginUnlock() {
    unlocking = true;
    timeUnlockable.RemainingTime = GetRemainingTime();
  }

  private double GetRemainingTime() {
    return (1.0 - Progress) * TotalUnlockTime;
  }

  private double TotalUnlockTime {
    get {
      // Ranges from 1 to 10. At efficiency 0.5 it is 5.5, giving base / 5.5 * 10, about 1.8 times
      // the base time. At 0 it is ten times the base time, and at 1 it is the base time itself.
      double efficiency = 1.0 + 9 * UnlockEfficiency;
      return pricing.ObstacleUnlockTime(obstacleIndex, nextCityIndex, poiIndex) / efficiency * 10;
    }
  }

  public void UnlockNow() {
    // Takes effect only for the current next target or an unlock already under way.
    if (IsUnlockable || IsUnlocking) {  // Don't unlock twice
      unlocking = false;
      // Max keeps ownership from moving backwards.
      Game.MaxOwnedPOIIndex = Mathf.Max(Game.MaxOwnedPOIIndex, poiIndex);
      AssimilationTime = Game.GetGameTime();
    }
  }

  public void ApplyState(GS_Obstacle state) {
    unlocking = state.unlocking;
    timeUnlockable.ApplyState(state.timeUnlockable);
    Progress = state.progress;
    AssimilationTime = state.assimilationTime;
  }

  public GS_Obstacle GetState() {
    return new GS_Obstacle {
      unlocking = unlocking,
      timeUnlockable = timeUnlockable.GetState(),
      progress = Progress,
      assimilationTime = AssimilationTime
    };
  }
}

[Serializable]
public class GS_Obstacle {
  public bool unlocking;
  public GS_TimeUnlockable timeUnlockable;
  public double progress;
  public GameTime assimilationTime;
}
