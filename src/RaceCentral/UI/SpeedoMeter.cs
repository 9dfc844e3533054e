/*
 * Shrinks a mask image's width as speed rises and eases toward that width with SmoothDamp; Start
 * records the full width and height, so it must run before the first update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
	public class SpeedoMeter : MonoBehaviour {

		public Image SpeedoMask;
		private float maskWidth;
		private float maskHeight;
		private float newMaskWidth;
		private float velocity;
		private bool updateSpeedometer;

		void Start ()
		{
			maskWidth = SpeedoMask.GetComponent<RectTransform>().rect.width;
			maskHeight = SpeedoMask.GetComponent<RectTransform>().rect.height;
		}

		public void UpdateSpeedoMeter(float currentSpeedValue)
		{
			// Speed is a fraction where 0 gives the full width and 1 gives zero width, e.g. 0.25
			// on a 200-wide mask gives 150; Lerp clamps values outside 0 to 1.
			newMaskWidth = Mathf.Lerp(maskWidth, 0, currentSpeedValue);
		
			// velocity is kept between calls so the damping carries over from frame to frame.
			float newWidth = Mathf.SmoothDamp(SpeedoMask.rectTransform.sizeDelta.x, newMaskWidth, ref velocity, 0.1f);
			SpeedoMask.rectTransform.sizeDelta = new Vector2(newWidth, maskHeight);
		}
	}
}
