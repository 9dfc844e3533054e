/*
 * Sends race scores to the RaceCentral backend and routes each asynchronous reply into shared
 * static game state and the UI managers. The public request methods check the login, cup, online
 * and Facebook flags to choose an API call, and hand it one of this class's callbacks to receive
 * the result. Those callbacks write into GameManager, OnlineTrackHandler, CupManager, GhostManager
 * and the dialog managers. The score and ghost callbacks store their data only while the scene
 * named "GameScene" is active. Two static flags record the outcome of the latest score submission
 * or fetch for other code to read.
 */
using System.Collections.Generic;
using static RaceCentral.Enums;
using RaceCentral;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using Bellaria;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.GhostSystem;
using UnityEngine.SceneManagement;
using UnityEngine;
using UI = UnityEngine.UI;
using CustomAnalytics = Bellaria.AnalyticsSystem.CustomAnalyticEvents;

public class GameManagerBackendHandler : MonoBehaviour {
	/// <summary>
	/// Set to true by a successful score submission while in GameScene. Nothing in this class ever
	/// sets it back to false.
	/// </summary>
	public static bool HighscoreSaved;

	/// <summary>
	/// Set to true after a successful score fetch or submission and false after most failures. The
	/// cup submission failure path leaves it unchanged.
	/// </summary>
	public static bool FindHighScores;
	
	/// <summary>
	/// The instance is looked up lazily. If no GameManagerBackendHandler exists in the scene, each
	/// access repeats the search and returns null.
	/// </summary>
	private static GameManagerBackendHandler _instance = null;

	public static GameManagerBackendHandler instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GameManagerBackendHandler>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Only the car code is sent, always with the "Default" skin. Cup mode takes precedence over
	/// online mode. If the player is not logged in, or neither mode is set, nothing is sent, so no
	/// callback runs and both static flags keep their old values.
	/// </summary>
	public void AddHighScore(string trackId, float bestLapTime, CarData paramCar, float paramTotal, List<float> paramLapTimes,
											string paramCupId, string paramPoolId, SortBy sortBy) {

		VehicleData carData = new VehicleData {
			Code = paramCar.Code,
			Skin = "Default"
		};

		if (GameManager.LogIn) {

			if (GameManager.isCup) {
				RaceCentralClient.HighscoreApi.SendCupScore(trackId, paramLapTimes,	carData, paramCupId, paramPoolId, UpdateCupScoreCallback, 10, sortBy);
			}	else if (GameManager.isOnline){
				RaceCentralClient.HighscoreApi.SendTimeAttackScore(trackId, paramLapTimes,	carData,		UpdateTimeAttackScoreCallback, 10, sortBy);
			}
		}
	}

	/// <summary>
	/// Cup mode ranks scores by Total and scopes them to the selected cup and pool. Other modes
	/// rank by BestLap globally and also fetch a friends list when Facebook is connected. Both
	/// paths also fetch a ghost, which arrives through GhostCallback.
	/// </summary>
	public void GetHighScores() {

		if (GameManager.LogIn) {

			if (GameManager.isCup) {

				// CupManager.SelectedCup must already be set here, because its CupId and CupPoolId
				// are read directly.
				RaceCentralClient.HighscoreApi.Get(GameManager.trackNum, 10, SortBy.Total, GetscoreCallback,
							CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId);


				RaceCentralClient.GhostApi.GetCupPoolMapBest(GameManager.trackNum, CupManager.SelectedCup.CupPoolId,  GhostCallback);

			}	else {

				if (FacebookUtil.Connected) {

					// Friend scores go to their own callback, so they fill the friends list in the
					// dialog without touching GameManager.HighScores.
					RaceCentralClient.HighscoreApi.Get(GameManager.trackNum, 10, SortBy.BestLap, 
																GetFriendsScoreCallback, null, null, 
																	false, 	FacebookUtil.GetFriendIdsCommaSeparated());

				}

				RaceCentralClient.HighscoreApi.Get(GameManager.trackNum, 10, SortBy.BestLap, GetscoreCallback);

				//Get ghost data for the best score
				RaceCentralClient.GhostApi.GetTargetGhostData(GameManager.trackNum, GhostCallback);

			}
		}
	}

	public void GetFriendHighScores() {

		if (GameManager.LogIn) {

			if (FacebookUtil.Connected) {
				RaceCentralClient.HighscoreApi.Get(GameManager.trackNum, 10, SortBy.BestLap, 
											GetFriendsScoreCallback, null, null, 
											false,   FacebookUtil.GetFriendIdsCommaSeparated());
			}
		}
	}

	/// <summary>
	/// Tracks are requested only while none have been found yet, so calling this again after a
	/// successful load does nothing.
	/// </summary>
	public void GetTrackCupAndSingleraceInfos() {


		if (RaceCentralClient.IsLoggedIn) {
			if(!OnlineTrackHandler.instance.isFoundOnlineTracks()){
				RaceCentralClient.MapPreviewApi.GetRandom(ONLINETRACKSNUM, GetSingleRaceTracksCallback);
			}
		} else {
			Debug.LogError("Fail Get Tracks. No Connection.");
		}
	}
	
	/// <summary>
	/// The result reaches RateCallback, which updates the stored track rating only outside cup
	/// mode.
	/// </summary>
	public void RateTrack(bool paramThumbsUp, string paramMapId) {

		RaceCentralClient.RatingApi.Add(paramMapId, paramThumbsUp, RateCallback);
	}

	public void GetNewsPreviews() {

		RaceCentralClient.MailBoxApi.GetAllMessages(NewsCallBack);

	}

	public void UpdateTimeAttackScoreCallback(Result<TimeAttackScoreResult> response) {
		if (response.Success) {
			// Replies that arrive outside GameScene are dropped, leaving every flag and the stored
			// score data as they were.
			if (GameManager.IsActiveScene("GameScene")) {
				//Destroy all gameobjects in summarydialog
				GameManager.instance.ResetHighscoreList();

				//Get online scores
				GetFriendHighScores();

                //Set that we have saved the score for the message dialog
                HighscoreSaved = true;
                // The leaderboard, the player's best lap and the player's position all come from
                // the same response, so they stay consistent with each other.
                GameManager.HighScores = response.Data.MapHighscores;
                GameManager.CurrentPlayerBestLap = response.Data.PlayerScore.BestLap;
                GameManager.CurrentPlayerLeaderboardPosition = response.Data.PlayerPosition;

                InGameUIManager.instance.HighscoreDialog.CurrentRewardTier = response.Data.RewardTier;
                InGameUIManager.instance.setFoundScores(true);
				InGameUIManager.instance.setScoreboardButtonInteractable(true);
				// The reward tier is written to both the highscore dialog and the cached online
				// track entry for the current track.
				OnlineTrackHandler.instance.UpdateTrackTier(GameManager.trackNum, response.Data.RewardTier);
				FindHighScores = true;
				
				// Here the ghost is uploaded whenever there is recorded ghost data, keyed to the
				// player's highscore id. The cup path instead uploads only when the score improved
				// and PlayerPosition is 0.
				if (!string.IsNullOrEmpty(GhostManager.Instance.GetGhostDataAsString())) {
					//Send ghost to best lap with new total
					RaceCentralClient.GhostApi.SendGhost(
						 response.Data.PlayerScore.HighscoreId,
						GhostManager.Instance.GetGhostDataAsString(),
						GhostManager.Version
					);
				}
				//Show highscoreUI
				if (GameManager.CurrentWindow != Window.TrackRatingPanel) {
					// The current window is saved as PreviousWindow before switching, so the panel
					// can return to it. An open TrackRatingPanel is never replaced.
					GameManager.PreviousWindow = GameManager.CurrentWindow;
					GameManager.CurrentWindow = Window.OnlineHighscorePanel;
				}
			}
        }	else {
			FindHighScores = false;

			ErrorManager.ShowUserError(response.Error.Message, "Error");

			// On failure the offline panel is shown instead, unless the rating panel is open.
			if (GameManager.IsActiveScene("GameScene") && GameManager.CurrentWindow != Window.TrackRatingPanel) {
				GameManager.CurrentWindow = Window.OfflineHighscorePanel;
			}
        }
    }

	/// <summary>
	/// Handles the same flow as the time-attack callback but without clearing the list, setting
	/// reward tiers or uploading a ghost. It sorts the scores before showing the panel.
	/// </summary>
	public void UpdateScoreCallback   (Result<ScoreResult> response) {
		if (response.Success) {
			if (GameManager.IsActiveScene("GameScene")) {
                //Set that we have saved the score for the message dialog
				HighscoreSaved = true;
                GameManager.HighScores = response.Data.MapHighscores;

				InGameUIManager.instance.setFoundScores(true);
				InGameUIManager.instance.setScoreboardButtonInteractable(true);

				//Always Sort
				GameManager.instance.SortHighScoreList();

				FindHighScores = true;

				//Show highscoreUI
				if (GameManager.CurrentWindow != Window.TrackRatingPanel) {
					GameManager.PreviousWindow = GameManager.CurrentWindow;
					GameManager.CurrentWindow = Window.OnlineHighscorePanel;
				}
            }
        }	else {
			FindHighScores = false;

			ErrorManager.ShowUserError(response.Error.Message, "Error");

			if (GameManager.IsActiveScene("GameScene") && GameManager.CurrentWindow != Window.TrackRatingPanel) {
				GameManager.CurrentWindow = Window.OfflineHighscorePanel;
			}
		}
    }

	public void UpdateCupScoreCallback(Result<CupScoreResult> response) {
	
		if (response.Success) {

			if (GameManager.IsActiveScene("GameScene")) {

				GameManager.instance.ResetHighscoreList();

                //Set that we have saved the score for the message dialog
				HighscoreSaved = true;

				// The current track is marked completed only for Daily and Custom cups. Other
				// categories are not recorded here.
				if (CupManager.CupCategory == CupCategory.Daily) {					
					CupManager.instance.SetDailyTrackCompleted(GameManager.trackNum);
				}	else if (CupManager.CupCategory == CupCategory.Custom) {
					CupManager.instance.SetCustomTrackCompleted(GameManager.trackNum);
				}
					
				InGameUIManager.instance.setFoundScores(true);
				FindHighScores = true;
				
				InGameUIManager.instance.setScoreboardButtonInteractable(true);

				print("Found " + response.Data.MapHighscores.Count + " scores");
                
				GameManager.HighScores = response.Data.MapHighscores;

				GameManager.CupStandingScores = response.Data.ScoreboardItems;

				// The list is sorted before it is handed to the dialog, so the dialog receives
				// scores in sorted order.
				GameManager.instance.SortHighScoreList();

				InGameUIManager.instance.HighscoreDialog.GetScores(GameManager.HighScores);
				InGameUIManager.instance.HighscoreDialog.GetCupStandings(GameManager.CupStandingScores);

				FindHighScores = true;

				print ("GhostData: " + GhostManager.Instance.GetGhostDataAsString());

				// A ghost is uploaded only when the score improved and PlayerPosition is 0.
				if (response.Data.Improved && response.Data.PlayerPosition == 0) {
					//Send ghost to best lap with new total
					RaceCentralClient.GhostApi.SendGhost(
							 response.Data.PlayerScore.HighscoreId,
							GhostManager.Instance.GetGhostDataAsString(),
							GhostManager.Version
								);
				}

				//Show highscoreUI
				if (GameManager.CurrentWindow != Window.TrackRatingPanel) {
					GameManager.PreviousWindow = GameManager.CurrentWindow;
					GameManager.CurrentWindow = Window.OnlineHighscorePanel;
				}

				// The finished-cup analytics event is sent each time a score is accepted while the
				// cup counts as completed.
				if (CupManager.instance.IsCupCompleted()) {
					CustomAnalytics.SendCustomData("CupEvent", CupManager.CupCategory.ToString(), "finished");
				}

            }
        } else {
			// Unlike the other submission callbacks, this failure path does not set FindHighScores
			// to false.
			ErrorManager.ShowUserError(response.Error.Message, "Error");

			if (GameManager.IsActiveScene("GameScene") && GameManager.CurrentWindow != Window.TrackRatingPanel) {
				GameManager.CurrentWindow = Window.OfflineHighscorePanel;
			}
        }
    }

    /// <summary>
    /// On success the friend scores reach the dialog only in GameScene. On failure the error is
    /// shown in any scene.
    /// </summary>
    public void GetFriendsScoreCallback(Result<ScoreResult> response) {
    
		if (response.Success) {

			Debug.Log("got friend-scores, count:" + response.Data.MapHighscores.Count);
			if (GameManager.IsActiveScene("GameScene"))
				InGameUIManager.instance.HighscoreDialog.GetFriendScores(response.Data.MapHighscores);

        }	else {
			ErrorManager.ShowUserError("fail getting friend-scores: " + response.Error.Message, "Error");
        }
    }

	
	/// <summary>
	/// Feeds both the cup and the non-cup leaderboard fetches. The list is reset before the scene
	/// check, so it is cleared even when the new data is not stored.
	/// </summary>
	public void GetscoreCallback(Result<ScoreResult> response) {

		if (response.Success) {
			
			GameManager.instance.ResetHighscoreList();

			if (response.Data.MapHighscores.Count > 0) {
				print("BestLap GhostCar: " + response.Data.MapHighscores[0].VehicleData.Code);
			}

			print("Found " + response.Data.MapHighscores.Count + " scores");
			
			if (response.Success && GameManager.IsActiveScene("GameScene")) {
				
								//Set hightscores and leaderboard position
				GameManager.HighScores = response.Data.MapHighscores;

				// When PlayerScore is null, the player's position and best lap keep whatever
				// values they already had.
				if (response.Data.PlayerScore != null) {
					GameManager.CurrentPlayerLeaderboardPosition = response.Data.PlayerPosition;
					GameManager.CurrentPlayerBestLap = response.Data.PlayerScore.BestLap;
				}

				GameManager.instance.SortHighScoreList();

				FindHighScores = true;
			}
        }	else {
			FindHighScores = false;

			ErrorManager.ShowUserError(response.Error.Message, "Error");
        }
    }

	/// <summary>
	/// The ghost replay data is loaded first, then the car body and name label. A missing vehicle
	/// falls back to the "Street1" body and a missing player to an empty name. Failures are
	/// reported in any scene, while successes outside GameScene are ignored.
	/// </summary>
	private void GhostCallback(Result<GhostCarData> ghost) {
		if(ghost.Success && GameManager.IsActiveScene("GameScene"))
		{
			GhostManager.Instance.SetGhostDataFromString(ghost.Data.Data);

			if (ghost.Data.MapHighscore.VehicleData != null) {
				GhostManager.Instance.SetCarBody(ghost.Data.MapHighscore.VehicleData.Code);
			} else {
				GhostManager.Instance.SetCarBody("Street1");
			}

			if (ghost.Data.MapHighscore.Player != null) {
				GhostManager.Instance.ghostInfo.SetNameInfo(ghost.Data.MapHighscore.Player.Nickname);
			}	else {
				GhostManager.Instance.ghostInfo.SetNameInfo(string.Empty);
			}
   		}
		else if (!ghost.Success)
		{
			ErrorManager.SendError(ghost.Error.Exception);
			Debug.Log (ghost.Error.Message);
		}
    }

    private void RateCallback(Result<MapRating> response) {
        if (response.Success)
        {
         	if (!GameManager.isCup) {
				OnlineTrackHandler.instance.setNewRating(GameManager.trackNum, response.Data.Score);

			}	else {

			}
        } else {
			ErrorManager.ShowUserError(response.Error.Message, "Error");
        }
    }


    /// <summary>
    /// Each preview is copied into parallel static arrays at the same index i. Every array must
    /// therefore hold at least response.Data.Count entries; for example, 12 previews need indices 0
    /// to 11.
    /// </summary>
    private void GetSingleRaceTracksCallback(Result<List<MapPreview>> response) {
		if (response.Success) {

			OnlineTrackHandler.NumOfTracks = response.Data.Count;

			if (response.Success) {					
				List<MapPreview> mapPreviews = response.Data;

				for (int i=0; i<response.Data.Count; i++) {
						OnlineTrackHandler.OnlineTracksBlocks[i] = mapPreviews[i].MapData.BlockCharacters;
						OnlineTrackHandler.OnlineTracksRotations[i] = mapPreviews[i].MapData.RotationCharacters;
						OnlineTrackHandler.OnlineTracksTypes[i] = mapPreviews[i].MapData.TypeCharacters;
						OnlineTrackHandler.OnlineTracksIDs[i] = mapPreviews[i].MapData.MapId;
						OnlineTrackHandler.OnlineTracksTargetTimes[i] = mapPreviews[i].MapData.TargetTime;

						OnlineTrackHandler.OnlineTracksRatings[i] = mapPreviews[i].MapRating.Score;

						OnlineTrackHandler.OnlineTracksTiers[i] = mapPreviews[i].PlayerTier;

				}
			}

			// An empty but successful reply leaves the found flag unset while still marking the
			// attempt as made.
			if (OnlineTrackHandler.NumOfTracks > 0) {
				OnlineTrackHandler.instance.setFoundOnlineTracks(true);
			}

			// The attempt flag is set on both success and failure so that waiting code can stop
			// waiting. The loading check runs only on success.
			OnlineTrackHandler.instance.setTryFoundOnlineTracks(true);
			UIManager.instance.CheckStartLoadingReady();

        } else {
			ErrorManager.ShowUserError("Fail to load tracks!", "Error");
			OnlineTrackHandler.instance.setTryFoundOnlineTracks(true);
		}

    }

    /// <summary>
    /// NewsFeeds is cleared and rebuilt from this reply in server order. Each CupResult message
    /// triggers its own follow-up request to CupResultCallback.
    /// </summary>
    private void NewsCallBack(Result<List<MailPreview>> response) {

        if (response.Success) {
            GameManager.instance.NewsFeeds.Clear();
            string newsSummary = "NewsData:";


            for (int i = 0; i < response.Data.Count; i++) {
                MailPreview mail = response.Data[i];
                newsSummary += "\n Title: " + mail.Title;
                newsSummary += "\n Type: " + mail.MailPreviewType.ToString();
                newsSummary += "\n Date: " + mail.SendDate.ToString();                

                GameManager.instance.NewsFeeds.Add(mail);

                if (mail.MailPreviewType == MailPreviewType.CupResult) {
                    RaceCentralClient.MailBoxApi.GetCupResult(mail.Id, CupResultCallback);
                }
            }


            // The newsfeed flags and the loading check are updated only when the scene at build
            // index 1 is active.
            if (SceneManager.GetActiveScene().buildIndex == 1) {
                NewsfeedManager.instance.SetFoundNewsFeeds();
                NewsfeedManager.instance.SetTryFoundNewsFeeds();
                UIManager.instance.CheckStartLoadingReady();
            }

        } else {
			ErrorManager.ShowUserError(response.Error.Message, "Error");

			// On failure only the attempt flag is set, so the found flag stays unset and no
			// loading check is triggered.
			NewsfeedManager.instance.tryFoundNewsFeeds = true;
        }
    }

    private void CupResultCallback(Result<CupResultData> response) {

        //Fire dialog if there's new result
        if (response.Success) {
            // A dialog is queued only for unclaimed rewards while the scene at build index 1 is
            // active. Failed requests are ignored without any message.
            if (SceneManager.GetActiveScene().buildIndex == 1 && !response.Data.RewardData.Claimed) {
                UIDialogManager.instance.QueueDialog(UIDialogManager.instance.CupResultDialog);

                UIDialogManager.instance.CupResultDialog.GetComponent<RaceCentral.UI.CupResultUI>().SetCupResultData(response);
            }
        }
    }
}
