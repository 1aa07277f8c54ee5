/*
 * This part of Siege links it to its game and collects military from registered warriors, raising
 * OnNewWarrior each time. After a won attack it sends the collected military on as a single
 * warrior. After a lost attack it starts the cooldown timer with the city's cooldown time.
 */
using UnityEngine;

public partial class Siege {
    public Game Game { get; private set; }

    public event System.EventHandler OnNewWarrior;

    public void Init(Game game) {
        this.Game = game;
    }

    private void MoveOn() {
        if (Military > 0) {
            Game.warriorController.SpawnWarrior(this, Military);
            Military = 0;
        }
    }

    public bool IsNeeded() {
        return true;
    }

    public float GetPositionOnPath() {
        // Half a unit before the end of the owned path, capped at the number of ways: with
        // MaxOwnedPOIIndex 2 and 5 ways it uses GetPathLength(3).
        int pois = Mathf.Min(Game.MaxOwnedPOIIndex + 1, Game.Map.Ways.Length);
        return Game.Map.GetPathLength(pois) - .5f;
    }

    public void RegisterWarrior(double military) {
        Military += military;
        if (OnNewWarrior != null) {
            OnNewWarrior(this, null);
        }
    }

    public void SetCooldownTime(double duration) {
        cooldownTimer.RemainingTime = duration;
    }

    public double GetRemainingCoolingDownTime() {
        return cooldownTimer.RemainingTime;
    }

    public void UnlockNow() {
        cooldownTimer.Unlock();
    }

    public void OnAttackCity(City city, bool success) {
        if (!success) {
            cooldownTimer.RemainingTime = city.GetMilitaryCooldownTime();
        } else {
            MoveOn();
        }
    }
}
