/*
 * One money carrier on a path. Setting Money refreshes its label and shows the bag only while it
 * carries something; setting Position moves it and drives its walking animation.
 */
using System;
using TMPro;
using UnityEngine;

public class Transporter : MonoBehaviour {
    public TextMeshPro lblMoney;
    public GameObject character;
    public GameObject bag;
    public Animator animator;

    private double money;
    public double Money {
        get {
            return money;
        }
        set {
            money = value;
            UpdateLabel();
            bag.SetActive(money > 0);
        }
    }

    public float Progress { get; set; }

    public float walkingSpeed = 1;
    private bool positioned;

    /// <summary>
    /// The first assignment snaps to the value. Later ones move 10% of the way per call, so heading
    /// from x 0 toward x 1 it lands at 0.1, and the character is mirrored to face the move. Walking
    /// speed is measured from the gap to the target, not from the step actually taken.
    /// </summary>
    public Vector3 Position {
        get {
            return transform.position;
        }
        set {
            if (!positioned) {
                transform.position = value;
                this.positioned = true;
            } else {
                Vector3 old = transform.position;

                Vector3 scale = character.transform.localScale;
                if (old.x < value.x) {
                    scale.x = -Mathf.Abs(scale.x);
                } else {
                    scale.x = +Mathf.Abs(scale.x);
                }
                character.transform.localScale = scale;

                transform.position = Vector3.Lerp(old, value, .1f);

                float speed = (value - old).magnitude / Time.deltaTime;
                bool walking = speed > .1;
                animator.SetBool("Walking", walking);
                if (walking) {
                    animator.speed = walkingSpeed * speed;
                } else {
                    animator.speed = 1;
                }
            }
        }
    }

    private void Start() {
        UpdateLabel();
    }

    private void UpdateLabel() {
        lblMoney.text = (money > 0) ? Unit.Abbreviate(money) : string.Empty;
        lblMoney.gameObject.SetActiveUI(money > 0);
    }
}
