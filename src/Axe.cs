using UnityEngine;

/// <summary>
/// Swings the logger's axe; the "Chop" animation's OnIncome event pays through Logger.OnIncome.
/// </summary>
public class Axe : MonoBehaviour {
    public Animator animator;

    public void OnClick() {
        animator.SetTrigger("Chop");
    }
}
