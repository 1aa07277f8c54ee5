// Plain stand-in for the Unity Ads service (UnityEngine.Advertisements): no network and no ads.
// An ad is ready and is watched to the end, unless a test sets Ready or Result otherwise.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool Ready = true;
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId) => Ready;

        public static void Show(string placementId, ShowOptions showOptions) {
            Debug.Log("Advertisement shown: " + placementId);
            showOptions?.resultCallback?.Invoke(Ready ? Result : ShowResult.Failed);
        }
    }
}
