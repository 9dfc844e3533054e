/*
 * Keeps one menu dialog open at a time behind a shared mask button and opens dialogs queued for
 * later. Start fills the Dialogs list from the inspector fields, and every Toggle method goes
 * through ToggleDialog. ToggleDialog either opens its target and hides the other listed dialogs,
 * the side panel and the menu logo, or closes the target and calls CheckQueue. Closing a queued
 * dialog therefore opens the next one, until the queue runs out and the static DialogsQueued flag
 * is reset. The Close methods only deactivate their object and leave the mask, the flags and the
 * queue as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static RaceCentral.Enums;

public class TutorialStep
{
    public bool ForcedStep { get; set; }
    public int StepNumber { get; set; }
    public bool HasTapPointer { get; set; }
    public bool HasIndicatorPointer { get; set; }
    public Vector3 PointerPos { get; set; }
    public string Texts { get; set; }
    public int PointerIndex { get; set; }
    public bool OnRightSide { get; set; }
}

public class UIDialogManager : MonoBehaviour
{
    static UIDialogManager _instance = null;
    /// <summary>
    /// The first access searches the scene and caches what it finds; if no instance exists, it
    /// returns null and searches again on the next access.
    /// </summary>
    public static UIDialogManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIDialogManager>();
            }
            return _instance;
        }
    }
    GameObject _currentActiveDialog;
    MenuAnimationHandler menuAnimator;

    public GameObject PlayerCardDialog;
    public GameObject NewsFeedDialog;
    public GameObject ShopDialog;
    public GameObject LevelUpDialog;
    public GameObject Settings;
    public GameObject CupResultDialog;
    public GameObject AdsDialog;
    public SidePanelAnimationHandler SidePanelAnimHandler;
    public GameObject MenuLogo;

    public GameObject MaskButton;
    /// <summary>
    /// Only dialogs in this list are opened or hidden by ToggleDialog. It is filled in Start, so a
    /// toggle before then opens nothing, because the open happens inside the loop over this list.
    /// </summary>
    List<GameObject> Dialogs = new List<GameObject>();
    List<GameObject> Popups = new List<GameObject>();

    [SerializeField] List<GameObject> DialogQueue = new List<GameObject>();

    /// <summary>
    /// Static, so it is shared by every instance. It is set by any queued dialog and cleared only
    /// by ClearDialogQueue.
    /// </summary>
    public static bool DialogsQueued = false;


    /// <summary>
    /// Set and cleared only by ToggleDialog and ToggleAllDialogsOff, so the Close methods leave it
    /// true.
    /// </summary>
    public bool dialogueOpen;
    // Use this for initialization
    void Start()
    {
        menuAnimator = GetComponent<MenuAnimationHandler>();

        dialogueOpen = false;
        Dialogs.Add(PlayerCardDialog);
        Dialogs.Add(NewsFeedDialog);
        Dialogs.Add(ShopDialog);
        Dialogs.Add(Settings);
        Dialogs.Add(CupResultDialog);
        Dialogs.Add(LevelUpDialog);
        Dialogs.Add(AdsDialog);
    }

    public void ToggleShop()
    {
        ToggleDialog(ShopDialog, true);
    }
    public void TogglePlayerCard()
    {
        ToggleDialog(PlayerCardDialog, true);
    }
    public void ToggleNewsFeed()
    {
        ToggleDialog(NewsFeedDialog, true);
    }
    public void ToggleSettings()
    {
        ToggleDialog(Settings, true);
    }
    public void ToggleCupResult()
    {
        ToggleDialog(CupResultDialog, false);
    }
    public void ToggleLevelUp()
    {
        ToggleDialog(LevelUpDialog, false);
        // The level-up flag is cleared whether this call opened or closed the dialog.
        ProgressionHandler.LeveledUp = false;
    }

    public void ToggleAdsDialog()
    {
        ToggleDialog(AdsDialog, true);
    }

    public void CloseNewsFeed()
    {
        NewsFeedDialog.SetActive(false);
    }

    public void CloseCashShop()
    {
        ShopDialog.SetActive(false);
    }

    public void ClosePlayerCard()
    {
        PlayerCardDialog.SetActive(false);
    }

    public void CloseCupResult()
    {
        CupResultDialog.SetActive(false);
    }
    public void CloseLevelUp()
    {
        LevelUpDialog.SetActive(false);
    }

    void ToggleDialog(GameObject paramDialog, bool maskInteractive)
    {
        // activeSelf ignores the parents, so a dialog that is active under an inactive parent
        // counts as open and gets closed.
        if (!paramDialog.activeSelf)
        {
            for (int i = 0; i < Dialogs.Count; i++)
            {
                if (Dialogs[i] == paramDialog)
                {
                    Dialogs[i].SetActive(true);
                    MaskButton.SetActive(true);
                    // When false, tapping outside the dialog cannot dismiss it.
                    MaskButton.GetComponent<Button>().interactable = maskInteractive;
                    dialogueOpen = true;
                }
                else
                {
                    Dialogs[i].SetActive(false);
                }
            }
            SidePanelAnimHandler.HideSidePanel();
            MenuLogo.SetActive(false);
        }
        else
        {
            paramDialog.SetActive(false);
            dialogueOpen = false;
            MaskButton.SetActive(false);
            // The logo comes back only on the main menu, so closing a dialog on another window
            // leaves it hidden.
            if (GameManager.CurrentWindow == Window.MainMenu)
            {
                MenuLogo.SetActive(true);
            }
            // Runs after the close, so the next queued dialog opens into a state with nothing else
            // shown.
            CheckQueue();
        }
    }

    public void ToggleAllDialogsOff()
    {
        // Unlike a toggle close, this does not check the queue, so pending dialogs stay queued.
        if (dialogueOpen)
        {
            MaskButton.SetActive(false);
        }
        for (int i = 0; i < Dialogs.Count; i++)
        {
            if (Dialogs[i].activeSelf)
                Dialogs[i].SetActive(false);
        }
        dialogueOpen = false;
        if (GameManager.CurrentWindow == Window.MainMenu)
        {
            MenuLogo.SetActive(true);
        }

    }

    public void QueueDialog(GameObject dialog)
    {
        DialogsQueued = true;
        DialogQueue.Add(dialog);
    }

    public void ClearDialogQueue()
    {
        DialogsQueued = false;
        DialogQueue.Clear();
    }

    public void CheckQueue()
    {
        if (DialogQueue.Count > 0)
        {
            ToggleNextFromQueue();
        }
        else if(DialogsQueued)
        {
            ClearDialogQueue();   
        }
    }

    public void ToggleNextFromQueue()
    {
        // The dialog is removed before it is toggled, so a close inside the toggle that checks the
        // queue again does not find it there.
        // Queued dialogs open with a non-clickable mask, so the player must close them from inside
        // the dialog.
        GameObject dialog = DialogQueue[0];
        DialogQueue.RemoveAt(0);
        ToggleDialog(dialog, false);
    }
}
