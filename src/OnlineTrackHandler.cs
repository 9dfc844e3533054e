/*
 * Holds the online track list as static parallel arrays, where index i in every array describes
 * the same track slot, up to Enums.ONLINETRACKSNUM slots. Lookups find a track by scanning all
 * slots and comparing ID strings, then read or write the rating or tier at that slot, or copy the
 * slot's ID into GameManager.trackNum. The instance property finds the scene component lazily, and
 * two flags record whether tracks were found and whether a search was tried.
 */
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using System;
using UnityEngine;
using Bellaria.Azure;
using RaceCentral;

public class OnlineTrackHandler : MonoBehaviour {
    private static OnlineTrackHandler _instance;
    private bool OnlineTrackFound;
    public static int NumOfTracks = 0;
    /// <summary>
    /// Slots stay null until filled, and the ID lookups skip null entries.
    /// </summary>
    public static string[] OnlineTracksBlocks = new string[Enums.ONLINETRACKSNUM];
    public static string[] OnlineTracksRotations = new string[Enums.ONLINETRACKSNUM];
    public static string[] OnlineTracksTypes = new string[Enums.ONLINETRACKSNUM];
    public static string[] OnlineTracksIDs = new string[Enums.ONLINETRACKSNUM];
    public static float[] OnlineTracksTargetTimes = new float[Enums.ONLINETRACKSNUM];
    public static float[] OnlineTracksRatings = new float[Enums.ONLINETRACKSNUM];
    /// <summary>
    /// Nullable, so a slot has no tier until UpdateTrackTier sets one.
    /// </summary>
    public static RewardTier?[] OnlineTracksTiers = new RewardTier?[Enums.ONLINETRACKSNUM];
    public static OnlineTrackHandler instance
    {
        get
        {
            // Found once and then cached; it stays null while no such component exists in the
            // scene, so later reads search again.
            if (_instance == null)
            {
                //FindObjectOfType finds the first object of class OnlineTrackHandler
                _instance = FindObjectOfType<OnlineTrackHandler>();
            }
            return _instance;
        }
    }

    private bool tryOnlinetrackFound;

    public bool isFoundOnlineTracks()
    {
        return OnlineTrackFound;
    }
    public void setFoundOnlineTracks(bool paramValue)
    {
        OnlineTrackFound = paramValue;
    }
    public bool isTryFoundOnlineTracks()
    {
        return tryOnlinetrackFound;
    }
    public void setTryFoundOnlineTracks(bool paramValue)
    {
        tryOnlinetrackFound = paramValue;
    }

    public float GetTrackRate(string paramTrackID)
    {
        float rateVal = 0;

        // Scans every slot without stopping, so with duplicate IDs the last match wins; an unknown
        // ID yields a rating of 0.
        for (int i = 0; i < Enums.ONLINETRACKSNUM; i++)
        {
            if (OnlineTracksIDs[i] != null)
            {
                if (OnlineTracksIDs[i].Equals(paramTrackID))
                {
                    rateVal = OnlineTracksRatings[i];
                }
            }
        }
        return rateVal;
    }
    public void setNewRating(string paramMapId, float paramNewRating)
    {
        for (int i = 0; i < Enums.ONLINETRACKSNUM; i++)
        {
            if (OnlineTracksIDs[i] != null)
            {
                if (OnlineTracksIDs[i].Equals(paramMapId))
                {
                    OnlineTracksRatings[i] = paramNewRating;
                }
            }
        }
    }

    public int GetTrackIndexWithID(string paramID) {
        // Defaults to 0, so a missing ID cannot be told apart from slot 0: an ID in slot 3 returns
        // 3, and an unknown ID returns 0.
        int trackIndex = 0;
        for (int i = 0; i < Enums.ONLINETRACKSNUM; i++)
        {
            if (!string.IsNullOrEmpty(OnlineTracksIDs[i])) {
                if (OnlineTracksIDs[i].Equals(paramID)) {
                    trackIndex = i;
                }
            }
        }
        return trackIndex;

    }

    public void SelectTrackWithIndex(int paramIndex) {
        // paramIndex must lie in 0 to ONLINETRACKSNUM-1, or the array access throws.
        GameManager.trackNum = OnlineTracksIDs[paramIndex];
    }

    public void UpdateTrackTier(string paramID, RewardTier paramTier)
    {
        for (int i = 0; i < Enums.ONLINETRACKSNUM; i++)
        {
            if (!string.IsNullOrEmpty(OnlineTracksIDs[i]))
            {
                if (OnlineTracksIDs[i].Equals(paramID))
                {
                    OnlineTracksTiers[i] = paramTier;
                }
            }
        }

    }

}
