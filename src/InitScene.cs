using UnityEngine;

/// <summary>
/// Scene 0: its services (on this object and its children) stay for the whole run. Started
/// first, it goes on to the menu; loaded by a scene opened directly, it leaves that scene be.
/// </summary>
public class InitScene : MonoBehaviour
{
	public static bool Initialized;

	void Awake()
	{
		Initialized = true;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (GameManager.IsActiveScene(0))
			GameManager.LoadScene("MenuScene");
	}
}
