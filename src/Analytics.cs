using UnityEngine;

/// <summary>
/// Game events for analytics. No analytics service is connected, so each event is one log line.
/// </summary>
public class Analytics : MonoBehaviour {
    public static Analytics current;

    void Awake() {
        current = this;
    }

    public void LogShowEarnItem(string id) {
        Debug.Log(string.Format("Analytics: show earn item {0}", id));
    }

    public void LogEarnItem(string id) {
        Debug.Log(string.Format("Analytics: earn item {0}", id));
    }

    public void LogUpgrade(int cityIndex, int poiIndex, int level) {
        Debug.Log(string.Format("Analytics: upgrade city {0} poi {1} level {2}", cityIndex, poiIndex, level));
    }

    public void LogRecruit(int cityIndex, int poiIndex, int level) {
        Debug.Log(string.Format("Analytics: recruit city {0} poi {1} level {2}", cityIndex, poiIndex, level));
    }
}
