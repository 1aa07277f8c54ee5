/*
 * Forwards each OnHit call to onHit listeners, passing itself.
 */
using UnityEngine;

public class BlueWarrior : MonoBehaviour
{
    public event System.EventHandler<BlueWarrior> onHit;

    public void OnHit() {
        if(onHit != null) {
            onHit(this, this);
        }
    }
}
