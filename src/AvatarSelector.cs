using RaceCentral.Azure;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The avatar picker in the settings: previous/next step through AvatarManager.Avatars. The
/// avatar chosen here or by FacebookPictureToggle becomes the player's avatar code, which
/// SettingsUI sends to the server on closing; the picked one is also kept in PlayerPrefs, so it
/// comes back when the Facebook picture is left.
/// </summary>
public class AvatarSelector : MonoBehaviour
{
    public Image AvatarImage;
    public Button PreviousButton;
    public Button NextButton;

    int index;

    public Sprite CurrentAvatar
    {
        get
        {
            return AvatarManager.instance.Avatars[index];
        }
    }

    void OnEnable()
    {
        index = 0;
        string picked = PlayerPrefs.GetString(Constants.AVATAR, RaceCentralClient.CurrentPlayer.AvatarCode);
        for (int i = 0; i < AvatarManager.instance.Avatars.Length; i++)
        {
            if (AvatarManager.instance.Avatars[i].name == picked)
                index = i;
        }
        AvatarImage.sprite = CurrentAvatar;
        SetEnabled(!AvatarManager.UseFacebookAvatar);
        AvatarManager.OnAvatarChange += AvatarChanged;
    }

    void OnDisable()
    {
        AvatarManager.OnAvatarChange -= AvatarChanged;
    }

    public void SetEnabled(bool value)
    {
        PreviousButton.interactable = value;
        NextButton.interactable = value;
    }

    public void NextAvatar()
    {
        index = (index + 1) % AvatarManager.instance.Avatars.Length;
        PickAvatar();
    }

    public void PreviousAvatar()
    {
        index = (index + AvatarManager.instance.Avatars.Length - 1) % AvatarManager.instance.Avatars.Length;
        PickAvatar();
    }

    void PickAvatar()
    {
        AvatarImage.sprite = CurrentAvatar;
        PlayerPrefs.SetString(Constants.AVATAR, CurrentAvatar.name);
        AvatarManager.instance.CurrentAvatar = CurrentAvatar;
    }

    /// <summary>
    /// The Facebook picture is null until it has arrived.
    /// </summary>
    void AvatarChanged(Sprite avatar)
    {
        if (avatar != null)
            RaceCentralClient.CurrentPlayer.AvatarCode = avatar.name;
    }
}
