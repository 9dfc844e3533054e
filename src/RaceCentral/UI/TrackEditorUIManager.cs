/*
 * Runs the track editor's UI: it opens and closes dialogs behind a shared mask and routes button
 * presses to TrackEditorManager. Actions that would discard unsaved changes or overwrite a filled
 * slot go through Confirm first. Confirm hands the action delegate, popup type and text to
 * PopupManager and opens the popup, without running the action itself. Start caches the
 * TrackEditorManager on the same GameObject, plays the scene's open transition and may start a
 * tutorial. ToggleDialog reads that cached reference, so it depends on Start having run.
 */
using RaceCentral;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace RaceCentral.UI
{
    public class TrackEditorUIManager : MonoBehaviour {

        /// <summary>
        /// Lazily resolved with FindObjectOfType on first access and cached; the getter returns
        /// null when no instance is loaded.
        /// </summary>
        private static TrackEditorUIManager _instance;

        public static TrackEditorUIManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<TrackEditorUIManager>();
                return _instance;
            }
        }

        /// <summary>
        /// The dialogs ToggleDialog and CloseAllDialogs manage; opening one of them through
        /// ToggleDialog hides any other active one in this list.
        /// </summary>
        public List<GameObject> Dialogs;
        public GameObject ConfirmationPopup;
        public GameObject NotificationPopup;
        public GameObject CarSelectPopUp;
        public Button TrackSettingsButton;
        public Button SaveMenuButton;
        public Button MainMenuButton;
        public Button ThemeButton;
        public Button EraserButton;
        /// <summary>
        /// Shown while a dialog opened through ToggleDialog is up and hidden again when it closes.
        /// </summary>
        public GameObject Mask;
        public bool isDialogOpen;

        /// <summary>
        /// Assigned in Start from this GameObject; ToggleDialog iterates its TrackSlots when
        /// opening a dialog.
        /// </summary>
        TrackEditorManager teManager;

        // Use this for initialization
        void Start ()
        {
            teManager = GetComponent<TrackEditorManager>();
            TransitionManager.instance.OpenScene();
            // PlayerPrefs.GetInt returns 0 for a missing key, so the tutorial starts on a first
            // run and stops once the flag is stored as 1; a missing TutorialManager skips it
            // entirely.
            if (TutorialManager.instance != null && PlayerPrefs.GetInt("TUTORIAL_TRACKEDITOR_DONE") != 1)
            {
                TutorialManager.instance.StartSingleTutorial(TutorialManager.SingleTutorialStages.MyTracks);
            }
        }

        /// <summary>
        /// Acts on the dialog's own active state. A hidden dialog is shown with the mask, every
        /// other active dialog in Dialogs is hidden, isDialogOpen is set, and each track slot gets
        /// CheckTrackSlot(false). A shown dialog is hidden together with the mask, and isDialogOpen
        /// is cleared.
        /// </summary>
        public void ToggleDialog(GameObject paramDialog)
        {
            if (!paramDialog.activeSelf)
            {
                ToggleMask(true);
                foreach (var dg in Dialogs)
                    if (dg == paramDialog)
                    {
                        dg.SetActive(true);
                        isDialogOpen = true;
                        // Runs only for the matching dialog, so the slots are refreshed once per
                        // opening.
                        for (int i = 0; i < teManager.TrackSlots.Length; i++)
                        {
                            teManager.TrackSlots[i].CheckTrackSlot(false);
                        }
                    }
                    else
                        if (dg.activeSelf) dg.SetActive(false);
            }
            else
            {
                ToggleMask(false);
                paramDialog.SetActive(false);
                isDialogOpen = false;
            }
        }

        public void OpenTrackSettingsMenu(bool open)
        {

        }

        /// <summary>
        /// Fills in the scene-change fields on GameManager before CloseScene starts the close
        /// transition: the track number reset to "0", the window history, and MenuScene as the next
        /// scene. saveTime is cleared after the transition has been triggered.
        /// </summary>
        public void BackToMenu()
        {
            TrackEditorManager.instance.closingScene = true;
            GameManager.trackNum = "0";
            GameManager.PreviousWindow = GameManager.CurrentWindow;
            GameManager.CurrentWindow = RaceCentral.Enums.Window.MainMenu;
            GameManager.NextScene = "MenuScene";
            TransitionManager.instance.CloseScene();
            GameManager.saveTime = false;
        }

        /// <summary>
        /// Asks for confirmation only when the track has unsaved changes; otherwise it leaves at
        /// once.
        /// </summary>
        public void BackToMenuButton()
        {
            if (TrackEditorManager.instance.isTrackChanged)
            {
                Confirm(RaceCentral.Enums.PopupTypes.Confirmation, BackToMenu, "Discard unsaved changes and go back to the main menu");
            }
            else
            {
                BackToMenu();
            }
        }

        public void CloseMenus()
        {

        }

        /// <summary>
        /// Sends the save analytics event as soon as the button is pressed. A slot that already
        /// holds map data asks before overwriting and keeps that slot's isLock flag, while an empty
        /// slot is saved straight away with isLock false.
        /// </summary>
        public void SaveTrackButton(int paramSlotNum)
        {
            Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("TrackBuilderEvent", "track", "save");
            EditorMapData Checkdata = TrackEditorManager.instance.TrackSlots[paramSlotNum].mapData;
            if (Checkdata != null)
            {
                // The lambda captures Checkdata, so isLock is read when the confirmation action
                // runs, not when the button is pressed.
                Confirm(Enums.PopupTypes.Confirmation, () => TrackEditorManager.instance.SaveTrack(paramSlotNum, Checkdata.isLock), "Overwrite track?");
            }
            else
            {
                TrackEditorManager.instance.SaveTrack(paramSlotNum, false);
            }
        }


        /// <summary>
        /// Every confirmation in this class goes through here. Callers that want an action to
        /// happen immediately call TrackEditorManager directly instead.
        /// </summary>
        public void Confirm(Enums.PopupTypes type, Action in_confirmationFunction, string text)
        {
            PopupManager.instance.Setup(in_confirmationFunction, type, text, null);
            PopupManager.instance.OpenPopup(true);
        }

        /// <summary>
        /// Maps a dialog constant to a popup; the back-to-main-menu constant asks before calling
        /// BackToMenu.
        /// </summary>
        public void SetCorrectAction(int dialogType)
        {

            switch (dialogType)
            {
                case Constants.DIALOG_UNSAVED_CHANGES_BACK_TO_MAINMENU:
                    Confirm(Enums.PopupTypes.Confirmation, BackToMenu, "Discard changes?");
                    break;
                case Constants.DIALOG_UNSAVED_CHANGES_THEME_CHANGE:
                    break;
                case Constants.DIALOG_UNSAVED_CHANGES_LOADING_NEW_TRACK:
                    break;
                case Constants.DIALOG_OVERWRITE:
                    break;
                case Constants.DIALOG_ERROR:
                    break;
                case Constants.DIALOG_UPLOAD_OFFLINE:
                    break;
                case Constants.DIALOG_UPLOAD_ONLINE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides every listed dialog whatever its current state, then hides the mask and clears
        /// isDialogOpen.
        /// </summary>
        public void CloseAllDialogs()
        {
            for (int i = 0; i < Dialogs.Count; i++)
            {
                Dialogs[i].SetActive(false);
            }
            ToggleMask(false);
            isDialogOpen = false;
        }

        /// <summary>
        /// With no unsaved changes the slot loads at once; otherwise the load waits behind a
        /// discard confirmation.
        /// </summary>
        public void LoadTrackButton(int paramSlotNum)
        {
			print("SlotNum: " + paramSlotNum);
            if (!TrackEditorManager.instance.isTrackChanged)
            {
                TrackEditorManager.instance.LoadTrack(paramSlotNum);
            }
            else
            {
                Confirm(Enums.PopupTypes.Confirmation, () => TrackEditorManager.instance.LoadTrack(paramSlotNum), "Discard changes?");
            }
        }

        /// <summary>
        /// Handles three cases. Unsaved changes plus a different theme ask first. A different theme
        /// with no changes switches at once. Choosing the theme already in selectedBlock_type only
        /// closes the dialogs, even when there are unsaved changes.
        /// </summary>
        public void ChangeThemeButton(int paramType)
        {
            if (TrackEditorManager.instance.isTrackChanged && TrackEditorManager.instance.selectedBlock_type != paramType)
            {
                instance.Confirm(Enums.PopupTypes.Confirmation, () => TrackEditorManager.instance.ChangeTheme(paramType, true), "Discard unsaved changes and change the theme?");
            }
            else if (TrackEditorManager.instance.selectedBlock_type != paramType)
            {
                TrackEditorManager.instance.ChangeTheme(paramType, true);
            }
            else
            {
                instance.CloseAllDialogs();
            }
        }

        /// <summary>
        /// Opens the car-select popup with TestTrack as its action, then builds the car preview
        /// shown in that popup.
        /// </summary>
        public void TestTrackButton()
        {
            Confirm(Enums.PopupTypes.CarSelect, TrackEditorManager.instance.TestTrack, "Select Car");
            CarPreviewHandler.instance.CreateCarPreview();
        }

        /// <summary>
        /// Follows the same car-select flow as TestTrackButton, but the action publishes the given
        /// slot online. The publish analytics event is sent on the button press, before any car is
        /// chosen.
        /// </summary>
        public void SendTrackButton(int paramSlot)
        {
            Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("TrackBuilderEvent", "track", "publish");
            Confirm(Enums.PopupTypes.CarSelect, () => TrackEditorManager.instance.SendCurrentTrackOnline(paramSlot), "Select Car");
            CarPreviewHandler.instance.CreateCarPreview();
        }

        void ToggleMask(bool paramValue)
        {
            Mask.SetActive(paramValue);
        }
        
        /// <summary>
        /// Records the block as selected before the purchase popup opens, and passes no text to
        /// that popup.
        /// </summary>
        public void BuySelectedBlockPopUp(int paramBlock)
        {
            TrackEditorManager.instance.selectedBlock = paramBlock;

            instance.Confirm(Enums.PopupTypes.BuyTrackpiece, () => TrackEditorManager.instance.BuySelectedBlock(paramBlock), null);
        }

        /// <summary>
        /// Looks up the ads component in the loaded scenes on every call and requests a rewarded ad
        /// from it.
        /// </summary>
        public void ShowAd()
        {
            FindObjectOfType< Bellaria.AdsSystem.AdsSystem >().ShowRewardedAd();
        }
    }
}
