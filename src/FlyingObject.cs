/*
 * Moves an object from a source transform to a target transform on a curved path, raises onTarget
 * on arrival and then destroys itself. Spawn clones it under a parent with a random sideways bend.
 * Update reads both transforms every frame, so the path follows them if they move.
 */
using UnityEngine;
using System;

public class FlyingObject : MonoBehaviour {
    private Transform source;
    private Transform target;

    private float sideWalk;

    public event EventHandler onTarget;

    float time = 0;

    private void Update() {
        Vector3 diff = target.position - source.position;
        float diffLength = diff.magnitude;
        Vector3 sideVec = 0.1f * new Vector3(-diff.y, diff.x, 0);
        // Progress is (2t)^2, so the object speeds up and arrives after 0.5 seconds. The sideways
        // offset sin(pi * progress) is zero at both ends and largest halfway, scaled by sideWalk
        // and by a perpendicular 10% of the distance.
        float distFactor = 2 * time;
        distFactor *= distFactor;
        transform.position = source.position + distFactor * diff + Mathf.Sin(Mathf.PI * distFactor) * sideWalk * sideVec;
        time += Time.deltaTime;
        if(distFactor >= 1) {
            if(onTarget != null) {
                onTarget(this, null);
            }
            Destroy(gameObject);
        }
    }

    public FlyingObject Spawn(Transform source, Transform target, Transform parent) {
        var result = Instantiate<FlyingObject>(this, parent);
        result.source = source;
        result.target = target;
        result.transform.position = source.transform.position;
        // A value between -1 and 1, so the bend goes to either side with random strength.
        result.sideWalk = UnityEngine.Random.Range(-1.0f, 1.0f);
        return result;
    }

}
