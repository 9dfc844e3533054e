/*
 * Drives the Facebook connect/disconnect button. While enabled, it listens to FacebookUtil login,
 * logout and failure events. A press starts login or logout and makes the button non-interactable
 * until one of those events turns it back on. ToggleState sets the sprite, label, prize icon and
 * local isConnected from internet and Facebook status.
 */
using Bellaria.Azure;
using Bellaria.Facebook;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FacebookConnect : MonoBehaviour
{
	public Button Button;
	public Sprite EnabledSprite;
	public Sprite DisabledSprite;
	public Text StateText;
	public GameObject PrizeIcon;

	bool isConnected;

	void OnEnable()
	{
		if (FacebookUtil.instance != null)
		{
			FacebookUtil.OnLogin += OnFacebookLogin;
			FacebookUtil.OnLogout += OnFacebookLogout;
			FacebookUtil.OnLoginFail += OnFacebookLoginFailed;
			ToggleState();
		}
		else
		{
			// Hides the object before throwing so the button is not shown without FacebookUtil.
			gameObject.SetActive(false);
			throw new System.NullReferenceException("FacebookUtil is null! have you attached it in to the scene?");
		}
	}

	void OnDisable()
	{
		if (FacebookUtil.instance != null)
		{
			FacebookUtil.OnLogin -= OnFacebookLogin;
			FacebookUtil.OnLogout -= OnFacebookLogout;
			FacebookUtil.OnLoginFail -= OnFacebookLoginFailed;
			Button.interactable = true;
		}
	}

	public void OnPressed()
	{
		// Blocks repeated presses while a login or logout is pending.
		Button.interactable = false;
		if (isConnected)
		{
			FacebookUtil.Logout();
		}
		else
		{
			FacebookUtil.Login();
		}

	}

	void OnFacebookLogin(string facebookId)
	{
		Button.interactable = true;
		ToggleState();
	}

	/// <summary>
	/// ToggleState is not called on failure, so the label and prize icon keep their previous
	/// values.
	/// </summary>
	void OnFacebookLoginFailed(string message)
	{
		isConnected = false;
		Button.interactable = true;
	}

	void OnFacebookLogout()
	{
		Button.interactable = true;
		ToggleState();
	}

	void ToggleState()
	{
		if(MobileServices.IsInternetConnection)
		{
			Button.image.sprite = EnabledSprite;
			if (FacebookUtil.Connected)
			{
				isConnected = true;
				StateText.text = "Disconnect";
				PrizeIcon.SetActive(false);
			}
			else
			{
				// The "+5000" label and prize icon appear only for a player who has never
				// disconnected before.
				if (FacebookUtil.DisconnectedBefore)
				{
					StateText.text = "Connect";
					PrizeIcon.SetActive(false);
				}
				else
				{
					StateText.text = "+5000";
					PrizeIcon.SetActive(true);
				}
				isConnected = false;
			}
		}
		else
		{
			// Offline, only the sprite changes; the label, prize icon and interactability are left
			// as they were.
			Button.image.sprite = DisabledSprite;
			isConnected = false;
		}
	}
}
