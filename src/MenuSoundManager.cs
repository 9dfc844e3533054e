using UnityEngine;
using Bellaria.FMOD;

public class MenuSoundManager : SoundManager {

	private static MenuSoundManager _instance;
	public static new MenuSoundManager instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<MenuSoundManager>();
			return _instance;
		}
	}

	public FMODAsset CurtainDownAsset;
	public FMODAsset UpgradeAsset;

	public void PlayCurtainFX(){
		if (SFXEnabled)
			PlayOneShot(CurtainDownAsset);
	}

	/// <summary>
	/// The upgrade sound rises with the upgrade level it was bought to.
	/// </summary>
	public void PlayUpgradeFX(int level){
		if (SFXEnabled)
			new BellariaSound(UpgradeAsset, "level").Start(level);
	}
}
