using Ads;
using RaceCentral;
using RaceCentral.Azure;
using UnityEngine;

namespace Bellaria.AdsSystem
{
    /// <summary>
    /// The rewarded video ad: shown through the ad network; an ad watched to the end gives the
    /// player Constants.VIDEO_AD_REWARD coins through the server.
    /// </summary>
    public class AdsSystem : MonoBehaviour
    {
        public void ShowRewardedAd()
        {
            AdNetwork.ShowRewardedAd(Enums.AdTypeAndPlacement.RewardAdForSomething.ToString(), AdEnded);
        }

        void AdEnded(AdResult result)
        {
            if (result == AdResult.Finished)
            {
                RaceCentralClient.CurrencyApi.AddCurrency(Constants.VIDEO_AD_REWARD, 0);
            }
        }
    }
}
