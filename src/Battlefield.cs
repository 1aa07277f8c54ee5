/*
 * Runs one real-time duel for attacking a city. Init spawns one player warrior and one enemy
 * warrior, sizes them from the city's victory probability, pushes the battle view and starts a
 * countdown. After startTime seconds, Update moves each live warrior toward the first live
 * opponent and collects pairs that are in range. Attack then carries out one of those pairs, and
 * CheckResult decides the outcome. Success, Failure and Flee set IsClosing so an outcome is
 * handled once, and each schedules Close three seconds later. A null City keeps Update idle
 * between battles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Battlefield : MonoBehaviour {

    public ViewSpot view;
    public RectTransform canvas;
    public WarriorUnit warriorPrefab;
    public Transform spawnPoint;
    public Transform enemySpawnPoint;
    public CameraController cam;
    public Transform castle;

    /// <summary>
    /// Seconds since Init, compared with startTime to hold the fight back until the countdown ends.
    /// </summary>
    private float time;
    public float startTime = 3;

    public Game Game { get; private set; }
    public City City { get; private set; }

    public bool IsClosing { get; private set; }
    public bool IsFleeing { get; private set; }

    public bool HasWon { get; private set; }

    /// <summary>
    /// Every warrior spawned in this battle, dead or alive, until Close destroys them; dead ones
    /// stay in the list and still count in the HP sums.
    /// </summary>
    private List<WarriorUnit> warriors = new List<WarriorUnit>();
    /// <summary>
    /// Parallel lists filled by UpdateWarrior each frame: entry i of attackingWarriors attacks
    /// entry i of targetedWarriors.
    /// </summary>
    private List<WarriorUnit> attackingWarriors = new List<WarriorUnit>();
    private List<WarriorUnit> targetedWarriors = new List<WarriorUnit>();

    /// <summary>
    /// Turns negative once the fight has started, since time keeps growing past startTime.
    /// </summary>
    public float TimeUntilStart {
        get {
            return startTime - time;
        }
    }

    /// <summary>
    /// Resetting the local position puts the warrior exactly on its spawn point.
    /// </summary>
    private void AddWarrior(Transform spawnPoint, double military, double hp, bool enemy) {
        WarriorUnit warrior = Instantiate<WarriorUnit>(warriorPrefab, spawnPoint);
        warrior.transform.localPosition = Vector3.zero;
        warrior.Init(military, hp, enemy);
        warriors.Add(warrior);
    }

    public void Init(City city) {
        IsClosing = false;
        IsFleeing = false;
        HasWon = false;
        gameObject.SetActive(true);
        canvas.gameObject.SetActiveUI(true);
        Game = city.Game;
        City = city;
        
        // Enemy HP per 100 military is piecewise linear in the victory probability p: 30 + 140p
        // below 0.5 (30 to 100), and 100 + 200(p - 0.5) from 0.5 up (100 to 200).
        float victoryProb = City.GetVictoryProbability(Game.Military);
        double enemyHP = victoryProb < 0.5f ? (30 + 140 * victoryProb) : (100 + 200 * (victoryProb - 0.5f));
        double enemyMilitary = 100.0;
        double ratio = enemyHP / enemyMilitary;
        double militaryPower = Game.Military;
        // A higher probability gives a weaker enemy. Example: military 1000 and p 0.25 give
        // enemyHP 65, ratio 0.65 and an enemy HP of about 1538; minMultiplier is then 1000, so
        // both warriors get 100 as their military value.
        double hp = militaryPower / ratio;
        double minMultiplier = System.Math.Min(militaryPower, hp);

        double minMilitary = 0.1 * minMultiplier;
        // The player warrior's HP equals its military power, and a military of zero makes every
        // value here zero.
        AddWarrior(spawnPoint, minMilitary, militaryPower, false);
        AddWarrior(enemySpawnPoint, minMilitary, hp, true);

        // Removes the castle left from an earlier battle before instancing this city's castle.
        castle.transform.DestroyChildren();
        var castleGo = Instantiate<GameObject>(Game.mapView.cities[City.cityIndex].castle, castle);

        // The view pushed here is popped in Close; resetting time afterwards restarts the
        // pre-fight countdown.
        Game.ViewSpotController.Push(view);
        time = 0.0f;
    }

    /// <summary>
    /// Runs by name through Invoke. The toast goes in priority order, victory, then fleeing, then
    /// defeat, so a fight that ends without a win or a flight shows defeat.
    /// </summary>
    public void Close() {
        if (HasWon) {
            Toast.current.ShowVictory(City);
        } else if (IsFleeing) {
            Toast.current.ShowInfo("Fleeing");
        } else {
            Toast.current.ShowDefeat(City);
        }
        
        IsClosing = false;
        foreach (var warrior in warriors) {
            Destroy(warrior.gameObject);
        }
        warriors.Clear();
        gameObject.SetActive(false);
        canvas.gameObject.SetActiveUI(false);
        Game.ViewSpotController.Pop();
        // Clearing City stops Update from running the fight until the next Init.
        City = null;
        Game = null;
    }

    /// <summary>
    /// The battlefield and its canvas stay hidden until Init shows them.
    /// </summary>
    void Start() {
        gameObject.SetActive(false);
        canvas.gameObject.SetActiveUI(false);
    }

    void Update() {
        if (City == null) {
            return;
        }

        time += Time.deltaTime;
        // Before the countdown ends, warriors neither move nor lose cooldown.
        if(time >= startTime) {
            attackingWarriors.Clear();
            targetedWarriors.Clear();
            foreach (var warrior in warriors) {
                if (warrior.IsAlive) {
                    warrior.cooldownTime -= Time.deltaTime;
                    UpdateWarrior(warrior);
                } else {
                    warrior.Animator.SetBool("Dead", true);
                }
            }

            // Once IsClosing is set, no more blows land and results are not checked again, but
            // movement continues so the fleeing walk plays.
            if (!IsClosing) {
                Attack();
                CheckResult();
            }
        }
    }

    /// <summary>
    /// Enemies are checked first, so if both sides have no one alive in the same frame, the result
    /// is a win.
    /// </summary>
    private void CheckResult() {
        int alive = 0;
        int aliveEnemy = 0;
        foreach (var warrior in warriors) {
            if (warrior.IsAlive) {
                if (warrior.IsEnemy) {
                    aliveEnemy++;
                } else {
                    alive++;
                }
            }
        }
        if (aliveEnemy == 0) {
            Success();
        } else if (alive == 0) {
            Failure();
        }
    }

    /// <summary>
    /// Takes the first live opposing warrior in list order as the target. Within 1 unit the warrior
    /// stops and, if its cooldown has run out, queues an attack on that target; with no opponent
    /// left, it walks right.
    /// </summary>
    private void UpdateWarrior(WarriorUnit warrior) {
        Animator animator = warrior.Animator;
        Vector3 toMove = Vector3.zero;
        // search for direct enemy
        WarriorUnit targetWarrior = null;
        foreach (var enemyWarrior in warriors) {
            if(enemyWarrior != warrior && enemyWarrior.IsEnemy != warrior.IsEnemy && enemyWarrior.IsAlive) {
                targetWarrior = enemyWarrior;
                break;
            }
        }

        if (targetWarrior != null) {
            toMove = targetWarrior.transform.position - warrior.transform.position;
            if (toMove.magnitude < 1.0f) {
                toMove = Vector3.zero;
                if (warrior.cooldownTime <= 0) {
                    attackingWarriors.Add(warrior);
                    targetedWarriors.Add(targetWarrior);
                }
            }
        } else {
            toMove = Vector3.right;
        }
        // Fleeing overrides the choice above: enemies stand still and the player's warriors walk
        // left.
        if (IsFleeing) {
            if (warrior.IsEnemy) {
                toMove = Vector3.zero;
            } else {
                toMove = Vector3.left;
            }
        }

        if (toMove != Vector3.zero) {
            // The target speed is 2 units per second, and each frame the stored speed moves 10% of
            // the way toward it, so warriors speed up smoothly from rest.
            Vector3 desiredSpeed = 2 * toMove.normalized;
            Vector3 currentSpeed = warrior.speed;
            desiredSpeed = Vector3.Lerp(currentSpeed, desiredSpeed, 0.1f);
            warrior.transform.position += desiredSpeed * Time.deltaTime;
            warrior.speed = desiredSpeed;
            warrior.Align(toMove);
            animator.SetBool("Walking", true);
        } else {
            warrior.speed = Vector3.zero;
            animator.SetBool("Walking", false);
        }
    }

    /// <summary>
    /// Only one queued pair attacks per frame, chosen at random. The attacker gets a 0.5 second
    /// cooldown and the target a random 0.25 to 0.75 seconds, which delays its counterblow.
    /// </summary>
    private void Attack() {
        if(attackingWarriors.Count > 0) {
            int index = Random.Range(0, attackingWarriors.Count);
            var warrior = attackingWarriors[index];
            var targetWarrior = targetedWarriors[index];
            // On the city with index 1, a blow is not dealt when it targets a player warrior whose
            // HP is below 1.1 times the attacker's AttackForce.
            if(!targetWarrior.IsEnemy && City.cityIndex == 1 && targetWarrior.HP < (1.1 * warrior.AttackForce)) {
                // intentionally lose
            } else {
                warrior.Animator.SetTrigger("Attack");
                warrior.cooldownTime = 0.5f;
                targetWarrior.cooldownTime = 0.25f + UnityEngine.Random.Range(0, 0.5f);
                warrior.SetHitTarget(targetWarrior);
            }
        }
        attackingWarriors.Clear();
        targetedWarriors.Clear();
    }

    /// <summary>
    /// Spends one potion only if one is in stock and at least one live, injured player warrior
    /// exists; that single potion gives each such warrior 20% of its TotalHP.
    /// </summary>
    public void HealAll() {
        Item healPotion = App.current.itemDrawer.healPotion;
        if (healPotion.Amount > 0) {
            int count = 0;
            foreach (var warrior in warriors) {
                if (!warrior.IsEnemy && warrior.IsAlive && warrior.HP < warrior.TotalHP) {
                    warrior.HP += 0.2 * warrior.TotalHP;
                    count++;
                }
            }

            if (count > 0) {
                healPotion.Amount--;
            }
        }
    }

    /// <summary>
    /// Sums HP over all warriors of the chosen side, including dead ones.
    /// </summary>
    public double GetHPSum(bool enemy) {
        double sum = 0;
        foreach (var warrior in warriors) {
            if(warrior.IsEnemy == enemy) {
                sum += warrior.HP;
            }
        }
        return sum;
    }

    public double GetTotalHPSum(bool enemy) {
        double sum = 0;
        foreach (var warrior in warriors) {
            if (warrior.IsEnemy == enemy) {
                sum += warrior.TotalHP;
            }
        }
        return sum;
    }

    /// <summary>
    /// Does nothing once an outcome is pending. Setting IsClosing stops attacks, and IsFleeing
    /// later picks the fleeing toast in Close.
    /// </summary>
    public void Flee() {
        if (!IsClosing) {
            IsFleeing = true;
            IsClosing = true;
            Invoke("Close", 3);
        }
    }

    /// <summary>
    /// The IsClosing guard keeps a win from being reported twice while CheckResult runs every
    /// frame; the city is assimilated and its map castle plays Conquer before Close is scheduled.
    /// </summary>
    private void Success() {
        if (!IsClosing) {
            Game.Siege.OnAttackCity(City, true);
            Game.AssimilateCity(City);
            IsClosing = true;
            HasWon = true;
            Game.mapView.cities[City.cityIndex].castle.GetComponent<Animator>().SetTrigger("Conquer");
            Invoke("Close", 3);
        }
    }

    /// <summary>
    /// Reports the failed attack once; Close then shows defeat because HasWon and IsFleeing are
    /// both false.
    /// </summary>
    private void Failure() {
        if (!IsClosing) {
            Game.Siege.OnAttackCity(City, false);
            IsClosing = true;
            Invoke("Close", 3);
        }
    }

}
