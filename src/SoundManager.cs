using System.Collections.Generic;
using UnityEngine;
using Bellaria.FMOD;

/// <summary>
/// Base of the scene's sound manager: the sound settings, the scene's music and the sounds made
/// while it lives (BellariaSound registers them here).
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager _instance;
	public static SoundManager instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<SoundManager>();
			return _instance;
		}
	}

	/// <summary>
	/// Read from PlayerPrefs on Awake; SettingsUI flips and saves them.
	/// </summary>
	public static bool SFXEnabled = true;

	private static bool musicEnabled = true;
	/// <summary>
	/// Switching the music on or off starts or stops the scene's music.
	/// </summary>
	public static bool MusicEnabled {
		get { return musicEnabled; }
		set {
			musicEnabled = value;
			if (instance != null && instance.currentMusic != null) {
				if (value)
					instance.currentMusic.Start(false);
				else
					instance.currentMusic.Stop();
			}
		}
	}

	public FMODAsset MusicAsset;
	public FMODAsset CashRegisterAsset;

	protected BellariaSound currentMusic;

	private List<BellariaSound> sounds = new List<BellariaSound>();

	protected void Awake(){
		SFXEnabled = PlayerPrefs.GetString(Constants.SFX_ENABLED, Constants.TRUE) == Constants.TRUE;
		MusicEnabled = PlayerPrefs.GetString(Constants.MUSIC_ENABLED, Constants.TRUE) == Constants.TRUE;
	}

	protected void Start(){
		if (MusicAsset != null)
			currentMusic = new BellariaSound(MusicAsset, MusicEnabled);
	}

	protected void OnDisable(){
		for (int i = 0; i < sounds.Count; i++)
			sounds[i].Stop(false);
	}

	public void AddSound(BellariaSound sound){
		sounds.Add(sound);
	}

	public void PlayOneShot(FMODAsset asset){
		FMOD_StudioSystem.instance.PlayOneShot(asset.path, Vector3.zero);
	}

	public void PlayCashRegister(){
		if (SFXEnabled && CashRegisterAsset != null)
			PlayOneShot(CashRegisterAsset);
	}

	public void TogglePause(bool pause){
		for (int i = 0; i < sounds.Count; i++)
			sounds[i].Pause(pause);
	}
}
