/*
 * Holds the in-race HUD references and formats race times into them with GameManager.FloatToTime.
 * InitHud only activates either the cup HUD or the time attack HUD; it never deactivates the
 * other, so the prefab must start with both hidden. The current lap and total time use a shorter
 * format under 60 seconds and add the longer field from 60 seconds on.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class InGameHUD : MonoBehaviour
    {
        public GameObject TimeAttackHud;
        public GameObject CupHud;
        public SpeedoMeter SpeedOMeter;
        public Text BestLapTime, CurrentLapTime;
        public Text TotalRaceTime, LastLapTime, LapTimeDifference;
        public Text LapCounter, TargetTime;
        public Text PositionCounterNum;
        public GameObject LeftArrow, RightArrow;
        public GameObject RetryButton, MenuButton, ResumeButton;

        public void InitHud(bool isCup)
        {
            if (isCup)
            {
                CupHud.SetActive(true);
            }
            else
            {
                TimeAttackHud.SetActive(true);
            }
        }

        public void UpdateBestLapTime(float bestLap)
        {
            BestLapTime.text = GameManager.FloatToTime(bestLap, "00'00'00");
        }

        public void UpdateLastLapTime(float lastLap)
        {
            LastLapTime.text = GameManager.FloatToTime(lastLap, "00'00'00");
        }

        public void UpdateCurrentLapTime(float lapTime)
        {
            if (lapTime < 60)
            {
                CurrentLapTime.text = GameManager.FloatToTime(lapTime, "00'00");
            }
            else
            {
                CurrentLapTime.text = GameManager.FloatToTime(lapTime, "00'00'00");
            }
        }

        public void UpdateTotalTime(float paramTotal)
        {
            if (paramTotal < 60)
            {
                TotalRaceTime.text = GameManager.FloatToTime(paramTotal, "00'00");
            }
            else
            {
                TotalRaceTime.text = GameManager.FloatToTime(paramTotal, "00'00'00");
            }
        }

        /// <summary>
        /// A negative difference, meaning a faster lap, is shown green with "-", and a positive one
        /// red with "+". Exactly zero leaves the previous text and color in place.
        /// </summary>
        public void UpdateLapTimeDifference(float timeDifference)
        {
            if (timeDifference < 0f)
            {
                // Under 60 seconds the "split" format is used; from 60 seconds on, minutes are
                // shown.
                if (Mathf.Abs(timeDifference) < 60)
                {
                    LapTimeDifference.text = "-" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "split");
                    LapTimeDifference.color = Color.green;
                }
                else
                {
                    LapTimeDifference.text = "-" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "0:00.00");
                    LapTimeDifference.color = Color.green;
                }
            }
            else if (timeDifference > 0f)
            {
                if (Mathf.Abs(timeDifference) < 60)
                {
                    LapTimeDifference.text = "+" + GameManager.FloatToTime(timeDifference, "split");
                    LapTimeDifference.color = Color.red;
                }
                else
                {
                    LapTimeDifference.text = "+" + GameManager.FloatToTime(timeDifference, "0:00.00");
                    LapTimeDifference.color = Color.red;
                }
            }
        }

        /// <summary>
        /// The lap is zero-based, so lap 0 in a three-lap race reads "1/3".
        /// </summary>
        public void UpdateLapCounter(int lap)
        {
            LapCounter.text = (lap + 1) + "/" + GameManager.LapsInRace;
        }

        /// <summary>
        /// Toggles both steering arrows together, so they are always shown or hidden as a pair.
        /// </summary>
        public void HideControls()
        {
            LeftArrow.SetActive(false);
            RightArrow.SetActive(false);
        }

        public void ShowControls()
        {
            LeftArrow.SetActive(true);
            RightArrow.SetActive(true);
        }
    }
}
