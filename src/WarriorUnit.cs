/*
 * A single fighter whose HP setter keeps running totals of the damage it took and the healing it
 * received. Init must run before anything else. It picks the enemy or ally model, hides the other
 * one, finds an Animator and, if the model has a BlueWarrior, sends that component's hit events to
 * AttackCallback. Combat is driven from outside the class: SetHitTarget stores a target, and the
 * next AttackCallback deals one random blow to it and then forgets it.
 */
using System;
using TMPro;
using UnityEngine;

public class WarriorUnit : MonoBehaviour
{
    public Transform character;
    public Transform enemyCharacter;
    public TextMeshPro text;
    public float cooldownTime;
    private double hp;
    public Vector3 speed = Vector3.zero;
    private WarriorUnit target;
    public double Military { get; private set; }
    public Animator Animator { get; private set; }
    public double HP
    {
        get => hp;
        set
        {
            var old = hp;
            // Clamps the value to the range 0 to TotalHP, and only the change actually applied
            // feeds the totals. For example, an hp of 10 out of 20 set to 25 becomes 20 and adds
            // 10 to ReceivedHeal.
            hp = Math.Max(Math.Min(value, TotalHP), 0);
            double diff = hp - old;
            if (diff > 0)
            {
                ReceivedHeal += diff;
            }
            else if (diff < 0)
            {
                TakenDamage -= diff;
            }
        }
    }

    public double TotalHP { get; set; }
    public double AttackForce { get; set; }

    public bool IsEnemy { get; private set; }

    public bool IsAlive => HP > 0f;
    public double TakenDamage { get; set; }
    public double ReceivedHeal { get; set; }

    public void Init(double military, double hp, bool enemy)
    {
        this.Military = hp;
        this.TotalHP = hp;
        // Writes the field directly, so the starting fill counts as neither healing nor damage.
        this.hp = TotalHP;
        this.AttackForce = military;
        this.IsEnemy = enemy;

        if (enemy)
        {
            character.gameObject.SetActive(false);
            character = enemyCharacter;
        }
        else
        {
            enemyCharacter.gameObject.SetActive(false);
        }

        Animator = character.GetComponent<Animator>();
        if (Animator == null)
        {
            Animator = GetComponent<Animator>();
        }

        var blue = character.GetComponent<BlueWarrior>();
        if (blue != null)
        {
            blue.onHit += (x, y) => { AttackCallback(); };
        }

        Animator.Rebind();
        character.gameObject.SetActive(true);
        text.text = $"{Unit.Abbreviate(Military)}";
    }

    private void Update()
    {
    }

    public void Align(Vector3 dir)
    {
        var scale = character.transform.localScale;
        // A non-negative x direction makes the x scale negative, and any other direction makes it
        // positive; the size of the scale is kept.
        if (dir.x >= 0)
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        else
        {
            scale.x = Mathf.Abs(scale.x);
        }

        character.transform.localScale = scale;
    }

    public void SetHitTarget(WarriorUnit target)
    {
        this.target = target;
    }

    public void AttackCallback()
    {
        if (target != null && IsAlive && target.IsAlive)
        {
            // Deals 50 to 100 percent of AttackForce, capped at the target's remaining HP, then
            // clears the target so that each SetHitTarget allows exactly one blow.
            var force = UnityEngine.Random.Range(0.5f, 1.0f) * AttackForce;
            force = Math.Min(force, target.HP);
            target.HP -= force;
            target = null;
        }
    }
}
