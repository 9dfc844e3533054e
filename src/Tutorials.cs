using UnityEngine;

/// <summary>
/// The driving tutorial panel: the screen halves that TutorialManager points at for turning.
/// </summary>
public class Tutorials : MonoBehaviour {
	public GameObject LeftArea;
	public GameObject RightArea;
}
