/*
 * Wraps a named Unity Ads placement. It reports whether the placement is ready and turns the
 * outcome of showing it into a boolean for the caller's handler.
 */
using System;
using UnityEngine.Advertisements;

public class AdPlacement {
    
    public static readonly AdPlacement DEFAULT = new AdPlacement("rewardedVideo");

    public AdPlacement(string name) {
        this.Name = name;
    }

    public string Name { get; private set; }

    public bool IsReady => Advertisement.IsReady(this.Name);

    public void Show(Action<bool> successHandler) {
        var options = new ShowOptions();
        // The handler gets true only when the ad finished; a skipped or failed result gives false.
        options.resultCallback = x => successHandler(x == ShowResult.Finished);
        Advertisement.Show(this.Name, options);
    }

}
