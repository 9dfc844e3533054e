/*
 * Pinch-to-zoom for a UI element. On each frame with exactly two touches, it compares the finger
 * distance with the previous frame and scales the RectTransform by that change times ZoomSpeed,
 * keeping the scale between minScale and maxScale. While pinching, the parent ScrollRect is frozen
 * so the gesture does not also pan. Once the touch count is no longer two, scrolling is restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackeditorZoomControl : MonoBehaviour {

	public float               ZoomSpeed     = 0.025f;
	public float               minScale      = 0.2f;
	public float               maxScale      = 0.6f;

	private RectTransform      MyTransform;
	private ScrollRect         parentScroll;

	private Touch              touchZero;
	private Touch              touchOne;

	private Vector2            touchZeroPrevPos;
	private Vector2            touchOnePrevPos;

	private float              prevTouchDeltaMag;
	private float              touchDeltaMag;

	private float              deltaMagnitudeDiff;

	void Start(){
		MyTransform = this.gameObject.GetComponent<RectTransform> ();
		parentScroll = transform.GetComponentInParent<ScrollRect> ();
	}

	void Update(){
		
		if (Input.touchCount == 2) {
			setParentScrollValues (true);
			// Store both touches.
			touchZero = Input.GetTouch(0);
			touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			deltaMagnitudeDiff = -(prevTouchDeltaMag - touchDeltaMag);

			// A step that would reach or pass a limit is skipped entirely rather than applied in
			// part. Only x is tested, and y receives the same delta.
			if (MyTransform.localScale.x + deltaMagnitudeDiff * ZoomSpeed > minScale
				&& MyTransform.localScale.x + deltaMagnitudeDiff * ZoomSpeed < maxScale ) {
				MyTransform.localScale = new Vector3 (MyTransform.localScale.x + deltaMagnitudeDiff * ZoomSpeed, MyTransform.localScale.y + deltaMagnitudeDiff * ZoomSpeed, 1);
			}

			// Snaps a scale that is already outside the range, such as one set in the inspector,
			// back onto the nearest limit.
			if (MyTransform.localScale.x < minScale) {
				MyTransform.localScale = new Vector3 (minScale, minScale, 1);
			} else if (MyTransform.localScale.x > maxScale) {
				MyTransform.localScale = new Vector3 (maxScale, maxScale, 1);
			}
		} else if(parentScroll.scrollSensitivity != 1) {
			setParentScrollValues (false);
		}
	}

	private void setParentScrollValues(bool paramIsZoom){
		if (paramIsZoom) {
			parentScroll.scrollSensitivity = 0;
			parentScroll.elasticity = 0;
			parentScroll.horizontal = false;
			parentScroll.vertical = false;
		} else {
			parentScroll.scrollSensitivity = 1;
			parentScroll.elasticity = 0.1f;
			parentScroll.horizontal = true;
			parentScroll.vertical = true;
		}

	}
}
