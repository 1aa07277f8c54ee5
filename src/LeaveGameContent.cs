/*
 * Window content whose buttons quit the application or close the topmost window.
 */
using UnityEngine;

public class LeaveGameContent : MonoBehaviour {
    public void LeaveGame() {
        Application.Quit();
    }

    public void ContinueGame() {
        CameraController.current.CancelTopWindow();
    }
}
