/*
 * Offers an item in exchange for watching an ad. Show clones this component into a new window, and
 * the caller then calls Init on the returned copy to bind the item and amount. Each frame, Update
 * enables the button only while the ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarnItemContent : MonoBehaviour {
    public Text text;
    public Image icon;
    public Text iconText;
    public Window windowPrefab;
    public Button showAdButton;

    AdPlacement ad = new AdPlacement("getitem");

    Item item;
    int amount;

    public void Init(Item item, int amount) {
        icon.sprite = item.sprite;
        iconText.text = $"{amount} {item.name}";
        this.item = item;
        this.amount = amount;

        Analytics.current.LogShowEarnItem(item.id);
    }

    public void Update() {
        showAdButton.interactable = ad.IsReady;
    }

    public EarnItemContent Show() {
        var window = Instantiate(windowPrefab);
        // Instantiate copies this component, so Init must be called on the returned content, not
        // on the template.
        var content = Instantiate(this);
        window.Show("Earn item", content.GetComponent<RectTransform>());
        return content;
    }

    public void ShowAd() {
        // Only a true result from the ad callback adds the amount to the item, shows the item
        // toast and logs the earning.
        ad.Show(x => {
            if (x) {
                // all good - give the item to player
                item.Amount += amount;
                Toast.current.ShowNewItem(item, amount);
                Analytics.current.LogEarnItem(item.id);
            }
        });
    }

    public void ShowAdClick() {
        // This click handler reacts only when the button is disabled, by showing the no-ad error.
        if (!showAdButton.interactable) {
            Toast.current.ShowNoAdError();
        }
    }
}
