/*
 * A map city that earns money, recruits warriors and scales its figures by its governor. While
 * owned, Update adds income about once a second, and the city with index 0 hands all its money
 * straight to the game. Update also runs a recruitment queue: one PendingWarrior at a time waits
 * out its timer and is spawned through the warrior controller, then the next is dequeued. Prices,
 * income, military and capture figures come from Pricing by poiIndex and level, times the matching
 * governor effect. GetState and ApplyState save and restore levels, money, the queue and the
 * governor by ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class City : PointOfInterest {

    public const float TIME_BETWEEN_INCOME = 1f;

    [HideInInspector]
    public int cityIndex;

    /// <summary>
    /// Warriors still waiting; pendingWarrior is the one whose timer is running, and it is not in
    /// this queue.
    /// </summary>
    private Queue<PendingWarrior> pendingWarriors = new Queue<PendingWarrior>();

    private Pricing pricing;

    private PendingWarrior pendingWarrior;

    private TimeUnlockable pendingWarriorTimer = new TimeUnlockable();

    public int MoneyLevel { get; private set; } = 1;

    public int MilitaryLevel { get; private set; } = 1;

    public Governor Governor { get; set; }

    public double Money { get; set; }

    public GameTime AssimilationTime { get; set; }

    public int RecruitingCount {
        get {
            if(pendingWarrior != null) {
                return pendingWarriors.Count + 1;
            }
            return pendingWarriors.Count;
        }
    }

    public float RecruitingProgress {
        get {
            if(pendingWarrior != null) {
                // The share of the current warrior's duration that has passed: duration 10 with 4
                // remaining gives 0.6.
                return (float)(1 - pendingWarriorTimer.RemainingTime / pendingWarrior.duration);
            }
            return 0;
        }
    }

    private float lastIncomeSeconds;

    public void Init(Game game) {
        base.Init(game);
        pricing = game.pricing;
        // The city with index 0 starts at money level 0 and can never be upgraded in money.
        if (cityIndex == 0) {
            MoneyLevel = 0;
        }
    }

    public override void Update() {
        base.Update();
        if (IsOwned) {
            float time = Time.time;

            // Income is paid in steps of at least one second, using the real gap. A gap of two
            // seconds or more, or a frame at time 0, only resets the clock and pays nothing.
            // Example: a gap of 1.02 with Income 5 adds 5.1.
            float delta = time - lastIncomeSeconds;
            if(delta >= TIME_BETWEEN_INCOME) {
                if(time != 0 && delta < TIME_BETWEEN_INCOME * 2) {
                    Money += delta * Income;
                }
                

                lastIncomeSeconds = time;
            }
            
        }
        // The city with index 0 keeps no money of its own; whatever it holds moves to the game
        // each frame.
        if (cityIndex == 0) {
            Game.EarnMoney(RemoveMoney(Money));
        }
        // A finished warrior spawns before the next one is dequeued, so the next timer starts in
        // the same frame.
        if(pendingWarrior != null && !pendingWarriorTimer.IsLocked) {
            Game.warriorController.SpawnWarrior(this, pendingWarrior.military);
            pendingWarrior = null;
        }
        if (pendingWarrior == null && pendingWarriors.Count > 0) {
            pendingWarrior = pendingWarriors.Dequeue();
            pendingWarriorTimer.RemainingTime = pendingWarrior.duration;
        }
    }

    public bool CanUpgradeMoney() {
        return cityIndex > 0 && IsOwned && Game.Money >= GetMoneyUpgradePrice(1);
    }

    public bool CanUpgradeMilitary() {
        return IsOwned && Game.Money >= GetMilitaryUpgradePrice(1);
    }

    public void IncrementMoneyLevel(int amount) {
        Game.SpendMoney(GetMoneyUpgradePrice(amount));
        MoneyLevel += amount;
    }

    public float ProductionTime {
        get {
            return pricing.GetRecruitionTime(cityIndex, poiIndex, MilitaryLevel, MoneyLevel, MilitaryLevel);
        }
    }

    /// <summary>
    /// The warrior takes the military power and production time of the current level, before the
    /// level rises by amount and that upgrade is paid for. One warrior is queued whatever amount
    /// is.
    /// </summary>
    public void Recruit(int amount) {
        var pendingWarrior = new PendingWarrior();
        pendingWarrior.military = GetMilitaryPower();
        pendingWarrior.duration = ProductionTime;
        pendingWarriors.Enqueue(pendingWarrior);
        IncrementMilitaryLevel(amount);
    }

    private void IncrementMilitaryLevel(int amount) {
        Game.SpendMoney(GetMilitaryUpgradePrice(amount));
        MilitaryLevel += amount;
    }

    /// <summary>
    /// Price of going from the current level to that level plus amount, scaled by the governor
    /// effect.
    /// </summary>
    public double GetMoneyUpgradePrice(int amount) {
        return pricing.GetMoneyUpgradePrice(poiIndex, MoneyLevel, MoneyLevel + amount) * UpgradePriceEffect;
    }

    public double GetMilitaryUpgradePrice(int amount) {
        return pricing.GetMilitaryUpgradePrice(poiIndex, MilitaryLevel, MilitaryLevel + amount) * MilitaryPriceEffect;
    }

    public double GetTransporterCapacity(int level) {
        return pricing.TransporterCapacity(poiIndex, level);
    }

    public double TransporterCapacity {
        get {
            return GetTransporterCapacity(MoneyLevel);
        }
    }

    public int TransporterCount {
        get {
            return pricing.GetNumberOfTransporters(poiIndex, MoneyLevel);
        }
    }

    public double Income {
        get {
            return GetIncome(MoneyLevel);
        }
    }

    public double GetIncome(int level) {
        return pricing.GetIncome(poiIndex, level) * IncomeEffect;
    }

    public double GetMilitaryPower() {
        return GetMilitaryPower(MilitaryLevel);
    }

    public double GetMilitaryPower(int level) {
        return pricing.GetMilitary(poiIndex, level) * MilitaryEffect;
    }

    public void AddMoney(double amount) {
        Money += amount;
    }

    /// <summary>
    /// Returns what was actually taken and never leaves Money negative. Example: Money 30 and
    /// amount 50 leave Money at -20, so amount becomes 30 and Money 0.
    /// </summary>
    public double RemoveMoney(double amount) {
        Money -= amount;
        if (Money < 0) {
            amount += Money;
            Money = 0;
        }
        return amount;
    }

    public double MinMilitaryToCapture {
        get {
            return pricing.GetMinCaptureMilitary(poiIndex);
        }
    }

    public double MaxMilitaryToCapture {
        get {
            return pricing.GetMaxCaptureMilitary(poiIndex);
        }
    }

    public float GetVictoryProbability(double military) {
        return pricing.GetCaptureProbability(poiIndex, military);
    }

    public double GetMilitaryCooldownTime() {
        return pricing.GetMilitaryCooldownTime(poiIndex);
    }

    /// <summary>
    /// Each effect is 1 unless an active governor has the matching effect; income is also
    /// multiplied by 10 when the moreIncome setting is on.
    /// </summary>
    public double IncomeEffect {
        get {
            return (Governor != null && Governor.IsActive && Governor.Effect == GovernorEffect.MoreIncome ? Governor.EffectValue : 1) * (Settings.current.moreIncome ? 10 : 1);
        }
    }

    public double MilitaryEffect {
        get {
            return Governor != null && Governor.IsActive && Governor.Effect == GovernorEffect.MoreMilitary ? Governor.EffectValue : 1;
        }
    }

    public double UpgradePriceEffect {
        get {
            return Governor != null && Governor.IsActive && Governor.Effect == GovernorEffect.LowerUpgradePrice ? Governor.EffectValue : 1;
        }
    }

    public double MilitaryPriceEffect {
        get {
            return Governor != null && Governor.IsActive && Governor.Effect == GovernorEffect.LowerMilitaryPrice ? Governor.EffectValue : 1;
        }
    }

    public double TransportSpeedEffect {
        get {
            return Governor != null && Governor.IsActive && Governor.Effect == GovernorEffect.FasterTransporter ? Governor.EffectValue : 1;
        }
    }

    public string GenericName {
        get {
            // Shows the one-based number twice, once through Unit.Roman and once in digits.
            return string.Format("City {0} ({1})", Unit.Roman(cityIndex + 1), cityIndex + 1);
        }
    }

    #region State

    public void ApplyState(GS_City state) {
        Money = state.money;
        MoneyLevel = state.moneyLevel;
        MilitaryLevel = state.militaryLevel;
        if (state.pendingWarriorTimer != null) {
            pendingWarriorTimer.ApplyState(state.pendingWarriorTimer);
        }
        AssimilationTime = state.assimilationTime;

        pendingWarrior = state.pendingWarrior;
        // A saved pending warrior with zero military counts as none.
        if(pendingWarrior != null && pendingWarrior.military == 0) {
            pendingWarrior = null;
        }
        if(state.pendingWarriors != null) {
            pendingWarriors = new Queue<PendingWarrior>(state.pendingWarriors);
        }

        // If the restored current warrior's timer has already run out, neither it nor any queued
        // warrior is spawned. Their military goes straight into Game.Siege.Military, and the queue
        // is emptied.
        if(pendingWarrior != null && !pendingWarriorTimer.IsLocked) {
            Game.Siege.Military += pendingWarrior.military;
            pendingWarrior = null;
            while (pendingWarriors.Count > 0) {
                Game.Siege.Military += pendingWarriors.Dequeue().military;
            }
            pendingWarriors.Clear();
        }

        // A governorId of -1 means no governor, and an ID the game does not know is ignored.
        if (state.governorId >= 0) {
            Governor governor = Game.GetGovernor(state.governorId);
            if(governor != null) {
                Game.AssignGovernor(governor, this);
            }
        }
    }

    public GS_City GetState() {
        var result = new GS_City();
        
        result.money = Money;
        result.moneyLevel = MoneyLevel;
        result.militaryLevel = MilitaryLevel;
        result.assimilationTime = AssimilationTime;
        result.pendingWarriorTimer = pendingWarriorTimer.GetState();
        result.pendingWarrior = pendingWarrior;
        result.pendingWarriors = pendingWarriors.ToArray();

        // -1 stands for no governor, as ApplyState expects.
        if (Governor != null) {
            result.governorId = Governor.ID;
        } else {
            result.governorId = -1;
        }

        return result;
    }

    #endregion
}

/// <summary>
/// One queued recruit: duration is loaded into the city's recruit timer, and military is passed to
/// the warrior controller when it spawns.
/// </summary>
[System.Serializable]
public class PendingWarrior {
    public float duration;
    public double military;
}

[System.Serializable]
public class GS_City {
    public double money;
    public bool owned;
    public int moneyLevel = 1;
    public int militaryLevel = 1;
    public GameTime assimilationTime;
    public GS_TimeUnlockable pendingWarriorTimer;
    public PendingWarrior pendingWarrior;
    public PendingWarrior[] pendingWarriors;
    public int governorId = -1;
}
