/*
 * Shows GameManager.lapTimes as three text columns, one line per lap: the lap number, the lap time
 * and that lap's gap to the fastest lap. ToggledLapTimesPanel clears the columns, finds the
 * fastest time, then appends one newline-terminated line per lap to each column.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
	public class LapTimesDialog : MonoBehaviour
	{
		public Text LapTime = null;
		public Text LapNumber = null;
		public Text LapTimeDifference = null;

		public void ResetTextFields()
		{
			LapTime.text = string.Empty;
			LapNumber.text = string.Empty;
			LapTimeDifference.text = string.Empty;
		}

		public void SetLapTimes()
		{
		}

		public void SetLapNumbers()
		{
		}

		public void SetLapTimeDifferences()
		{
		}

		public void ToggledLapTimesPanel()
		{
			LapNumber.text = string.Empty;
			LapTime.text = string.Empty;
			LapTimeDifference.text = string.Empty;

			// Zero marks "not set yet", so the first lap seeds the minimum. For times 62.0, 60.5
			// and 61.0 the result is 60.5.
			float smallestTime = 0f;
			for (int i = 0; i < GameManager.lapTimes.Count; i++)
			{
				if (smallestTime == 0f)
				{
					smallestTime = GameManager.lapTimes[i];
				}

				if (GameManager.lapTimes[i] < smallestTime)
				{
					smallestTime = GameManager.lapTimes[i];
				}
			}

			for (int i = 0; i < GameManager.lapTimes.Count; i++)
			{
				//LapNumber = i + 1
				LapNumber.text += (i + 1).ToString() + "\n";
				//LapTime = GameManager.lapTimes[i] converted from float to xx:xx.xx
				LapTime.text += GameManager.FloatToTime(GameManager.lapTimes[i], "#0:00.00") + "\n";
				//LapTimeDifference = fastestime - currenttime
				float timeDifference = GameManager.lapTimes[i] - smallestTime;

				// The fastest lap has a gap of zero and is labelled instead of given a number.
				if (timeDifference == 0f)
				{
					LapTimeDifference.text += "Best Lap\n";
				}

				if (timeDifference < 0f)
				{
					//less than zero
					if (Mathf.Abs(timeDifference) < 60f)
					{
						LapTimeDifference.text += " -" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "00.00") + "\n";
					}
					else
					{
						LapTimeDifference.text += " -" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "#0:00.00") + "\n";
					}
				}
				else if (timeDifference > 0f)
				{
					//more than zero
					if (Mathf.Abs(timeDifference) < 60f)
					{
						// Gaps under a minute use the seconds-only format and longer ones add
						// minutes. A 65.5 lap against a 62.0 best gives a gap of 3.5, which takes
						// the seconds-only format.
						LapTimeDifference.text += " +" + GameManager.FloatToTime(timeDifference, "00.00") + "\n";
					}
					else
					{
						LapTimeDifference.text += " +" + GameManager.FloatToTime(timeDifference, "#0:00.00") + "\n";
					}
				}
			}
		}
	}
}
