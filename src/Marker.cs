/*
 * Write-only flag passed to the animator's active bool, skipped while the object is inactive.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
    public Animator animator;

    public bool IsActive {
        set {
            if (gameObject.activeInHierarchy) {
                animator.SetBool("active", value);
            }
        }
    }
}
