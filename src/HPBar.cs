/*
 * Each frame, shows current and total HP sums from the battlefield: the false query feeds the own
 * panel and the true query feeds the enemy panel.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {
    public Battlefield battlefield;

    public HealthPanel ownHealth;
    public HealthPanel enemyHealth;

    void Start() {
        Update();
    }

    void Update() {
        ownHealth.Set(battlefield.GetHPSum(false), battlefield.GetTotalHPSum(false));
        enemyHealth.Set(battlefield.GetHPSum(true), battlefield.GetTotalHPSum(true));
    }
}
