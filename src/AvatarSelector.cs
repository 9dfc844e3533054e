using RaceCentral.Azure;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The avatar picker in the settings: previous/next step through AvatarManager.Avatars and make
/// the shown one the player's avatar; SettingsUI sends it to the server on closing.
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
        for (int i = 0; i < AvatarManager.instance.Avatars.Length; i++)
        {
            if (RaceCentralClient.CurrentPlayer != null && AvatarManager.instance.Avatars[i].name == RaceCentralClient.CurrentPlayer.AvatarCode)
                index = i;
        }
        AvatarImage.sprite = CurrentAvatar;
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
        RaceCentralClient.CurrentPlayer.AvatarCode = CurrentAvatar.name;
        AvatarManager.instance.CurrentAvatar = CurrentAvatar;
    }
}
