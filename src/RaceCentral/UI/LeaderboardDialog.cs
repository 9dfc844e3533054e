using System.Collections.Generic;
using Bellaria.Azure;
using Bellaria.Facebook;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// The menu's leaderboards of the selected track or cup, one list per board index
    /// (Constants.LEADERBOARD_INDEX_*); a board is fetched when it is shown and not yet found for
    /// the current track.
    /// </summary>
    public class LeaderboardDialog : Dialog
    {
        public GameObject LeaderboardItemPrefab;
        public GameObject CupStandingPrefab;
        public List[] Boards;

        private int currentBoard = Constants.LEADERBOARD_INDEX_GLOBAL;
        private bool[] scoreFound = new bool[5];
        private Color playerColor = new Color(0.66f, 0.26f, 0.26f);

        /// <summary>
        /// Positions count from 1 in list order, so the list must come sorted best first. Cup
        /// boards show total time, the others best lap.
        /// </summary>
        public void GetScores(List<MapHighscore> scores, int type)
        {
            Boards[type].ClearAndDestroyListItems();
            scoreFound[type] = true;
            for (int i = 0; i < scores.Count; i++)
            {
                GameObject item = Instantiate(LeaderboardItemPrefab);
                LeaderboardItem row = item.GetComponent<LeaderboardItem>();
                row.Player = scores[i].Player;
                row.NickName = scores[i].Player.Nickname;
                row.AvatarCode = scores[i].Player.AvatarCode;
                row.BestLap = scores[i].BestLap;
                row.Total = scores[i].Total;
                row.LeaguePoints = scores[i].Player.LeaguePoints;
                row.Position = i + 1;

                row.NameText.text = row.NickName;
                row.PositionText.text = row.Position.ToString();
                row.TimeText.text = GameManager.FloatToTime(type == Constants.LEADERBOARD_INDEX_CUP ? row.Total : row.BestLap, "#0:00.00");
                row.LeaguePointsText.text = row.LeaguePoints.ToString();
                row.AvatarImage.sprite = AvatarManager.instance.GetAvatar(row.AvatarCode, row.Player.FacebookId, 80, row.PictureCallback);
                row.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(row.LeaguePoints);

                if (RaceCentralClient.IsLoggedIn && row.Player.UserId == GameManager.UserId)
                {
                    item.GetComponent<Image>().color = playerColor;
                }

                Boards[type].AddItem(row);
            }
        }

        public void GetCupStandings(List<ScoreboardItem> standings, int type)
        {
            Boards[type].ClearAndDestroyListItems();
            scoreFound[type] = true;
            for (int i = 0; i < standings.Count; i++)
            {
                GameObject item = Instantiate(CupStandingPrefab);
                CupscoreItem row = item.GetComponent<CupscoreItem>();
                row.Player = standings[i].Player;
                row.NickName = standings[i].Player.Nickname;
                row.AvatarCode = standings[i].Player.AvatarCode;
                row.Points = standings[i].Score;
                row.LeaguePoints = standings[i].Player.LeaguePoints;
                row.Position = i + 1;

                row.NameText.text = row.NickName;
                row.PositionText.text = row.Position.ToString();
                row.PointsText.text = row.Points.ToString();
                row.LeaguePointsText.text = row.LeaguePoints.ToString();
                row.Avatar.sprite = AvatarManager.instance.GetAvatar(row.AvatarCode, row.Player.FacebookId, 80, row.PictureCallback);
                row.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(row.LeaguePoints);

                if (RaceCentralClient.IsLoggedIn && row.Player.UserId == GameManager.UserId)
                {
                    item.GetComponent<Image>().color = playerColor;
                }

                Boards[type].AddItem(row);
            }
        }

        public void DeleteAllScores()
        {
            for (int i = 0; i < Boards.Length; i++)
            {
                Boards[i].ClearAndDestroyListItems();
            }
        }

        /// <summary>
        /// Empties the board on show; unless it is marked found it is fetched again for the
        /// current track.
        /// </summary>
        public void DeleteListScores(bool found)
        {
            Boards[currentBoard].ClearAndDestroyListItems();
            scoreFound[currentBoard] = found;
            if (!found)
            {
                GetBoard();
            }
        }

        public bool IsCurrentScoreFound()
        {
            return scoreFound[currentBoard];
        }

        public void ResetScoreFoundList()
        {
            for (int i = 0; i < scoreFound.Length; i++)
            {
                scoreFound[i] = false;
            }
        }

        /// <summary>
        /// The board tabs: shows board type and fetches it if it is not found yet.
        /// </summary>
        public void ShowBoard(int type)
        {
            currentBoard = type;
            for (int i = 0; i < Boards.Length; i++)
            {
                Boards[i].gameObject.SetActive(i == type);
            }
            if (!scoreFound[type])
            {
                GetBoard();
            }
        }

        /// <summary>
        /// The board on show stays when it is one of the mode's boards (cup and cup total, or
        /// global, friends and league); else the mode's first board is shown.
        /// </summary>
        public void ShowModeBoard(bool cup)
        {
            bool cupBoard = currentBoard <= Constants.LEADERBOARD_INDEX_CUP_TOTAL;
            ShowBoard(cupBoard == cup ? currentBoard : (cup ? Constants.LEADERBOARD_INDEX_CUP : Constants.LEADERBOARD_INDEX_GLOBAL));
        }

        void GetBoard()
        {
            if (!GameManager.LogIn)
            {
                return;
            }
            string track = GameManager.trackNum;
            int type = currentBoard;
            switch (type)
            {
                case Constants.LEADERBOARD_INDEX_CUP:
                    CupBackendHandler.instance.GetCupScores();
                    break;
                case Constants.LEADERBOARD_INDEX_CUP_TOTAL:
                    CupBackendHandler.instance.GetCupStandings();
                    break;
                case Constants.LEADERBOARD_INDEX_FRIENDS:
                    if (FacebookUtil.Connected)
                    {
                        RaceCentralClient.HighscoreApi.Get(track, 10, SortBy.BestLap, result => ScoresCallback(result, type, track), null, null, false, FacebookUtil.GetFriendIdsCommaSeparated(true));
                    }
                    break;
                default:
                    UIManager.instance.ShowScoreLoadingIcon();
                    RaceCentralClient.HighscoreApi.Get(track, 10, SortBy.BestLap, result => ScoresCallback(result, type, track), null, null, type == Constants.LEADERBOARD_INDEX_LEAGUE);
                    break;
            }
        }

        /// <summary>
        /// An answer for a track that is no longer selected is dropped.
        /// </summary>
        void ScoresCallback(Result<ScoreResult> result, int type, string track)
        {
            UIManager.instance.HideScoreLoadingIcon();
            if (!result.Success)
            {
                UIManager.instance.FailLoadScoresIcon();
            }
            else if (track == GameManager.trackNum)
            {
                GetScores(result.Data.MapHighscores, type);
            }
        }
    }
}
