using UnityEngine;
using System.Collections.Generic;
using RaceCentral.Azure.Models;

/// <summary>
/// On the GameManager object: the cups fetched from the server with their daily and custom tracks,
/// the cup being raced (SelectedCup, CupCategory, current race) and the drivers' points of an
/// offline cup.
/// </summary>
public class CupManager : MonoBehaviour {

	private static CupManager _instance;

	public static CupManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CupManager>();
			}
			return _instance;
		}
	}

	public static CupPreview SelectedCup;
	public static CupCategory CupCategory;

	/// <summary>
	/// One cup track: its three comma-separated track strings, map id and whether it was driven.
	/// </summary>
	private class CupTrack {
		public string Blocks;
		public string Rotations;
		public string Types;
		public string MapId;
		public bool Completed;
	}

	private List<CupPreview> cups = new List<CupPreview>();
	private List<CupTrack> dailyTracks = new List<CupTrack>();
	private List<CupTrack> customTracks = new List<CupTrack>();
	private Dictionary<string, int> driverPoints = new Dictionary<string, int>();

	private bool cupsFound;
	private bool gettingOnlineCups;
	private bool driversReady;
	private int currentRace;

	public void StartGetOnlineCups(bool paramValue) {
		gettingOnlineCups = paramValue;
	}

	public void SetCupsFound(bool paramValue) {
		cupsFound = paramValue;
	}

	public void ClearCups() {
		cups.Clear();
		dailyTracks.Clear();
		customTracks.Clear();
	}

	/// <summary>
	/// The first cup is selected when none is; a fetched cup of the selected cup's category
	/// replaces it (its fetched copy, or the cup that follows it once it has ended).
	/// </summary>
	public void AddCup(CupPreview paramCup) {
		cups.Add(paramCup);
		if (SelectedCup == null || SelectedCup.Category == paramCup.Category) {
			SelectedCup = paramCup;
			CupCategory = paramCup.Category;
		}
	}

	public void AddOnlineDailyyCupTrack(string paramBlocks, string paramRotations, string paramTypes, string paramMapId, bool paramCompleted) {
		dailyTracks.Add(NewTrack(paramBlocks, paramRotations, paramTypes, paramMapId, paramCompleted));
	}

	public void AddOnlineCustomCupTrack(string paramBlocks, string paramRotations, string paramTypes, string paramMapId, bool paramCompleted) {
		customTracks.Add(NewTrack(paramBlocks, paramRotations, paramTypes, paramMapId, paramCompleted));
	}

	CupTrack NewTrack(string paramBlocks, string paramRotations, string paramTypes, string paramMapId, bool paramCompleted) {
		CupTrack track = new CupTrack();
		track.Blocks = paramBlocks;
		track.Rotations = paramRotations;
		track.Types = paramTypes;
		track.MapId = paramMapId;
		track.Completed = paramCompleted;
		return track;
	}

	/// <summary>
	/// Joining a cup selects it for racing; leaving clears the selection of that cup.
	/// </summary>
	public void ParticipateCup(string paramCupId, bool paramParticipate, string paramCupPoolId) {
		for (int i = 0; i < cups.Count; i++) {
			if (cups[i].CupId == paramCupId) {
				cups[i].Participated = paramParticipate;
				cups[i].CupPoolId = paramCupPoolId;
				if (paramParticipate) {
					SelectedCup = cups[i];
					CupCategory = cups[i].Category;
				} else if (SelectedCup == cups[i]) {
					SelectedCup = null;
				}
			}
		}
	}

	public int GetCurrentRace() {
		return currentRace;
	}

	public void setCurrentRace(int paramRace) {
		currentRace = paramRace;
	}

	public int GetDailyCount() {
		return dailyTracks.Count;
	}

	public string GetDailyID(int i) {
		return dailyTracks[i].MapId;
	}

	public string GetDailyTrackBlocks(int i) {
		return dailyTracks[i].Blocks;
	}

	public string GetDailyTrackRotations(int i) {
		return dailyTracks[i].Rotations;
	}

	public string GetDailyTrackTypes(int i) {
		return dailyTracks[i].Types;
	}

	public bool IsDailyTrackCompleted(int i) {
		return dailyTracks[i].Completed;
	}

	public int GetCustomCount() {
		return customTracks.Count;
	}

	public string GetCustomID(int i) {
		return customTracks[i].MapId;
	}

	public string GetCustomTrackBlocks(int i) {
		return customTracks[i].Blocks;
	}

	public string GetCustomTrackRotations(int i) {
		return customTracks[i].Rotations;
	}

	public string GetCustomTrackTypes(int i) {
		return customTracks[i].Types;
	}

	public void SetDailyTrackCompleted(string paramMapId) {
		SetCompleted(dailyTracks, paramMapId);
	}

	public void SetCustomTrackCompleted(string paramMapId) {
		SetCompleted(customTracks, paramMapId);
	}

	void SetCompleted(List<CupTrack> paramTracks, string paramMapId) {
		for (int i = 0; i < paramTracks.Count; i++) {
			if (paramTracks[i].MapId == paramMapId) {
				paramTracks[i].Completed = true;
			}
		}
	}

	/// <summary>
	/// Every track of the selected cup's category has been driven.
	/// </summary>
	public bool IsCupCompleted() {
		List<CupTrack> tracks = CupCategory == CupCategory.Daily ? dailyTracks : customTracks;
		for (int i = 0; i < tracks.Count; i++) {
			if (!tracks[i].Completed) {
				return false;
			}
		}
		return tracks.Count > 0;
	}

	/// <summary>
	/// Leaving a finished cup starts the next one from its first race with no drivers.
	/// </summary>
	public void FinishCup() {
		currentRace = 0;
		driverPoints.Clear();
		driversReady = false;
	}

	public bool IsDriversReady() {
		return driversReady;
	}

	public void SetDriversReady(bool paramValue) {
		driversReady = paramValue;
	}

	public void setDriver(string paramName) {
		driverPoints[paramName] = 0;
	}

	public void setDriverPoints(int paramPoints, string paramName) {
		int points;
		driverPoints.TryGetValue(paramName, out points);
		driverPoints[paramName] = points + paramPoints;
	}
}
