/*
 * Sends cup requests (list, join, leave, scores, standings) through the RaceCentralClient APIs and
 * applies each asynchronous result to CupManager and UIManager in a matching callback. Each
 * request method first changes the UI, by locking a button or showing a loading icon, and the
 * callback restores the UI when the reply arrives. GetCupCallBack and GetCupStartCallBack both
 * rebuild the cup list from scratch: they clear it, then add each non-expired cup with its daily
 * or custom tracks. They differ in when they accept a reply and in which loading state they
 * report.
 */
using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using static RaceCentral.Enums;
using RaceCentral.System;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CupBackendHandler : MonoBehaviour
{
    private static CupBackendHandler _instance;
    private int AllScoreCheckNum;

    /// <summary>
    /// Looks up the scene's CupBackendHandler on first access and caches it. While none exists, it
    /// searches again on every access and returns null.
    /// </summary>
    public static CupBackendHandler instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<CupBackendHandler>();

            return _instance;
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Does nothing when not logged in, so no icon appears and no callback runs. GetCupCallBack
    /// resets the StartGetOnlineCups(true) flag only if the reply arrives while the race menu is
    /// open.
    /// </summary>
    public void GetOnlineCupTracks()
    {
        if (GameManager.LogIn)
        {
            UIManager.instance.ShowTrackLoadingIcon();
            CupManager.instance.StartGetOnlineCups(true);

            RaceCentralClient.CupApi.GetAll(GetCupCallBack);
        }
    }

    public void JoinCup(string paramCupId)
    {
        // The join button stays disabled until a refused join or the leave callback re-enables it;
        // the join success path does not re-enable it.
        UIManager.instance.setJoinButtonInteractable(false);
        RaceCentralClient.CupApi.Join(paramCupId, GetJoinCupCallBack);
    }

    /// <summary>
    /// Uses the same button lock as JoinCup; both the success and failure paths of the leave
    /// callback re-enable the button.
    /// </summary>
    public void LeaveCup(string paramCupId)
    {
        UIManager.instance.setJoinButtonInteractable(false);
        RaceCentralClient.CupApi.Leave(paramCupId, GetLeaveCupCallBack);
    }

    /// <summary>
    /// The loading icon is shown before the login check, so offline it is followed straight away by
    /// the failure icon; online, GetCupscoreCallback hides it.
    /// </summary>
    public void GetCupScores()
    {
        UIManager.instance.ShowScoreLoadingIcon();
        if (GameManager.LogIn)
        {
            // Reads CupManager.SelectedCup with no null check, so a cup must be selected before
            // this runs. It passes the current track number, 10 and SortBy.Total.
            RaceCentralClient.HighscoreApi.Get(GameManager.trackNum, 10, SortBy.Total, GetCupscoreCallback, CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId);
        }
        else
        {
            Debug.Log("Fail Get Scores. No Connection.");
            UIManager.instance.FailLoadScoresIcon();
        }
    }

    /// <summary>
    /// Checks RaceCentralClient.IsLoggedIn rather than GameManager.LogIn and shows no loading icon;
    /// when logged out, nothing happens.
    /// </summary>
    public void GetCupStandings()
    {
        if (RaceCentralClient.IsLoggedIn)
        {
            RaceCentralClient.CupApi.GetScoreboards(CupManager.SelectedCup.CupPoolId, GetCupStandingCallback);
        }
    }

    /// <summary>
    /// Has no login check and shows no icon; the result goes to GetCupStartCallBack.
    /// </summary>
    public void GetCupTracksStart()
    {
        RaceCentralClient.CupApi.GetAll(GetCupStartCallBack);
    }


    #region CALLBACKS

    /// <summary>
    /// Replies are ignored unless the race menu is still the current window. A reply that arrives
    /// after the player navigates away changes no cups and no UI, and the StartGetOnlineCups flag
    /// stays set.
    /// </summary>
    public void GetCupCallBack(Result<List<CupPreview>> response)
    {
        if (GameManager.CurrentWindow == Window.RaceMenu)
        {

            if (response.Success)
            {
                // Clearing first means the list holds only this reply's cups, not duplicates from
                // earlier fetches.
                CupManager.instance.ClearCups();

                for (var i = 0; i < response.Data.Count; i++)
                {
                    Debug.Log("IsExpired " + response.Data[i].Name + ": " + response.Data[i].Expired);

                    // Example: given two cups where the first is expired, only the second is
                    // added, and each of its map previews passes its block, rotation and type
                    // strings, map id and completion flag.
                    if (!response.Data[i].Expired)
                    {
                        Debug.Log("Getting Cup: " + response.Data[i].Name);

                        CupManager.instance.AddCup(response.Data[i]);

                        var cupmapList = response.Data[i].CupMapPreviews;

                        // A cup whose category is neither Daily nor Custom is still added, but
                        // none of its tracks are.
                        if (response.Data[i].Category == CupCategory.Daily)
                        {
                            for (var j = 0; j < response.Data[i].CupMapPreviews.Count; j++)
                            {
                                print("track: " + j + " completed: " + cupmapList[j].Completed);

                                CupManager.instance.AddOnlineDailyyCupTrack(cupmapList[j].MapData.BlockCharacters,
                                    cupmapList[j].MapData.RotationCharacters, cupmapList[j].MapData.TypeCharacters,
                                    cupmapList[j].MapData.MapId, cupmapList[j].Completed);
                            }
                        }

                        else if (response.Data[i].Category == CupCategory.Custom)
                        {
                            cupmapList = response.Data[i].CupMapPreviews;

                            for (var j = 0; j < response.Data[i].CupMapPreviews.Count; j++)
                            {
                                print("track: " + j + " completed: " + cupmapList[j].Completed);

                                CupManager.instance.AddOnlineCustomCupTrack(cupmapList[j].MapData.BlockCharacters,
                                    cupmapList[j].MapData.RotationCharacters, cupmapList[j].MapData.TypeCharacters,
                                    cupmapList[j].MapData.MapId, cupmapList[j].Completed);
                            }
                        }
                    }
                }
            }

            // The failure icon and panel toggles are always applied; the error only after a failure.
            if (!response.Success) ErrorManager.ShowUserError(response.Error.Message);
            CupManager.instance.StartGetOnlineCups(false);
            UIManager.instance.FailLoadTracksIcon();
            UIManager.instance.HideTrackLoadingIcon();
            UIManager.instance.ToggleCupRacePanels();
            UIManager.instance.ToggleSidePanel();
        }
    }

    /// <summary>
    /// Used for the startup load. Unlike GetCupCallBack, it does not check the current window, and
    /// it reports readiness to the start loader.
    /// </summary>
    public void GetCupStartCallBack(Result<List<CupPreview>> response)
    {
        if (response.Success)
        {
            // The track loading icon is hidden only on this success path.
            UIManager.instance.HideTrackLoadingIcon();

            CupManager.instance.ClearCups();

            for (var i = 0; i < response.Data.Count; i++)
            {
                if (!response.Data[i].Expired)
                {
                    CupManager.instance.AddCup(response.Data[i]);

                    var cupmapList = response.Data[i].CupMapPreviews;

                    if (response.Data[i].Category == CupCategory.Daily)
                    {
                        for (var j = 0; j < response.Data[i].CupMapPreviews.Count; j++)
                        {
                            CupManager.instance.AddOnlineDailyyCupTrack(cupmapList[j].MapData.BlockCharacters,
                                cupmapList[j].MapData.RotationCharacters, cupmapList[j].MapData.TypeCharacters,
                                cupmapList[j].MapData.MapId, cupmapList[j].Completed);
                        }
                    }

                    else if (response.Data[i].Category == CupCategory.Custom)
                    {
                        cupmapList = response.Data[i].CupMapPreviews;

                        for (var j = 0; j < response.Data[i].CupMapPreviews.Count; j++)
                        {
                            CupManager.instance.AddOnlineCustomCupTrack(cupmapList[j].MapData.BlockCharacters,
                                cupmapList[j].MapData.RotationCharacters, cupmapList[j].MapData.TypeCharacters,
                                cupmapList[j].MapData.MapId, cupmapList[j].Completed);
                        }
                    }
                }
            }

            // Readiness is reported only when the active scene has build index 1. In any other
            // scene the cups load without signalling the loader.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                CupManager.instance.SetCupsFound(true);
                UIManager.instance.CheckStartLoadingReady();
            }
        }

        else
        {
            ErrorManager.ShowUserError("Fail to Load online Cups. response null!");
            Debug.LogError("Fail to Load online Cups. response null!");

            // On failure the cups are still marked as found, so CheckStartLoadingReady treats the
            // cup step as finished.
            CupManager.instance.SetCupsFound(true);
            CupManager.instance.StartGetOnlineCups(false);
            UIManager.instance.CheckStartLoadingReady();
        }
    }

    /// <summary>
    /// A successful join is written out at once through SavePlayerData, so it persists without a
    /// separate save.
    /// </summary>
    public void GetJoinCupCallBack(Result<CupData> response)
    {
        if (response.Success)
        {
            CupManager.instance.ParticipateCup(response.Data.CupId, true, response.Data.CupPoolId);
            DataUtils.SavePlayerData();
            UIManager.instance.ToggleCupRacePanels();
            UIManager.instance.ToggleSidePanel();
        }

        else
        {
            UIManager.instance.setJoinButtonInteractable(true);
            ErrorManager.ShowUserError("Couldn't join cup: " + response.Error.Message);
        }
    }

    /// <summary>
    /// A successful leave records non-participation, refreshes the play button, unlocks the join
    /// button and returns to the main menu.
    /// </summary>
    public void GetLeaveCupCallBack(Result<CupData> response)
    {
        if (response.Success)
        {
            CupManager.instance.ParticipateCup(response.Data.CupId, false, response.Data.CupPoolId);
            UIManager.instance.CheckPlayButton();
            UIManager.instance.setJoinButtonInteractable(true);
            UIManager.instance.ToggleMainMenu();
        }

        else
        {
            UIManager.instance.setJoinButtonInteractable(true);
            ErrorManager.ShowUserError(response.Error.Message);

        }
    }

    /// <summary>
    /// The icon is hidden before the success check, so it never stays up after a reply. A
    /// successful reply reaches the leaderboard only while the race menu is open in cup mode;
    /// otherwise it is dropped.
    /// </summary>
    public void GetCupscoreCallback(Result<ScoreResult> response)
    {
        UIManager.instance.HideScoreLoadingIcon();
        if (response.Success)
        {
            if (GameManager.CurrentWindow == Window.RaceMenu && GameManager.isCup)
            {
                print(response.Data.MapHighscores.Count);

                if (response.Success)
                {
                    // Scores are passed with 0 as the second argument, while standings use 1.
                    UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().GetScores(response.Data.MapHighscores, 0);
                }
            }
        }

        else
        {
            ErrorManager.ShowUserError(response.Error.Message);
            UIManager.instance.FailLoadScoresIcon();
        }
    }

    /// <summary>
    /// No loading icon is involved here; a failure only shows the error message.
    /// </summary>
    public void GetCupStandingCallback(Result<List<ScoreboardItem>> result)
    {
        if (result.Success)
        {
            UIManager.instance.LeaderboardPanel.GetComponent<LeaderboardDialog>().GetCupStandings(result.Data, 1);
        }

        else
        {
            ErrorManager.ShowUserError(result.Error.Message);
        }
    }

    #endregion
}
