/*
 * Drives a settings panel with sound and music toggles, AI count and difficulty sliders, a credits
 * dialog and a nickname change dialog. OnEnable records the current avatar name, redraws the sound
 * buttons, and subscribes to button clicks and to the player-update and Facebook login and logout
 * events. OnDisable removes those same handlers and sends the avatar to the server if it changed
 * while the panel was open. Slider and toggle handlers write straight into the sound manager or
 * the AiCars component and then refresh their labels.
 */
using UnityEngine;
using UnityEngine.UI;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using Bellaria;
using Bellaria.Facebook;
using UnityEngine.Events;

namespace RaceCentral.UI
{
  public class SettingsUI : MonoBehaviour
  {
		[Header ("Inputs")]
		public InputField NicknameInputField;

		[Header ("Buttons")]
		public Image MusicButton;
		public Image SoundButton;
		public Button ApplyNameChangeButton;
    public Button ChangeNicknameButton;
    public Button CreditsButton;

		[Header ("Headers")]
		public Text SoundButtonText;
		public Text MusicButtonText;
		public Text AINumberText;
		public Text AIDifficultyText;
    public Text NickNameText;

    public GameObject NameChangeDialog;
    public GameObject CreditsDialog;

		public FacebookPictureToggle FacebookPictureToggle;

		public GameObject AINumberSlider;
		public GameObject AIDifficultySlider;

		/// <summary>
		/// Avatar name taken in OnEnable so that OnDisable sends an update only on a real change;
		/// for example, "A" on open and "B" on close sends "B".
		/// </summary>
		private string currentAvatar;

    public Sprite SoundON;
    public Sprite SoundOFF;
    public Sprite MusicON;
    public Sprite MusicOFF;
    /// <summary>
    /// Difficulty last read from the slider, truncated by the int cast, so 1.7 becomes 1.
    /// </summary>
    private int aiDifficulty;

		void OnEnable()
		{
			currentAvatar = AvatarManager.instance.CurrentAvatar.name;
			UpdateSoundButtons ();

      CreditsButton.onClick.AddListener(OnCreditsButtonClick);
      ChangeNicknameButton.onClick.AddListener(OnChangeNicknameClick);

      RaceCentralClient.OnPlayerUpdateEvent += UpdatePlayerName;
      FacebookUtil.OnLogout += FacebookLogout;
      FacebookUtil.OnLogin += FacebookLogin;

      NicknameInputField.text = RaceCentralClient.CurrentPlayer.Nickname;
      NickNameText.text = RaceCentralClient.CurrentPlayer.Nickname;

      // A Facebook connection or a server refusal hides the nickname button, else it shows;
      // FacebookLogin, FacebookLogout and UpdatePlayerName keep it in step afterwards.
      if (FacebookUtil.Connected || !RaceCentralClient.IsNicknameChangeAllowed)
      {
        ChangeNicknameButton.gameObject.SetActive(false);
      }
      else
      {
        ChangeNicknameButton.gameObject.SetActive(true);
      }
		}

    /// <summary>
    /// Removes exactly what OnEnable added, so repeated enable and disable cycles do not stack
    /// handlers on the static events.
    /// </summary>
    void OnDisable()
    {
      CreditsButton.onClick.RemoveListener(OnCreditsButtonClick);
      ChangeNicknameButton.onClick.RemoveListener(OnChangeNicknameClick);

      RaceCentralClient.OnPlayerUpdateEvent -= UpdatePlayerName;
      FacebookUtil.OnLogout -= FacebookLogout;
      FacebookUtil.OnLogin -= FacebookLogin;

			// The null check skips the avatar comparison when no avatar manager instance exists.
			if (AvatarManager.instance != null
				&& currentAvatar != AvatarManager.instance.CurrentAvatar.name)
			{
				RaceCentralClient.PlayerApi.UpdateAvatar(AvatarManager.instance.CurrentAvatar.name);
			}
    }

    /// <summary>
    /// Toggle SFX sounds.
    /// </summary>
    public void ToggleSound()
    {
      // Both branches end in UpdateSoundButtons, which redraws both buttons and saves both
      // settings.
      if(SoundManager.SFXEnabled)
      {
        SoundManager.SFXEnabled = false;
        UpdateSoundButtons();
      }
      else
      {
        SoundManager.SFXEnabled = true;
        UpdateSoundButtons();
      }
    }

    /// <summary>
    /// Toggle the Music
    /// </summary>
    public void ToggleMusic()
    {
      if(SoundManager.MusicEnabled)
      {
          SoundManager.MusicEnabled = false;
          UpdateSoundButtons();
      }
      else
      {
          SoundManager.MusicEnabled = true;
          UpdateSoundButtons();
      }
    }

    public void OnCreditsButtonClick()
    {
      // Opening credits makes the dialog mask's button non-interactable and closing restores it,
      // so the mask cannot be clicked while credits are shown.
      if (!CreditsDialog.activeSelf)
      {
        CreditsDialog.SetActive(true);
        UIDialogManager.instance.MaskButton.GetComponent<Button>().interactable = false;
      }
      else
      {
        CreditsDialog.SetActive(false);
        UIDialogManager.instance.MaskButton.GetComponent<Button>().interactable = true;
      }
    }

    /// <summary>
    /// Sprite, label and saved "TRUE" or "FALSE" PlayerPrefs string all come from the current
    /// flags, so calling this after any change keeps the screen and storage in agreement.
    /// </summary>
    private void UpdateSoundButtons()
    {
      if (SoundManager.SFXEnabled)
      {
        SoundButton.sprite = SoundON;
        SoundButtonText.text = "Sound: ON";
        PlayerPrefs.SetString(Constants.SFX_ENABLED, "TRUE");
      }
      else
      {
        SoundButton.sprite = SoundOFF;
        SoundButtonText.text = "Sound: OFF";
        PlayerPrefs.SetString(Constants.SFX_ENABLED, "FALSE");
      }

      if (SoundManager.MusicEnabled)
      {
        MusicButton.sprite = MusicON;
        MusicButtonText.text = "Music: ON";
        PlayerPrefs.SetString(Constants.MUSIC_ENABLED, "TRUE");
      }
      else
      {
        MusicButton.sprite = MusicOFF;
        MusicButtonText.text = "Music: OFF";
        PlayerPrefs.SetString(Constants.MUSIC_ENABLED, "FALSE");
      }
    }

    private void UpdateAiNumText()
    {
      // Finds the object named "GameManager" by name on each call and shows its current AI count.
      AINumberText.text = GameObject.Find("GameManager").GetComponent<AiCars>().getNumOfAIs().ToString();
    }

    private void FacebookLogin(string fbId)
    {
      ChangeNicknameButton.gameObject.SetActive(false);
    }

    private void FacebookLogout()
    {
      // Logging out brings the button back only if the server still allows nickname changes.
      if (RaceCentralClient.IsNicknameChangeAllowed)
      {
        ChangeNicknameButton.gameObject.SetActive(true);
      }
    }

    private void UpdateAiDifficultyText()
    {
      AIDifficultyText = GameObject.Find("AiDifficultyText").GetComponent<Text>();
      // The slider is set to the stored difficulty so it matches what the AiCars component holds.
      AIDifficultySlider.GetComponent<Slider>().value = GameManager.instance.GetComponent<AiCars>().getAiDifficulty();
      // Only 0, 1 and 2 have labels; any other value leaves the previous text in place.
      switch (GameObject.Find("GameManager").GetComponent<AiCars>().getAiDifficulty())
      {
        case 0:
          AIDifficultyText.text = "Ai Difficulty: Easy";
          break;
        case 1:
          AIDifficultyText.text = "Ai Difficulty: Medium";
          break;
        case 2:
          AIDifficultyText.text = "Ai Difficulty: Hard";
          break;
      }
    }

    public void SetNumOfAis(Slider slider)
    {
      // The slider value is truncated before it is stored, so 3.9 becomes 3.
      GameManager.instance.GetComponent<AiCars>().setNumOfAIs((int)slider.value);
      UpdateAiNumText();
    }

    public void SetDifficultyOfAis(Slider slider)
    {
      aiDifficulty = (int)slider.value;
      GameManager.instance.GetComponent<AiCars>().setAiDifficulty(aiDifficulty);
      UpdateAiDifficultyText();
    }

    private void OnChangeNicknameClick()
    {
      // Sends the typed nickname together with the current avatar name, then closes the dialog.
      // The shown name changes only when the player-update event later reaches UpdatePlayerName.
      RaceCentralClient.PlayerApi.UpdatePublicProfile(NicknameInputField.text, AvatarManager.instance.CurrentAvatar.name);
      ToggleNameChangeDialog(false);
    }

    public void ToggleNameChangeDialog(bool open)
    {
      // Clearing on both open and close means the dialog never shows a previously typed name.
      NicknameInputField.text = string.Empty;

      NameChangeDialog.SetActive(open);
    }

    private void UpdatePlayerName(Player player)
    {
      NickNameText.text = player.Nickname;
      // Same rule as in OnEnable: the button is visible only when not connected to Facebook and
      // the server allows nickname changes.
      ChangeNicknameButton.gameObject.SetActive(!FacebookUtil.Connected && RaceCentralClient.IsNicknameChangeAllowed);
    }


    public void OnInputFieldValueChanged()
    {
      // Null or empty text disables the apply button so that a blank nickname cannot be submitted.
      if (string.IsNullOrEmpty(NicknameInputField.text))
      {
        ApplyNameChangeButton.interactable = false;
      }
      else
      {
        ApplyNameChangeButton.interactable = true;
      }
    }

    public void OpenBellariaPrivacyLink()
    {
      // Opens a fixed web address with Application.OpenURL.
      Application.OpenURL("http://www.gamestudio.example/");
    }
  }
}
