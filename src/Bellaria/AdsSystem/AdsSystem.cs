using UnityEngine;

// Stands in for the game's ad service, which is not rebuilt: no ad is shown and nothing is rewarded.
namespace Bellaria.AdsSystem
{
    public class AdsSystem : MonoBehaviour
    {
        public void ShowRewardedAd()
        {
            Debug.Log("No ad service: the rewarded ad is not shown.");
        }
    }
}
