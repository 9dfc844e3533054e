using UnityEngine;
using UnityEngine.SceneManagement;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;

/// <summary>
/// A race scene opened on its own has had no menu before it: this gives it the services of scene
/// 0, a signed-in player and the short built-in track, then opens the scene again so the race is
/// set up as after the menu.
/// </summary>
public class TestSceneCreator : MonoBehaviour {

	private static TestSceneCreator _instance;
	public static TestSceneCreator instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<TestSceneCreator>();
			return _instance;
		}
	}

	public void CreateTestScene(){
		string[] blocks = SinglePlayerMaps.TRACKS[0].Split(',');
		string[] rotations = SinglePlayerMaps.TRACKSROTATION[0].Split(',');
		string[] types = SinglePlayerMaps.TRACKSBLOCKTYPE[0].Split(',');
		for (int i = 0; i < GameManager.Track.Length; i++) {
			GameManager.Track[i] = int.Parse(blocks[i]);
			GameManager.Track_rotates[i] = int.Parse(rotations[i]);
			GameManager.Track_Block_Type[i] = int.Parse(types[i]);
		}
		GameManager.isOnline = false;
		GameManager.isCup = false;

		LoginManager.LoginEvent += OnLogin;
		if (!InitScene.Initialized)
			GameManager.LoadScene("InitScene", true);
		// The services come with the scene load at the end of this frame.
		Invoke("SignIn", 0f);
	}

	void SignIn(){
		Bellaria.Azure.MobileServices.Instance.TryInitialization();
	}

	void OnLogin(LoginPlayerResult result){
		LoginManager.LoginEvent -= OnLogin;
		if (result != null)
			GameManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
