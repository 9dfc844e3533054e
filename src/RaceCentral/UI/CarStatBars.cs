/*
 * Animates three stat bars, for speed, turn and grip, toward widths set by SetBar. SetBar turns
 * each stat into a target width. Each frame, Update then eases every bar with a nonzero target
 * toward that width with SmoothDamp, keeping one velocity per bar across frames, until all three
 * widths match their targets.
 */
using UnityEngine;
using UnityEngine.UI;

using RaceCentral;

namespace RaceCentral.UI
{
	public class CarStatBars : MonoBehaviour
	{
		public Image BgBar;
		public Image SpeedBar;
		public Image TurnBar;
		public Image GripBar;

		private float barWidth;
		private float barHeight;

		private float currentTopSpeedWidth;
		private float currentTurnSpeedWidth;
		private float currentGripWidth;

		private float newTopSpeedWidth;
		private float newTurnSpeedWidth;
		private float newGripWidth;

		private float TurnSpeedvelocity;
		private float TopSpeedvelocity;
		private float Gripvelocity;

		private bool animate;

		public void SetBar(float turnSpeed, float topSpeed, float grip, bool upgraded = false)
		{
			animate = true;

			barWidth = 58;
			// All three bars take the speed bar's current height.
			barHeight = SpeedBar.GetComponent<RectTransform>().rect.height; 
			
			newTopSpeedWidth = 0;
			newTurnSpeedWidth = 0;
			newGripWidth = 0;

			if (upgraded)
			{
				animate = true;

				newTopSpeedWidth = 0;
				newTurnSpeedWidth = 0;
				newGripWidth = 0;
			} 
			else
			{
				// Each stat becomes a fraction of its Constants maximum and then a width out of
				// 58; Lerp clamps the fraction, so a turn speed of 1.75 gives 0.5 and a width of
				// 29, while 5 gives the full 58.
				currentTopSpeedWidth = topSpeed / Constants.MAX_TOP_SPEED;
				currentTurnSpeedWidth = turnSpeed / Constants.MAX_TURN_SPEED;
				currentGripWidth = grip / Constants.MAX_GRIP;

				newTopSpeedWidth = Mathf.Lerp(0, barWidth, currentTopSpeedWidth);
				newTurnSpeedWidth = Mathf.Lerp(0, barWidth, currentTurnSpeedWidth);
				newGripWidth = Mathf.Lerp(0, barWidth, currentGripWidth);
			}
		}

		void Update()
		{
			// Exact float matches; once all three bars reach their targets the flag stops them
			// for later frames.
			if (newTurnSpeedWidth == TurnBar.rectTransform.sizeDelta.x
				&& newTopSpeedWidth == SpeedBar.rectTransform.sizeDelta.x
				&& newGripWidth == GripBar.rectTransform.sizeDelta.x)
				animate = false;

			// A target of 0 leaves that bar's width as it is instead of shrinking it.
			if (newTurnSpeedWidth != 0 && animate)
			{
				float width = Mathf.SmoothDamp(TurnBar.rectTransform.sizeDelta.x, newTurnSpeedWidth, ref TurnSpeedvelocity, 0.3f);
				TurnBar.rectTransform.sizeDelta = new Vector2(width, barHeight);
			}

			if (newTopSpeedWidth != 0 && animate)
			{
				float width = Mathf.SmoothDamp(SpeedBar.rectTransform.sizeDelta.x, newTopSpeedWidth, ref TopSpeedvelocity, 0.5f);
				SpeedBar.rectTransform.sizeDelta = new Vector2(width, barHeight);
			}

			if (newGripWidth != 0 && animate)
			{
				float width = Mathf.SmoothDamp(GripBar.rectTransform.sizeDelta.x, newGripWidth, ref Gripvelocity, 0.5f);
				GripBar.rectTransform.sizeDelta = new Vector2(width, barHeight);
			}
		}
	}
}
