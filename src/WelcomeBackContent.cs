/*
 * Builds the welcome-back window, which shows money earned while idle and pays it when the window
 * closes. The doubling button is enabled only while the idle-money ad is ready. Show is called on
 * a prefab and returns a configured clone hosted in a new Window.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeBackContent : MonoBehaviour {

    public Text text;
    public Text lblAmount;
    public Button cmdDoubleIt;

    public Window windowPrefab;

    private long timeMS;
    private double amount;
    private Game game;
    private Window window;
    private AdPlacement ad = new AdPlacement("idlemoney");

    public void Update() {
        this.cmdDoubleIt.interactable = this.ad.IsReady;
    }

    private void UpdateText() {
        this.lblAmount.text = $"{Unit.Abbreviate(this.amount)}";
    }

    public void TakeIt() {
        this.window.Close();
    }

    public WelcomeBackContent Show(Game game, long timeMS, double idleIncome) {
        var content = Instantiate<WelcomeBackContent>(this);
        content.game = game;
        content.timeMS = timeMS;
        // The amount is income rate times elapsed seconds: 5 over 60000 ms gives 5*60000/1000 =
        // 300.
        content.amount = idleIncome*timeMS/1000;

        content.window = Instantiate<Window>(this.windowPrefab);
        content.window.Show("Welcome back", content.GetComponent<RectTransform>());
        // The handler is the clone's own method, so closing credits the amount stored on that
        // clone.
        content.window.OnClose += content.Window_OnClose;

        content.UpdateText();
        return content;
    }

    private void Window_OnClose(object sender, Window e) {
       this.game.EarnMoney(this.amount);
    }

    public void ShowAd() {
        // Only a finished ad credits the amount; closing the window credits it a further time.
        this.ad.Show((x) => {
            if(x) {
                this.game.EarnMoney(this.amount);
            }
        });
    }

    public void ShowAdClick() {
        // Shows the no-ad toast only while the doubling button is not interactable; this method
        // does not start the ad.
        if(!cmdDoubleIt.interactable) {
            Toast.current.ShowNoAdError();
        }
    }
}
