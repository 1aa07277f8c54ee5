/*
 * Models a hireable governor whose Activate starts an effect window and a longer cooldown window
 * at the same moment. Its status flags follow from which of the two timers is still locked.
 * GovernorCreator rolls the effect type, then its duration and strength, by weighted random
 * choice. GS_Governor mirrors every field for saving.
 */
using System;
using UnityEngine;

public class Governor {
  public int ID { get; private set; }
  public long CreationTime { get; private set; }

  public int ActivationCount { get; private set; }
  public double EffectTime { get; private set; }
  public double CooldownTime { get; private set; }
  public bool IsActive {
    get { return effectUntil.IsLocked; }
  }
  public bool IsCoolingDown {
    // True only after the effect has ended while the cooldown timer still runs.
    get { return !effectUntil.IsLocked && cooldownUntil.IsLocked; }
  }
  public bool IsActivateable {
    get { return !IsActive && !IsCoolingDown; }
  }
  public double RemainingActiveTime {
    get { return effectUntil.RemainingTime; }
  }
  public double RemainingCooldownTime {
    get { return cooldownUntil.RemainingTime; }
  }
  public GovernorEffect Effect { get; private set; }
  public double EffectValue { get; private set; }

  private TimeUnlockable effectUntil = new TimeUnlockable();
  private TimeUnlockable cooldownUntil = new TimeUnlockable();

  public Governor(GS_Governor state) {
    ApplyState(state);
  }

  public Governor(int id, long creationTime, double effectTime, double cooldownTime, GovernorEffect effect, double effectValue) {
    this.ID = id;
    this.CreationTime = creationTime;
    this.EffectTime = effectTime;
    this.CooldownTime = cooldownTime;
    this.Effect = effect;
    this.EffectValue = effectValue;
  }

  public void Activate() {
    // Activation is ignored while the governor is active or cooling down.
    if (IsActive || IsCoolingDown) {
      return;
    }
    effectUntil.RemainingTime = EffectTime;
    // The cooldown timer is measured from activation, so it is set to the effect time plus the
    // cooldown time. With 60 s of effect and 240 s of cooldown, the governor is active for 60 s,
    // then cooling down for 240 s, and unlocks at 300 s.
    cooldownUntil.RemainingTime = EffectTime + CooldownTime;
    ActivationCount++;
  }

  public override string ToString() {
    return string.Format("Governor:{0}", JsonUtility.ToJson(GetState()));
  }

  public string LocalizedEffect {
    get {
      switch (Effect) {
        case GovernorEffect.FasterTransporter:
          // EffectValue is a multiplier, so the percentage passed in is EffectValue minus one. A
          // value of 1.5 passes 0.5.
          return string.Format("<color=#009900>+{0}</color> transport speed", Unit.Percentage(EffectValue - 1.0));
        case GovernorEffect.MoreIncome:
          return string.Format("<color=#009900>+{0}</color> more trading", Unit.Percentage(EffectValue - 1.0));
        case GovernorEffect.MoreMilitary:
          return string.Format("<color=#009900>+{0}</color> stronger warriors", Unit.Percentage(EffectValue - 1.0));
        case GovernorEffect.LowerUpgradePrice:
          // Price effects use multipliers below one, so the value passed is negative; 0.8 passes
          // -0.2. That is why no plus sign is written.
          return string.Format("<color=#009900>{0}</color> trading upgrade price", Unit.Percentage(EffectValue - 1.0));
        case GovernorEffect.LowerMilitaryPrice:
          return string.Format("<color=#009900>{0}</color> recruit price", Unit.Percentage(EffectValue - 1.0));
        default:
          return "Unknown";
      }
    }
  }

  public void ApplyState(GS_Governor state) {
    ID = state.id;
    CreationTime = state.creationTime;
    ActivationCount = state.activationCount;
    EffectTime = state.effectTime;
    CooldownTime = state.cooldownTime;
    effectUntil.ApplyState(state.effectUntil);
    cooldownUntil.ApplyState(state.cooldownUntil);
    Effect = state.effect;
    EffectValue = state.effectValue;
  }

  public GS_Governor GetState() {
    return new GS_Governor {
      id = ID,
      creationTime = CreationTime,

      activationCount = ActivationCount,
      effectTime = EffectTime,
      cooldownTime = CooldownTime,
      effectUntil = effectUntil.GetState(),
      cooldownUntil = cooldownUntil.GetState(),
      effect = Effect,
      effectValue = EffectValue,
    };
  }
}

[Serializable]
public class GS_Governor {
  public int id;
  public long creationTime;

  public int activationCount;
  public double effectTime;
  public double cooldownTime;
  public GS_TimeUnlockable effectUntil;
  public GS_TimeUnlockable cooldownUntil;
  public GovernorEffect effect;
  public double effectValue;
}

public class GovernorCreator {

  /// <summary>
  /// The first governor, id 0, can only be FasterTransporter. Every later governor considers all
  /// five effects at equal weight.
  /// </summary>
  public Governor Create(int id, long creationTime) {
    // Random Effect
    ProbabilitySelector<GovernorEffect> effectSelect = new ProbabilitySelector<GovernorEffect>();
    effectSelect.Consider(GovernorEffect.FasterTransporter, 1f);
    if (id > 0) {
      effectSelect.Consider(GovernorEffect.LowerUpgradePrice, 1f);
      effectSelect.Consider(GovernorEffect.MoreIncome, 1f);
      effectSelect.Consider(GovernorEffect.LowerMilitaryPrice, 1f);
      effectSelect.Consider(GovernorEffect.MoreMilitary, 1f);
    }
    GovernorEffect effect = effectSelect.Result;

    // Random Time + Value
    ProbabilitySelector<Tuple<float, float>> effectValueSelect = new ProbabilitySelector<Tuple<float, float>>();
    switch (effect) {
      case GovernorEffect.MoreIncome:
      case GovernorEffect.MoreMilitary:
      case GovernorEffect.FasterTransporter:
        // +100% for 1 min
        effectValueSelect.Consider(Tuple.Create(1f, 2f), 1f);
        // +50% for 5 min
        effectValueSelect.Consider(Tuple.Create(5f, 1.5f), 1f);
        // +50% for 1 min
        effectValueSelect.Consider(Tuple.Create(1f, 1.5f), 1f);
        // +100% for 5 min
        effectValueSelect.Consider(Tuple.Create(5f, 2f), 0.1f);
        break;

      case GovernorEffect.LowerUpgradePrice:
      case GovernorEffect.LowerMilitaryPrice:
        // -50% for 1 min
        effectValueSelect.Consider(Tuple.Create(1f, 0.5f), 1f);
        // -20% for 5 min
        effectValueSelect.Consider(Tuple.Create(5f, 0.8f), 1f);
        // -20% for 1 min
        effectValueSelect.Consider(Tuple.Create(1f, 0.8f), 1f);
        // -50% for 5 min
        effectValueSelect.Consider(Tuple.Create(5f, 0.5f), 0.1f);
        break;
    }
    Tuple<float, float> effectValue = effectValueSelect.Result;
    // Converts minutes to seconds, and the cooldown is four times the effect. A 5-minute roll
    // gives 300 s of effect and 1200 s of cooldown.
    double effectTime = 60f * effectValue.Item1;
    double cooldownTime = 4.0 * effectTime;
    double effectValueDouble = effectValue.Item2;

    return new Governor(id, creationTime, effectTime, cooldownTime, effect, effectValueDouble);
  }
}
