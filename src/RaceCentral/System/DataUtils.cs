/*
 * Loads and saves player progress and editor maps through PlayerPrefs, and copies loaded values
 * into the static PlayerProgression fields. InitGame must run first: it reads the saved JSON,
 * merges it or falls back to a default BaseData, copies it into PlayerProgression through SetData,
 * and sets IsInitialized. SavePlayerData goes the other way, building a new record from
 * PlayerProgression and writing it under "GAME_DATA". Editor maps are stored under their slot
 * number as the key. Writes use the JSON class, but player-data reads use Unity's JsonUtility.
 */
using Bellaria.Serialization;
using RaceCentral.Azure.Models;
using System.IO;
using System.Linq;
using UnityEngine;
using Window = RaceCentral.Enums.Window;
using PlayerData = BaseData;

namespace RaceCentral.System
{
    public class DataUtils
    {
		public const string PLAYER_DATA_FILE = "/playerdata.dat";
		public const string MAP_DATA_FILE_NODAT = "/mapdata";
		public const string DAT = ".dat";

        public static bool IsInitialized;

        public static PlayerData currentPlayerData;
        public static PlayerData newPlayerData;

        public static BaseData newGameData;

		public static EditorMapData newMapData = null;

		public static void InitGame ()
        {
			// A missing, empty or unreadable save yields null, and the player then starts from a
			// fresh BaseData.
			currentPlayerData = LoadPlayerData<PlayerData> ();

			if (currentPlayerData != null) {
                SetData(MergeLoadData(currentPlayerData));

			} else {
                SetData(new BaseData());
            }

			IsInitialized = true;
		}

        /// <summary>
        /// Each field falls back separately, so a save with cars but no LastUsedCar keeps the cars
        /// and selects "Street1". The lists are assigned by reference, so PlayerProgression shares
        /// them with gameData.
        /// </summary>
        private static void SetData(BaseData gameData)
        {
            if (gameData == null)
            {
                gameData = new BaseData();
            }

            if (gameData.PurchasedCars != null)
            {
                PlayerProgression.PurchasedCars = gameData.PurchasedCars;
			}            
            else
            {
                // This branch adds the default car to whatever list PlayerProgression already
                // holds instead of replacing that list.
                PlayerProgression.PurchasedCars.Add(new BaseData().GetDefaultCar());
            }

            if (!string.IsNullOrEmpty(gameData.LastUsedCar))
            {
               PlayerProgression.LastUsedCar = gameData.LastUsedCar;
			}
            else
            {
                PlayerProgression.LastUsedCar = "Street1";
            }

            if (gameData.TrackeditorBlocks != null)
            {
                PlayerProgression.TrackeditorBlocks = gameData.TrackeditorBlocks;
			}			
            else
            {
                // A whole default BaseData is built only to take its 58-entry block list.
                PlayerProgression.TrackeditorBlocks = new BaseData().TrackeditorBlocks;
            }
        }

        /// <summary>
        /// Exceptions are logged, not rethrown, so a failed save leaves the previous "GAME_DATA"
        /// value in place. GameTime is not copied and is saved as the constructor's 0.
        /// </summary>
        public static void SavePlayerData()
        {


            try
            {

                if (GameManager.instance != null)
                {
                    // The new record starts with the constructor's default car and blocks, and
                    // both are replaced below.
                    newPlayerData = new PlayerData();
                    // Cars are sorted by Code before saving; for example, Street2 then Street1 are
                    // written as Street1, Street2.
                    newPlayerData.PurchasedCars = PlayerProgression.PurchasedCars
                                                    .OrderBy(x => x.Code)
                                                    .ToList();

                    newPlayerData.LastUsedCar = PlayerProgression.LastUsedCar;
                    newPlayerData.TrackeditorBlocks = PlayerProgression.TrackeditorBlocks;

                    string stringJSON = JSON.SerializeObject<PlayerData>(newPlayerData);
                    PlayerPrefs.SetString("GAME_DATA", stringJSON);
                }
                else
                {
                    Debug.Log("GameManager not initialized");
                }
            }
            catch (global::System.Exception ex)
            {
				Debug.Log("Something went wrong while serializing/saving data: " + ex.Message);
            }
        }

		/// <summary>
		/// Keeps references to GameManager's arrays, which are serialized as they stand at the time
		/// of the call. The key is the slot number as text, so slot 2 is stored under "2". MapId
		/// stays null unless a value is passed.
		/// </summary>
		public static void SaveMapData(int paramSlot , bool paramIsReady , string paramName , float paramTargetTime ,bool paramIsLock = false, string paramMapId = null)
		{
				
			if (GameManager.instance != null)
			{
				newMapData = new EditorMapData ();
				newMapData.TrackBlocks = GameManager.Track;
				newMapData.TrackRotations = GameManager.Track_rotates;
				newMapData.TrackTypes = GameManager.Track_Block_Type;
				newMapData.TrackSpecials = GameManager.Track_Block_Special;
				newMapData.isReadyToDrive = paramIsReady;
				newMapData.isLock = paramIsLock;
				newMapData.MapName = paramName;
				newMapData.TargetTime = paramTargetTime;
				newMapData.Slot = paramSlot;

				if(paramMapId != null)
					newMapData.MapId = paramMapId;

				try
				{
					string stringJSON = JSON.SerializeObject<EditorMapData>(newMapData);
					Debug.Log ("Success! Saving Mapdata to playerprefs");
					PlayerPrefs.SetString (paramSlot+"",stringJSON);
				}
				catch(global::System.Exception ex)
				{
					Debug.Log("Something went wrong while serializing/saving data: " + ex.Message);

				}                

			}
			else
			{
				Debug.Log("GameManager not initialized");
			}
		}

        /// <summary>
        /// A caught exception is logged and null is returned, so callers must check the result.
        /// </summary>
        public static EditorMapData LoadEditorMapData(int paramSlot)
        {
            EditorMapData returnData = null;

            try
            {
				string stringJSON = PlayerPrefs.GetString (paramSlot+"");
				returnData = JSON.DeserializeObject<EditorMapData>(stringJSON);
            }
            catch (global::System.Exception ex)
            {
                Debug.Log("Error encountered while deserializing data: " + ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// T must match the shape that SavePlayerData writes. JsonUtility fills public fields, and
        /// a null or empty stored string returns null without parsing.
        /// </summary>
        public static T LoadPlayerData<T> () where T: class
        {
            T returnData = null;

            try
            {
                string stringJSON = PlayerPrefs.GetString("GAME_DATA", null);

                if (!string.IsNullOrEmpty(stringJSON))
                {
                    returnData = JsonUtility.FromJson<T>(stringJSON);
                }
            }
            catch (global::System.Exception ex)
            {
				Debug.Log("Error encountered while deserializing data: " + ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// Returns the stored JSON text unparsed, or null if reading throws.
        /// </summary>
        public static string LoadRawPlayerData()
        {
            string gameData = null;

            try
            {
                gameData = PlayerPrefs.GetString("GAME_DATA", null);

            }
            catch (global::System.Exception ex)
            { 
				Debug.Log("Error encountered while loading raw data: " + ex.Message);
            }

            return gameData;
        }

        /// <summary>
        /// Copies four fields over the constructor's defaults, so a null list in the save stays
        /// null here and SetData supplies the fallback. The lists are shared with playerData, not
        /// copied.
        /// </summary>
        public static BaseData MergeLoadData(PlayerData playerData)
        {
			return new BaseData() {
                GameTime = playerData.GameTime,
                PurchasedCars = playerData.PurchasedCars,
                LastUsedCar = playerData.LastUsedCar,
                TrackeditorBlocks = playerData.TrackeditorBlocks
            };
        }

		#region Helper functions

		public static void ClearAll()
		{
			ClearPlayerPrefs ();
			ClearMaps ();
		}

		public static void ClearPlayerPrefs()
		{
			// Removes every PlayerPrefs key, which includes "GAME_DATA" and the slot keys that
			// SaveMapData writes.
			PlayerPrefs.DeleteAll ();
		}

		public static void ClearMaps()
		{
			DeleteMaps();
			Debug.Log("Maps cleared...");
		}

		/// <summary>
		/// Deletes mapdata0.dat to mapdata2.dat under the persistent data path. These files are
		/// separate from the PlayerPrefs slots that SaveMapData writes.
		/// </summary>
		private static void DeleteMaps()
		{
			for(int n = 0; n <3 ; n++)
			{
				File.Delete (Application.persistentDataPath + MAP_DATA_FILE_NODAT + n + DAT);
			}
			Debug.Log("Game progression deleted");
		}

		#endregion
	}
}
