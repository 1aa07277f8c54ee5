/*
 * Holds the player's military and a cooldown timer. Military grows by the frame's delta time on
 * every Update, so one point per second of play. Restoring a snapshot copies only the parts that
 * are present.
 */
using System;
using UnityEngine;

public partial class Siege {
  public double Military { get; set; }
  public bool IsCoolingDown {
    get { return cooldownTimer.IsLocked; }
  }
  public double RemainingCooldown {
    get { return cooldownTimer.RemainingTime; }
  }

  private TimeUnlockable cooldownTimer = new TimeUnlockable();

  public void Update() {
    Military += Time.deltaTime;
  }

  public void ApplyState(GS_Siege state) {
    // A null snapshot keeps the current values, and a missing timer keeps the current cooldown.
    if (state == null) {
      return;
    }
    Military = state.military;
    if (state.cooldownTimer != null) {
      cooldownTimer.ApplyState(state.cooldownTimer);
    }
  }

  public GS_Siege GetState() {
    return new GS_Siege {
      military = Military,
      cooldownTimer = cooldownTimer.GetState(),
    };
  }
}

[Serializable]
public class GS_Siege {
  public double military;
  public GS_TimeUnlockable cooldownTimer;
}
