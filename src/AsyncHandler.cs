/*
 * Keeps its game object alive across scene loads and exposes the component through a lazily found,
 * cached static instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsyncHandler : MonoBehaviour
{
	private static AsyncHandler _instance;

	public static AsyncHandler instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AsyncHandler> ();
			}
			return _instance;
		}
	}

	void Awake () {
		//don't destroy on game restart
		DontDestroyOnLoad (gameObject);
	}
}
