/*
 * Debug-only toolbar, visible while the debug setting is on. It can start a battle against the
 * city at index 5, close the battlefield or add a heal potion.
 */
using UnityEngine;

public class DebugBar : MonoBehaviour {
    public GameObject content;
    public CameraController cam;
    public Game game;

    private void Start () {        
        Update();
	}
	
	private void Update () {
        content.SetActiveUI(Settings.current.isDebug);
	}

    public void Battle() {
        // A battle starts only while the camera reports it cannot switch back.
        if(!cam.CanSwitchBack)
            game.battlefield.Init(game.Map.Cities[5]);
    }

    public void SwitchBack() {
        game.battlefield.Close();
    }

    public void AddPotion() {
        App.current.itemDrawer.healPotion.Amount++;
    }
}
