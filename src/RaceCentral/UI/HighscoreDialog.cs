/*
 * Drives the end-of-race result screens: it classifies a time attack session, fills highscore, cup
 * standing and friend rows into two lists, and switches between the reward, scoreboard, level-up,
 * offline and track test panels. CheckPlayerResults compares the session against the fetched
 * highscores, sets resultType and calls SetTimeAttackScore. That method updates the player row and
 * reward tiers, then starts the WaitBeforeResults coroutine. CheckProgression then routes to the
 * level-up dialog or to ContinueToScoreBoards. GameManagerBackendHandler.FindHighScores is a
 * shared flag that decides whether rows get built again and whether any result other than
 * NoScoresError is possible.
 */
using System.Collections;
using System.Collections.Generic;
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class HighscoreDialog : Dialog
    {
        public GameObject ResultPanel;
        public GameObject ResultSidePanel;
        public GameObject TimeAttackRewardPanel;
        public GameObject OfflineResultPanel;
        public GameObject TrackTestResultPanel;
        public GameObject LevelUpDialog;
        public GameObject ButtonsPanel;

        public GameObject HighscoreItemPrefab;
        public GameObject CupStandingPrefab;
        public List HighscoreList;
        public List StandingsList;
        public GameObject TimeAttackScorePrefab;
        public GameObject ContinueButton;

        public GameObject MenuButton;
        public GameObject RetryButton;
        public GameObject NextRaceButton;
        /// <summary>
        /// Set by CheckPlayerResults, then read by SetTimeAttackScore, UpdateHighScores and
        /// WaitBeforeResults, so it must be assigned before SetTimeAttackScore runs.
        /// </summary>
        private Enums.TimeAttackResults resultType;

        /// <summary>
        /// Component taken from TimeAttackScorePrefab itself, not from an instantiated copy, so
        /// every write changes that one shown object.
        /// </summary>
        private HighscoreItem playerHighScoreItem;
        private OfflineResultUI offLineResultElements;
        private TimeAttackResultUI taResultElements;

        public RewardTier CurrentRewardTier { get; set; }

        /// <summary>
        /// Tier of the player's stored best lap before this session, paired with the new tier for
        /// the reward display.
        /// </summary>
        private int oldTier;
        private bool hasTier;
        /// <summary>
        /// Tier counter, restarted by each GetCurrentRewardTier call given a time; a zero time
        /// leaves it unchanged.
        /// </summary>
        private int raceTrophyTier;
        private int curTrackRewardTier;
        /// <summary>
        /// True when the current user id appears in the fetched highscores; recomputed on each
        /// CheckPlayerResults and passed to SetRewardTierValues.
        /// </summary>
        private bool playerResultsFound;
        /// <summary>
        /// True when the player already had a stored best lap on this map; false for a first result
        /// or an empty board.
        /// </summary>
        private bool mapRewardReceived;

        private Color secondaryColor = new Color(0.3f, 0.6f, 0.46f);
        private Color primaryColor = new Color(0.46f, 0.7f, 0.56f);
        /// <summary>
        /// Tint for the current user's own row in every list this dialog fills.
        /// </summary>
        private Color playerColor = new Color(0.66f, 0.26f, 0.26f);

        [HideInInspector]
        public bool UpdateScore = false;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps FacebookReady attached only while
        /// the dialog is active.
        /// </summary>
        private void OnEnable()
        {
            FacebookUtil.OnFriendsReady += FacebookReady;
        }

        private void OnDisable()
        {
            FacebookUtil.OnFriendsReady -= FacebookReady;
        }


        /// <summary>
        /// Must run before SetTimeAttackScore, WaitBeforeResults or CheckProgression, because each
        /// of them dereferences taResultElements.
        /// </summary>
        public void Init()
        {
            taResultElements = TimeAttackRewardPanel.GetComponent<TimeAttackResultUI>();
        }

        /// <summary>
        /// Requests friend highscores and hides the Facebook button once friends are available.
        /// </summary>
        private void FacebookReady()
        {
            GameManagerBackendHandler.instance.GetFriendHighScores();
            ResultSidePanel.GetComponent<ResultsSidePanelUI>().FacebookButton.SetActive(false);
        }

        /// <summary>
        /// Builds one HighscoreItem row per entry, in list order, and appends it to HighscoreList
        /// without clearing it first. Callers that rebuild the rows clear the list themselves.
        /// </summary>
        public void GetScores(List<MapHighscore> highscores)
        {
            // Positions come from list order and start at 1, so the third entry is shown as
            // position 3.
            int tempPosition = 1;
            foreach (MapHighscore mapHighscore in highscores)
            {
                GameObject item = Instantiate(HighscoreItemPrefab);
                HighscoreItem highScoreItem = item.GetComponent<HighscoreItem>();
                highScoreItem.Player = mapHighscore.Player;
                highScoreItem.BestLap = mapHighscore.BestLap;
                highScoreItem.Total = mapHighscore.Total;
                highScoreItem.NickName = mapHighscore.Player.Nickname;
                highScoreItem.AvatarCode = mapHighscore.Player.AvatarCode;
                highScoreItem.Position = tempPosition;
                tempPosition++;
                highScoreItem.NameText.text = highScoreItem.NickName;
                highScoreItem.PositionText.text = highScoreItem.Position.ToString();
                // The returned sprite is shown right away; PictureCallback is handed over so that
                // a picture arriving later can replace it.
                highScoreItem.AvatarImage.sprite = AvatarManager.instance.GetAvatar(highScoreItem.AvatarCode, mapHighscore.Player.FacebookId, 80, highScoreItem.PictureCallback);

                // Cup rows show the total race time, while time attack rows show the best lap.
                if (GameManager.isCup)
                {
                    highScoreItem.TimeText.text = GameManager.FloatToTime(highScoreItem.Total, "#0:00:00");
                }
                else
                {
                    highScoreItem.TimeText.text = GameManager.FloatToTime(highScoreItem.BestLap, "#0:00.00");
                }

                if (mapHighscore.Player.UserId == GameManager.UserId)
                {
                    item.GetComponent<Image>().color = playerColor;
                }

                HighscoreList.AddItem(highScoreItem);
            }
        }

        /// <summary>
        /// Builds cup standing rows in list order. Race points come from each player's row in
        /// HighscoreList, so GetScores must have filled that list first.
        /// </summary>
        public void GetCupStandings(List<ScoreboardItem> cupHighscores)
        {
            int tempPosition = 0;
            foreach (ScoreboardItem scoreboardItem in cupHighscores)
            {
                var item = Instantiate(CupStandingPrefab);
                var cupScoreItem = item.GetComponent<CupscoreItem>();
                cupScoreItem.AvatarCode = scoreboardItem.Player.AvatarCode;
                // tempPosition starts at 0, so the position shown is one higher: the first entry
                // is 1.
                cupScoreItem.Position = tempPosition + 1;
                cupScoreItem.Player = scoreboardItem.Player;
                cupScoreItem.NickName = scoreboardItem.Player.Nickname;
                cupScoreItem.Points = scoreboardItem.Score;

            

                int pos = 0;

                // Scans every highscore row for this player's user id and converts that row's
                // position to race points. If no row matches, RacePoints keeps its default of 0
                // and the row shows "+ 0".
                for (var i = 0; i < HighscoreList.Items.Count; i++)
                {
                    if(HighscoreList.Items[i].gameObject != null)
                        if (HighscoreList.Items[i].GetComponent<HighscoreItem>().Player.UserId == cupScoreItem.Player.UserId)
                        {
                            pos = HighscoreList.Items[i].GetComponent<HighscoreItem>().Position;
                            pos = GetRacePoints(pos);
                            cupScoreItem.RacePoints = pos;
                        }
                }

                tempPosition++;

                cupScoreItem.Avatar.sprite = AvatarManager.instance.GetAvatar(cupScoreItem.AvatarCode, cupScoreItem.Player.FacebookId, 80, cupScoreItem.PictureCallback);
                cupScoreItem.NameText.text = cupScoreItem.NickName;
                cupScoreItem.PositionText.text = cupScoreItem.Position.ToString();
                // For example, a player who finished third shows "+ 8".
                cupScoreItem.RacePointsText.text = "+ " + cupScoreItem.RacePoints.ToString();
                cupScoreItem.PointsText.text = cupScoreItem.Points.ToString();

                if (cupScoreItem.Player.UserId == GameManager.UserId)
                {
                    item.GetComponent<Image>().color = playerColor;
                }

                StandingsList.AddItem(cupScoreItem);
            }
        }

        /// <summary>
        /// Replaces the standings list with friend rows that use the highscore row layout, always
        /// showing the best lap time.
        /// </summary>
        public void GetFriendScores(List<MapHighscore> friendScores)
        {
            StandingsList.ClearAndDestroyListItems();
            int tempPosition = 1;
            foreach (MapHighscore mapHighscore in friendScores)
            {
                GameObject item = Instantiate(HighscoreItemPrefab);
                HighscoreItem highScoreItem = item.GetComponent<HighscoreItem>();
                highScoreItem.Player = mapHighscore.Player;
                highScoreItem.BestLap = mapHighscore.BestLap;
                highScoreItem.Total = mapHighscore.Total;
                highScoreItem.NickName = mapHighscore.Player.Nickname;
                highScoreItem.AvatarCode = mapHighscore.Player.AvatarCode;
                highScoreItem.Position = tempPosition;
                tempPosition++;
                highScoreItem.NameText.text = highScoreItem.NickName;
                highScoreItem.PositionText.text = highScoreItem.Position.ToString();
                highScoreItem.AvatarImage.sprite =
                    AvatarManager.instance.GetAvatar(highScoreItem.AvatarCode, mapHighscore.Player.FacebookId, 80, highScoreItem.PictureCallback);
                highScoreItem.TimeText.text = GameManager.FloatToTime(highScoreItem.BestLap, "#0:00.00");
                if (mapHighscore.Player.UserId == GameManager.UserId)
                {
                    item.GetComponent<Image>().color = playerColor;
                }

                StandingsList.AddItem(highScoreItem);
            }
        }

        /// <summary>
        /// Updates the player's score row and the reward panel for the current resultType, then
        /// starts the reward screen coroutine. CheckPlayerResults sets resultType before calling
        /// this.
        /// </summary>
        public void SetTimeAttackScore(List<MapHighscore> highscore, float sessionBestLap, float currentPlayerBestLap, int currentPlayerPosition)
        {
            int? currentRewardTier = 0;

            // Pushes the new score for the GlobalRecord and PersonalRecord results before the row
            // is updated.
            UpdateHighScores();
            playerHighScoreItem = TimeAttackScorePrefab.GetComponent<HighscoreItem>();
            // Positive when the session improved the stored best. In the NoImprovement case it is
            // zero or negative: a stored 60.0 and a session of 61.5 give -1.5.
            var brokenRecordBy = currentPlayerBestLap - sessionBestLap;

            switch (resultType)
            {
                case Enums.TimeAttackResults.GlobalRecord:
                    // The tier helper returns its last value when given a zero time. Because
                    // oldTier is computed first here, a zero stored best leaves oldTier at the
                    // value from the previous call. Swapping the two lines changes that.
                    oldTier = GetCurrentRewardTier(currentPlayerBestLap);
                    currentRewardTier = GetCurrentRewardTier(sessionBestLap);

                    playerHighScoreItem.TimeText.color = Color.magenta;
                    
                    playerHighScoreItem.BestLap = sessionBestLap;
                    playerHighScoreItem.Position = currentPlayerPosition;
                    playerHighScoreItem.PositionText.text = playerHighScoreItem.Position.ToString();
                    playerHighScoreItem.TimeText.text = GameManager.FloatToTime(playerHighScoreItem.BestLap, "#0:00.00");

                    taResultElements.SetRewardTierValues((RewardTier)currentRewardTier, (RewardTier)oldTier, playerResultsFound);
                    taResultElements.SetRecordTimeField(sessionBestLap, Color.magenta);
                    
                    StartCoroutine(WaitBeforeResults(2.3f, false));

                    break;

                case Enums.TimeAttackResults.PersonalRecord:

                    // The new tier is computed first here, so a zero stored best makes oldTier
                    // equal to the new tier.
                    currentRewardTier = GetCurrentRewardTier(sessionBestLap);
                    oldTier = GetCurrentRewardTier(currentPlayerBestLap);

                    playerHighScoreItem.TimeText.color = Color.green;

                    playerHighScoreItem.BestLap = sessionBestLap;
                    playerHighScoreItem.Position = currentPlayerPosition;
                    playerHighScoreItem.PositionText.text = playerHighScoreItem.Position.ToString();
                    playerHighScoreItem.TimeText.text = GameManager.FloatToTime(playerHighScoreItem.BestLap, "#0:00.00");

                    taResultElements.SetRewardTierValues((RewardTier)currentRewardTier, (RewardTier)oldTier, playerResultsFound);
                    taResultElements.SetRecordTimeField(sessionBestLap, Color.green);
                    
                    StartCoroutine(WaitBeforeResults(2.3f, false));
                    break;

                case Enums.TimeAttackResults.NoImprovement:

                    taResultElements.SetTimeDifferenceField(brokenRecordBy);
                    playerHighScoreItem.TimeText.color = Color.yellow;
                    playerHighScoreItem.BestLap = currentPlayerBestLap;
                    playerHighScoreItem.Position = currentPlayerPosition;
                    playerHighScoreItem.PositionText.text = playerHighScoreItem.Position.ToString();
                    playerHighScoreItem.TimeText.text = GameManager.FloatToTime(playerHighScoreItem.BestLap, "#0:00.00");

                    taResultElements.SetNoRewardsFinishValues();

                    // Passing true hides the reward panel, because no tier was earned.
                    StartCoroutine(WaitBeforeResults(2.3f, true));

                    break;

                // Shows DNF in both fields and sets no reward tier values.
                case Enums.TimeAttackResults.NoScoresError:
                    playerHighScoreItem.BestLap = sessionBestLap;
                    playerHighScoreItem.PositionText.text = "DNF";
                    playerHighScoreItem.TimeText.text = "DNF";
                    StartCoroutine(WaitBeforeResults(2.3f, false));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Classifies the session as a global record, a personal record, no improvement or an
        /// error, based on the fetched highscores and the stored best. The first entry of the list
        /// is treated as the record to beat.
        /// </summary>
        public void CheckPlayerResults(List<MapHighscore> highscore, float sessionBestLap,
                                                            float currentPlayerBestLap, int currentPlayerPosition)
        {
            UpdateScore = false;
            playerResultsFound = false;
            string userId = GameManager.UserId;

            // Scans the whole list so playerResultsFound reflects any entry with the current user
            // id.
            for (int i = 0; i < highscore.Count; i++)
            {
                if (highscore[i].Player.UserId == userId)
                {
                    playerResultsFound = true;
                }
            }

            if (GameManagerBackendHandler.FindHighScores)
            {
                if (highscore.Count > 0)
                {
                    // A non-zero stored best means the player already has a time on this map.
                    if (currentPlayerBestLap != 0f)
                    {
                        mapRewardReceived = true;
                        if (sessionBestLap < currentPlayerBestLap)
                        {
                            // if session best lap is faster than current record
                            // you have new global record
                            if (sessionBestLap < highscore[0].BestLap)
                            {
                                resultType = Enums.TimeAttackResults.GlobalRecord;
                                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, 1);
                            }

                            // otherwise you outattackted your self
                            else
                            {
                                resultType = Enums.TimeAttackResults.PersonalRecord;
                                // The player's new position counts the entries that are strictly
                                // faster than the session time.
                                currentPlayerPosition = CalculateNewPosition(highscore, sessionBestLap);
                                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                            }
                        }
                        else
                        {
                            resultType = Enums.TimeAttackResults.NoImprovement;
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                        }
                    }
                    else if (!playerResultsFound)
                    {
                        // Reached only when there is no stored best and the user is not in the
                        // list. If the stored best is zero but the user is listed, neither branch
                        // runs and SetTimeAttackScore is not called.
                        mapRewardReceived = false;
                        if (sessionBestLap < highscore[0].BestLap)
                        {
                            resultType = Enums.TimeAttackResults.GlobalRecord;
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, 1);
                        }
                        else
                        {
                            resultType = Enums.TimeAttackResults.PersonalRecord;
                            currentPlayerPosition = CalculateNewPosition(highscore, sessionBestLap);
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                        }
                    }
                }
                else
                {
                    mapRewardReceived = false;
                    resultType = Enums.TimeAttackResults.GlobalRecord;
                    // An empty board makes any time a global record. The session time is passed as
                    // the stored best too, so the time difference and the tiers come from the same
                    // lap.
                    SetTimeAttackScore(highscore, sessionBestLap, sessionBestLap, 1);
                }
            }
            else
            {
                // When highscores were not found, the result falls back to NoScoresError.
                resultType = Enums.TimeAttackResults.NoScoresError;
                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
            }
        }

        /// <summary>
        /// Shows or hides every row currently in HighscoreList.
        /// </summary>
        public void ToggleScoreTextFields(bool toggle)
        {
            if (toggle)
            {
                for (int i = 0; i < HighscoreList.Items.Count; i++)
                {
                    HighscoreList.Items[i].gameObject.SetActive(true);
                }
            }
            else if (!toggle)
            {
                for (int i = 0; i < HighscoreList.Items.Count; i++)
                {
                    HighscoreList.Items[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Gives the winner 10 points and one point less for each place after it: position 3 gives
        /// 8, position 10 gives 1.
        /// </summary>
        private int GetRacePoints(int position)
        {
            int points = 0;

            if (position == 1)
            {
                points = 10;
            }
            else
            {
                points = (10 - position) + 1;
            }

            return points;
        }

        /// <summary>
        /// Runs only while the race-over dialog or a highscore panel is showing. With playerScore
        /// true it builds the score rows once per result set; with playerScore false it writes each
        /// finished racer's best lap and gap to the leader.
        /// </summary>
        public void ShowScoreBoard(bool playerScore)
        {
            if (InGameUIManager.instance.RaceOverDialog.activeSelf || GameManager.CurrentWindow == Enums.Window.OfflineHighscorePanel || GameManager.CurrentWindow == Enums.Window.OnlineHighscorePanel)
            {
                // Sorts by total race time, ascending, so index 0 is the fastest racer;
                // ShowTimeDifferences measures every gap from that entry.
                GameManager.RaceHighScore.Sort(delegate (RaceHighScore x, RaceHighScore y)
                {
                    return x.TotalRaceTime.CompareTo(y.TotalRaceTime);
                });

                if (playerScore && !GameManagerBackendHandler.FindHighScores)
                {
                    ToggleScoreTextFields(true);
                    GetScores(GameManager.HighScores);

                    GameManagerBackendHandler.FindHighScores = true;
                }

                else if (GameManagerBackendHandler.FindHighScores && playerScore)
                {
                    ToggleScoreTextFields(true);
                }

                else if (!playerScore)
                {
                    int laps = 0;
                    for (int i = 0; i < GameManager.RaceHighScore.Count; i++)
                    {
                        // Only racers whose lap count has reached the race length count as
                        // finished.
                        if (GameManager.RaceHighScore[i].Lap >= GameManager.LapsInRace)
                        {
                            laps++;

                            GameObject.Find("Trophy")?.SetActive(false);
                            TimeAttackScorePrefab.GetComponent<HighscoreItem>().TimeText.text = GameManager.FloatToTime(GameManager.RaceHighScore[i].bestSingleLapTime, "#0:00.00");
                            ShowTimeDifferences(i);
                            GameManager.instance.IsShowingRaceResults = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 plus the number of entries faster than sessionBest. For laps of 50, 52 and 55
        /// and a session of 53, the result is 3. Equal times do not push the player down.
        /// </summary>
        private int CalculateNewPosition(List<MapHighscore> highscores, float sessionBest)
        {
            int position = 1;
            for (int i = 0; i < highscores.Count; i++)
            {
                if (highscores[i].BestLap < sessionBest)
                {
                    position++;
                }
            }

            return position;
        }

        /// <summary>
        /// Appends the racer's gap to the leader to the shared TimeDifferenceField text and colors
        /// it: green with "-", or red with "+".
        /// </summary>
        private static void ShowTimeDifferences(int iteration)
        {
            Text text = GameObject.Find("TimeDifferenceField").GetComponent<Text>();
            // Equals this racer's total minus the leader's total, so it is positive when the racer
            // is slower.
            float difference = (GameManager.RaceHighScore[0].TotalRaceTime - GameManager.RaceHighScore[iteration].TotalRaceTime) * -1;

            // check if positive difference time(from first place)
            if (difference > GameManager.RaceHighScore[iteration].TotalRaceTime)
            {
                difference = (GameManager.RaceHighScore[0].TotalRaceTime - GameManager.RaceHighScore[iteration].TotalRaceTime) * 1;
            }

            // A zero gap, which includes the leader itself, only adds a line break so the lines
            // stay aligned.
            if (difference == 0)
            {
                text.text += "\n";
            }
            else if (difference < 0)
            {
                // Gaps under 60 seconds use the short seconds format; longer gaps include minutes.
                if (Mathf.Abs(difference) < 60)
                {
                    text.text = text.text + " -" + GameManager.FloatToTime(Mathf.Abs(difference), "00.00") + "\n";
                    text.color = Color.green;
                }
                else
                {
                    text.text = text.text + " -" + GameManager.FloatToTime(Mathf.Abs(difference), "#0:00.00") + "\n";
                    text.color = Color.green;
                }
            }
            else if (difference > 0)
            {
                if (Mathf.Abs(difference) < 60)
                {
                    text.text = text.text + " +" + GameManager.FloatToTime(difference, "00.00") + "\n";
                    text.color = Color.red;
                }
                else
                {
                    text.text = text.text + " +" + GameManager.FloatToTime(difference, "#0:00.00") + "\n";
                    text.color = Color.red;
                }
            }
        }

        /// <summary>
        /// Shows the continue button, plays the reward animation and effects, and after the given
        /// delay shows the record notifier for the current resultType.
        /// </summary>
        IEnumerator WaitBeforeResults(float time, bool showSplit)
        {
            if (showSplit)
            {
                taResultElements.RewardPanel.gameObject.SetActive(false);
            }

            ContinueButton.SetActive(true);

            InGameUIManager.instance.AnimationHandler.AnimateRewardScreen();

            FXHandler.instance.PlayRewardFX();

            yield return new WaitForSeconds(time);

            taResultElements.SetNewRecordNotifier(resultType);

            yield return new WaitForSeconds(2f);
        }

        /// <summary>
        /// Activates the panels for the given finish type and fills the score lists where that type
        /// needs them.
        /// </summary>
        public void ShowResultPanel(Enums.FinishedRaceType raceType)
        {
            switch (raceType)
            {
                case Enums.FinishedRaceType.TimeAttackRewards:

                    ResultPanel.SetActive(false);
                    TimeAttackRewardPanel.SetActive(true);

                    break;

                case Enums.FinishedRaceType.Cup:

                    
                        TimeAttackRewardPanel.SetActive(false);

                        // Scores are built before standings and only once per result set, so
                        // repeat calls reuse existing rows.
                        if (!GameManagerBackendHandler.FindHighScores)
                        {
                           
                            GetScores(GameManager.HighScores);
                            GetCupStandings(GameManager.CupStandingScores);

                        GameManagerBackendHandler.FindHighScores = true;
                        }

                        ToggleScoreTextFields(true);
                        ResultPanel.GetComponent<ResultPanelUI>().SetHeaders(true);
                        ResultSidePanel.GetComponent<ResultsSidePanelUI>().SetCupView();
                        ResultPanel.SetActive(true);
                        ResultSidePanel.SetActive(true);
                        InGameUIManager.instance.AnimationHandler.AnimateResultsScreen();
                        CheckPlayListProgression();
                        ButtonsPanel.SetActive(true);
                    

                    break;

                case Enums.FinishedRaceType.TimeAttackScoreboards:

                    // Clearing first lets GetScores rebuild the rows on every visit to the
                    // scoreboard.
                    TimeAttackRewardPanel.SetActive(false);

                    // Clears existing rows before GetScores adds fresh ones.
                    if (HighscoreList.Items != null)
                    {
                        HighscoreList.ClearAndDestroyListItems();
                    }

                    // The score is pushed here only when highscores were not found.
                    if (!GameManagerBackendHandler.FindHighScores)
                    {
                        GameManager.instance.UpdateAndSetPlayerScore();
                    }
                    GetScores(GameManager.HighScores);
                    ToggleScoreTextFields(true);

                    ResultPanel.GetComponent<ResultPanelUI>().SetHeaders(false);
                    ResultSidePanel.GetComponent<ResultsSidePanelUI>().SetTimeAttackResultsView();
                    ResultPanel.SetActive(true);
                    ResultSidePanel.SetActive(true);
                    InGameUIManager.instance.AnimationHandler.AnimateResultsScreen();
                    CheckPlayListProgression();
                    ButtonsPanel.SetActive(true);

                    // PlayerPrefs.GetInt returns 0 for a missing key, so the forced tutorial also
                    // advances before the key is ever set.
                    if (PlayerPrefs.GetInt("TUTORIAL_DONE") == 0)
                    {
                        TutorialManager.instance.ProgressForcedTutorial();
                    }
                    

                    break;

                case Enums.FinishedRaceType.TrackTest:

                    TrackTestResultPanel.SetActive(true);
                    TrackTestResultPanel.GetComponent<TrackEditorResultUI>().SetTrackTestResults();

                    break;

                case Enums.FinishedRaceType.Offline:
                    // Appends rows without clearing, so calling this again adds a second set of
                    // rows.
                    GetScores(GameManager.HighScores);
                    OfflineResultPanel.SetActive(true);
                    break;

                case Enums.FinishedRaceType.LevelUp:

                    TimeAttackRewardPanel.SetActive(false);
                    LevelUpDialog.SetActive(true);

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only record results push a new player score; the other result types leave the stored
        /// score untouched.
        /// </summary>
        private void UpdateHighScores()
        {
            switch (resultType)
            {
                case Enums.TimeAttackResults.GlobalRecord:
                    GameManager.instance.UpdateAndSetPlayerScore();
                    break;

                case Enums.TimeAttackResults.PersonalRecord:
                    GameManager.instance.UpdateAndSetPlayerScore();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Ends the reward screen by stopping its effects, button and blinking, then shows the
        /// level-up dialog or goes straight to the scoreboards.
        /// </summary>
        public void CheckProgression()
        {
            FXHandler.instance.StopAllSystems();
            ContinueButton.SetActive(false);
            taResultElements.SetRecordBlinkActive(false);

            if(ProgressionHandler.LeveledUp)
            {
                ShowResultPanel(Enums.FinishedRaceType.LevelUp);
            }
            else
            {
                ContinueToScoreBoards();
            }
        }

        /// <summary>
        /// Closes the level-up dialog if it is open, then shows the time attack scoreboards.
        /// </summary>
        public void ContinueToScoreBoards()
        {
            if (LevelUpDialog.activeSelf)
            {
                LevelUpDialog.SetActive(false);
            }

            ShowResultPanel(Enums.FinishedRaceType.TimeAttackScoreboards);
            
        }

        /// <summary>
        /// Hides the next button after the last race of an online cup or the last track of an
        /// online list.
        /// </summary>
        public void CheckPlayListProgression()
        {
            if (GameManager.isCup && GameManager.isOnline)
            {
                // With a zero-based race index, race 2 in a daily count of 3 gives 3, which is at
                // least 3, so the next button is hidden.
                int race = CupManager.instance.GetCurrentRace() + 1;
                
                if (race >= CupManager.instance.GetDailyCount())
                {
                    InGameUIManager.instance.NextButton.gameObject.SetActive(false);
                }
            }
            // hide the next button if this is the last track in the playlist
            if (GameManager.isOnline && !GameManager.isCup)
            {
                int trackIndex = (OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.trackNum) + 1);
                if (trackIndex >= OnlineTrackHandler.NumOfTracks)
                {
                    InGameUIManager.instance.NextButton.gameObject.SetActive(false);
                }
                
            }
        }

        /// <summary>
        /// Returns the index of the first threshold factor whose multiple of the track's target
        /// time is beaten by sessionBest.
        /// </summary>
        private int GetCurrentRewardTier(float sessionBest)
        {
            float bronzeTarget = GameManager.selectedTrackTargetTime;

            if (sessionBest != 0)
            {
                raceTrophyTier = 0;
                // raceTrophyTier goes up by one on each miss, so the first hit at index 2 returns
                // 2, and beating no threshold returns the array length.
                for (int i = 0; i < Constants.SingleRaceLapCheckDifference.Length; i++)
                {
                    if (sessionBest < bronzeTarget * Constants.SingleRaceLapCheckDifference[i])
                    {
                        raceTrophyTier = i;
                        break;
                    }
                    raceTrophyTier++;
                }
            }

            return raceTrophyTier;
        }
    }
}
