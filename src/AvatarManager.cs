/*
 * Picks the sprite shown for a player's avatar and league badge. Avatar sprites are matched by
 * name against an avatar code, and the Facebook profile picture is used when the player is
 * connected and their code is FACEBOOK. The Facebook picture is taken in Start if it is already
 * ready, or later through FacebookUtil.OnPictureReady. Taking it through that event also raises
 * OnAvatarChange, so listeners can redraw.
 */
using RaceCentral.Azure;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Bellaria.Facebook;

public class AvatarManager : MonoBehaviour
{
    /// <summary>
    /// Signature of OnAvatarChange listeners; they receive the sprite assigned to CurrentAvatar.
    /// </summary>
    public delegate void AvatarChangeAction(Sprite newAvatar);

    public static event AvatarChangeAction OnAvatarChange;

    /// <summary>
    /// Found with FindObjectOfType on first access and cached. If no AvatarManager is in the scene
    /// it stays null, and the search repeats on every access until one exists.
    /// </summary>
    private static AvatarManager _instance;
    public static AvatarManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AvatarManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Sprite names are compared with avatar codes. Index 0 is the fallback for any unmatched code,
    /// so the array must not be empty.
    /// </summary>
    public Sprite[] Avatars;

    /// <summary>
    /// GetLeagueIcon returns indices 0 to 19, so this array needs at least 20 icons.
    /// </summary>
    public Sprite[] LeagueIcons;

    public Sprite FacebookAvatar { get; private set; }

    /// <summary>
    /// A connected Facebook avatar takes priority, then the player's avatar code, then the avatar
    /// picked last.
    /// </summary>
    public Sprite CurrentAvatar
    {
        get
        {
            // load facebook avatar if logged in, connected
            if (FacebookAvatar != null && UseFacebookAvatar)
                return FacebookAvatar;

            Sprite avatar = null;
            // With no signed-in player the code lookup is skipped, and the code stored in
            // PlayerPrefs decides.
            if (RaceCentralClient.CurrentPlayer != null)
                avatar = (from x in Avatars where x.name == RaceCentralClient.CurrentPlayer.AvatarCode select x).FirstOrDefault();

            if (avatar == null)
                avatar = GetAvatar(PlayerPrefs.GetString(Constants.AVATAR));
            return avatar;
        }
        // The setter stores nothing and leaves the getter's result unchanged. It only passes the
        // assigned sprite to any OnAvatarChange listeners.
        set { // call the event
            if (OnAvatarChange != null)
                OnAvatarChange(value);
        }
    }

    void Start()
    {
        // Covers a picture that finished loading before this component started. Later arrivals
        // come through OnPictureReady, which is subscribed in OnEnable.
        if (FacebookUtil.PlayerProfilePictureReady)
            FacebookAvatar = FacebookUtil.Player.SpritePicture;
    }

    /// <summary>
    /// A code other than FACEBOOK maps to the sprite of the same name, or to Avatars[0]; for
    /// example, GetAvatar("unknown") gives Avatars[0]. For FACEBOOK with an id, a matching
    /// FacebookUtil.Randoms entry is reused, or a new global user is added with the given size and
    /// handler. The method then returns whatever SpritePicture that user holds at call time.
    /// FACEBOOK without an id also gives Avatars[0].
    /// </summary>
    public Sprite GetAvatar(string avatarCode, string facebookId = null, int pictureSize = 80, GlobalUser.PictureFetchEventHandler handler = null)
    {
        if (avatarCode != "FACEBOOK")
        {
            var avatar = (from y in Avatars where y.name == avatarCode select y).FirstOrDefault();
            if (avatar == null)
                avatar = Avatars[0];
            return avatar;
        }

        if (!String.IsNullOrEmpty(facebookId))
        {
            var user = (from y in FacebookUtil.Randoms where y.FBId == facebookId select y).FirstOrDefault();
            if (user == null)
                user = FacebookUtil.instance.AddGlobalUser(facebookId, pictureSize, handler);
            return user.SpritePicture;
        }

        return Avatars[0];
    }


    IEnumerator FetchGlobalPicture(Sprite sprite, string url, int size)
    {

        WWW fetchPicture = new WWW(url);
        while (!fetchPicture.isDone)
        {
            yield return null;
        }

        if (String.IsNullOrEmpty(fetchPicture.error))
        {
            // A size of 0 falls back to 80 pixels, matching GetAvatar's default picture size.
            if (size == 0)
                size = 80;
            Texture2D texture = new Texture2D(size, size);
            fetchPicture.LoadImageIntoTexture(texture);
            sprite = Sprite.Create(texture, new Rect(0, 0, size, size), Vector2.zero);
        }
        else
            Debug.LogError("Failed to fetch picture for " + url + ". Error: " + fetchPicture.error);

        fetchPicture.Dispose();
    }

    void OnEnable()
    {
        FacebookUtil.OnPictureReady += FacebookAvatarReady;
    }

    void OnDisable()
    {
        FacebookUtil.OnPictureReady -= FacebookAvatarReady;
    }

    void FacebookAvatarReady(Sprite sprite)
    {
        FacebookAvatar = sprite;
        // Assigning CurrentAvatar is what raises OnAvatarChange with the new picture.
        CurrentAvatar = sprite;
    }


    public static bool UseFacebookAvatar
    {
        get
        {
            // Because && short-circuits, CurrentPlayer is read only when Connected is true.
            if (Bellaria.Facebook.FacebookUtil.Connected && RaceCentralClient.CurrentPlayer.AvatarCode == "FACEBOOK")
                return true;
            return false;
        }
    }

    /// <summary>
    /// Maps points to bands: 0–199 gives 0, 200–299 gives 1, and so on up to 4000 and above, which
    /// gives 19. For example, 720 falls in 700–849 and gives id 5. Negative points match no band
    /// and keep the default id 0.
    /// </summary>
    public Sprite GetLeagueIcon(int leaguePoints)
    {
        int id = 0;
        if (leaguePoints >= 0 && leaguePoints < 200)
            id = 0;
        else if (leaguePoints >= 200 && leaguePoints < 300)
            id = 1;
        else if (leaguePoints >= 300 && leaguePoints < 400)
            id = 2;
        else if (leaguePoints >= 400 && leaguePoints < 500)
            id = 3;
        else if (leaguePoints >= 500 && leaguePoints < 700)
            id = 4;
        else if (leaguePoints >= 700 && leaguePoints < 850)
            id = 5;
        else if (leaguePoints >= 850 && leaguePoints < 1050)
            id = 6;
        else if (leaguePoints >= 1050 && leaguePoints < 1250)
            id = 7;
        else if (leaguePoints >= 1250 && leaguePoints < 1400)
            id = 8;
        else if (leaguePoints >= 1400 && leaguePoints < 1550)
            id = 9;
        else if (leaguePoints >= 1550 && leaguePoints < 1800)
            id = 10;
        else if (leaguePoints >= 1800 && leaguePoints < 2000)
            id = 11;
        else if (leaguePoints >= 2000 && leaguePoints < 2200)
            id = 12;
        else if (leaguePoints >= 2200 && leaguePoints < 2500)
            id = 13;
        else if (leaguePoints >= 2500 && leaguePoints < 2700)
            id = 14;
        else if (leaguePoints >= 2700 && leaguePoints < 2900)
            id = 15;
        else if (leaguePoints >= 2900 && leaguePoints < 3300)
            id = 16;
        else if (leaguePoints >= 3300 && leaguePoints < 3700)
            id = 17;
        else if (leaguePoints >= 3700 && leaguePoints < 4000)
            id = 18;
        else if (leaguePoints >= 4000)
            id = 19;

        return LeagueIcons[id];
    }
}
