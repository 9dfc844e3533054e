// Stands in for a rewarded-video ad network's SDK, which is not rebuilt: no video plays. An ad ends unwatched
// (unrewarded) unless a test's own call set the next one to be watched to the end.
using System;
using UnityEngine;

namespace Ads
{
    public enum AdResult { Failed, Skipped, Finished }

    public static class AdNetwork
    {
        static bool completeNext;

        /// <summary>For tests only: the next ad shown is watched to the end.</summary>
        public static void CompleteNextAd()
        {
            completeNext = true;
        }

        /// <summary>Shows the rewarded ad of that placement; onEnd hears how it ended, in the next frame.</summary>
        public static void ShowRewardedAd(string placement, Action<AdResult> onEnd)
        {
            AdResult result = completeNext ? AdResult.Finished : AdResult.Skipped;
            completeNext = false;
            Debug.Log("Ad " + placement + ": " + result);
            EngineHost.Post(() => onEnd(result));
        }
    }
}
