/*
 * Shows an averaged frame rate in a box near the screen's right edge while GameManager.debugMode
 * is on. Update averages per-frame rates over each updateInterval, and OnGUI draws the latest
 * average.
 */
using UnityEngine;

public class FPS_counter : MonoBehaviour {
	
	float fps;
	float accum;
	int frames;
	float timeleft;
	
	public float updateInterval = 0.5f;
	
	void Start(){
		
		timeleft = updateInterval;
	}
	
	void Update() {

		if (GameManager.debugMode) {
			timeleft -= Time.deltaTime;
			// Adds this frame's rate, scaled by timeScale. At deltaTime 0.02 and timeScale 1, this
			// adds 50.
			accum += Time.timeScale / Time.deltaTime;
			++frames;
			
			//Interval ended - update GUI text and start new interval			
			if (timeleft <= 0.0) {
						fps = accum/frames;
						timeleft = updateInterval;
						accum = 0.0F;
						frames = 0;
					}
		}
	}
	
	void OnGUI() {
		if (GameManager.debugMode) {
			GUI.Box(new Rect(Screen.width - 200, 250, 200, 50), "FPS: " + fps.ToString("F0"));
		}
	}
}
