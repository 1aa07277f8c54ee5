/*
 * Each press is appended and the history is trimmed to the pattern's length. A match shows the
 * debug panel, turns on the debug setting and clears the history.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DebugPanelEnabler : MonoBehaviour {
    /*
    The sequence of button presses which enables the debug panel is 020202.
     */
    public RectTransform debugPanel;
    private readonly static List<int> PATTERN = new List<int> { 0, 2, 0, 2, 0, 2 };
    List<int> history = new List<int>();
    public void ButtonPressed(int index) {
        history.Add(index);
        if (IsValidHistory()) {
            Debug.Log("Debug panel enabled");
            debugPanel.gameObject.SetActiveUI(true);
            Settings.current.isDebug.Value = true;
            history.Clear();
        }
    }
    bool IsValidHistory() {
        // The oldest presses are dropped first. For example, 2,0,2,0,2,0,2 trims to 0,2,0,2,0,2
        // and matches.
        while (history.Count > PATTERN.Count) {
            history.RemoveAt(0);
        }
        return history.SequenceEqual(PATTERN);
    }
}
