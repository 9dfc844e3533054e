/*
 * Binds a toggle that chooses between the Facebook avatar and the avatar picked in the scene's
 * AvatarSelector. The toggle is usable only while FacebookUtil reports a connection. Login and
 * logout events switch the toggle on or off. ValueChanged then sets AvatarManager's current avatar
 * and enables or disables the selector.
 */
using Bellaria.Facebook;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

public class FacebookPictureToggle : MonoBehaviour
{
	public Toggle ToggleObject;

	AvatarSelector avatarSelector;

	void Awake()
	{
		// Uses the first AvatarSelector in the scene; ValueChanged needs it to exist.
		avatarSelector = FindObjectOfType<AvatarSelector>();
	}

	void OnEnable()
	{
		ToggleObject.onValueChanged.AddListener(ValueChanged);
		FacebookUtil.OnLogin += OnFacebookLogin;
		FacebookUtil.OnLogout += OnFacebookLogout;

		if (FacebookUtil.Connected)
		{
			ToggleObject.interactable = true;
			ToggleObject.isOn = AvatarManager.UseFacebookAvatar;
		}
		else
			ToggleObject.interactable = false;
	}

	void OnDisable()
	{
		ToggleObject.onValueChanged.RemoveListener(ValueChanged);
	}

	void OnFacebookLogin(string fbId)
	{
		if (ToggleObject != null)
		{
			ToggleObject.interactable = true;
			// Setting isOn to a new value fires onValueChanged, so ValueChanged switches to the
			// Facebook avatar.
			ToggleObject.isOn = true;
		}
	}

	void OnFacebookLogout()
	{
		if (ToggleObject != null)
			ToggleObject.interactable = ToggleObject.isOn = false;
	}

	void ValueChanged(bool value)
	{
		// The manual selector is disabled while the Facebook picture is in use.
		avatarSelector.SetEnabled(!value);

		if (value)
		{
			AvatarManager.instance.CurrentAvatar = AvatarManager.instance.FacebookAvatar;
		}
		else
			AvatarManager.instance.CurrentAvatar = avatarSelector.CurrentAvatar;
	}

}
