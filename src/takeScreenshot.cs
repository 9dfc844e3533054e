using UnityEngine;

public class takeScreenshot : MonoBehaviour
{

	/// <summary>
	/// Not read by anything in this class.
	/// </summary>
	public int screenshotQuality = 1;
	// Use this for initialization
	void Start () {
    }


}
