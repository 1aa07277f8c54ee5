/*
 * Keeps the fog object just above the map point that follows the player's furthest owned one. The
 * first Update snaps to that spot and later ones ease toward it. The first child shows only when
 * the fogOfWar setting is on.
 */
using UnityEngine;

public class FogOfWar : MonoBehaviour
{
    public Game game;
    public GameObject child;
    private bool assigned;

    void Start()
    {
        child = transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 target = GetTargetPosition();

        if (assigned) {
            // Covers 0.2 * deltaTime of the remaining gap each frame, so the fog glides slowly.
            transform.position = Vector3.Lerp(transform.position, target, 0.2f * Time.deltaTime);
        } else {
            transform.position = target;
            assigned = true;
        }

        child.SetActive(Settings.current.fogOfWar);
    }

    Vector3 GetTargetPosition() {
        var cityIndex = game.MaxOwnedPOIIndex;
        Vector3 result = transform.position;
        // When the furthest owned point is the last one, its own y is used and 2 is added twice, 4
        // in all; otherwise the target is the next point's y plus 2.
        if (cityIndex + 1 >= game.Map.PointsOfInterest.Length) {
            result.y = game.mapView.pois[cityIndex].transform.position.y;
            result.y += 2;
        } else {
            result.y = game.mapView.pois[cityIndex + 1].transform.position.y;
        }
        result.y += 2;
        return result;
    }
}
