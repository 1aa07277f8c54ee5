/*
 * Keeps the first instance alive across scene loads and switches on all of its direct children;
 * any later copy destroys its own game object.
 */
using UnityEngine;

public class Static : MonoBehaviour {
    private static Static current;

    public void Awake() {
        if (current == null) {
            current = this;
            DontDestroyOnLoad(gameObject);
            for(int i = 0; i < current.transform.childCount; i++) {
                GameObject child = current.transform.GetChild(i).gameObject;
                child.SetActive(true);
            }
        } else {
            Destroy(gameObject);
        }
    }
}
