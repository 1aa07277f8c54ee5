/*
 * On start, passes false to SetActiveUI on its own game object.
 */
using UnityEngine;

public class DummyPanel : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActiveUI(false);
    }
}
