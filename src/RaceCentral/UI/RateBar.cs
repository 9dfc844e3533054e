using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using static RaceCentral.Azure.RaceCentralClient;
using Bellaria.Azure;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// This class represents a "RateBar" UI Component in the game, which displays ratings of tracks.
    /// </summary>
    public class RateBar : MonoBehaviour
    {
        /// <summary>
        /// The sliding rate bar.
        /// </summary>
        public Image MovingBar;
        /// <summary>
        /// The background of the RateBar.
        /// </summary>
        public Image BgBarImage;
        private float barWidth;
        private float barHeight;
        private float newWidth;
        private float velocity;
        private bool isDoneUpdating;

        /// <summary>
        /// Updates the RateBar's size based on the current track's rating.
        /// </summary>
        public void UpdateRateBar()
        {
            // The background size is read on every call, so a resized bar gives the right target
            // width.
            barWidth = BgBarImage.GetComponent<RectTransform>().rect.width;
            barHeight = BgBarImage.GetComponent<RectTransform>().rect.height;
            isDoneUpdating = false;
            if (!GameManager.isCup)
            {
                newWidth = 0;
                // The rating is taken as a 0 to 1 fraction, and Lerp clamps it, so a 0.6 rating on
                // a 200 wide bar gives 120.
                newWidth = Mathf.Lerp(0, barWidth, OnlineTrackHandler.instance.GetTrackRate(GameManager.trackNum));
                isDoneUpdating = true;
            }
            else {
                // Cup ratings arrive later through the callback, so the bar stays still until
                // then.
                RatingApi.Get(GameManager.trackNum, UpdateRateBarCallback) ;
            }
        }

        /// <summary>
        /// A null or failed result leaves the bar at its previous target.
        /// </summary>
        private void UpdateRateBarCallback(Result<MapRating> result)
        {
            if (result == null) {
                return;
            }
            if (result.Success)
            {

            
                newWidth = 0;
                newWidth = Mathf.Lerp(0, barWidth, result.Data.Score);
                isDoneUpdating = true;
            }
        }

        private void Update()
        {
            // A zero target is never animated, so a rating of 0 leaves the bar at its current
            // width.
            if (newWidth != 0 && isDoneUpdating)
            {
                // The width eases toward the target over about half a second, and velocity carries
                // between frames.
                float width = Mathf.SmoothDamp(MovingBar.rectTransform.sizeDelta.x, newWidth, ref velocity, 0.5f);
                MovingBar.rectTransform.sizeDelta = new Vector2(width, barHeight);
            }
        }
    }
}
