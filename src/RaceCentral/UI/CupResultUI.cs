using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

namespace RaceCentral.UI
{
    public class CupResultUI : MonoBehaviour
    {
        public Text CoinText;
        public Text XPText;
        public Text LPText;
        public Text PositionText;

        public void SetCupResultData(Result<CupResultData> result)
        {
            // Reward data is stored for the newsfeed before the labels are filled.
            NewsfeedManager.instance.SetCurrentRewardData(result.Data.RewardData);
            // The index is taken in the score-sorted sequence, so position is the rank by score
            // whatever the server's list order. If the player is missing, IndexOf(null) gives -1,
            // so the position shown is 0.
            var position = result.Data.Scoreboards.OrderByDescending(x => x.Score).ToList().IndexOf(result.Data.Scoreboards
                .Where(x => x.Player.UserId == RaceCentralClient.CurrentPlayer.UserId).FirstOrDefault()) + 1;

                CoinText.text = result.Data.RewardData.Coins.ToString();
                XPText.text = result.Data.RewardData.Experience.ToString();
                LPText.text = result.Data.RewardData.LeaguePoints.ToString();
                PositionText.text = position.ToString();


        }
    }
}
