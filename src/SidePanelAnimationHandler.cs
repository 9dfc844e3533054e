/*
 * Opens and closes the side panel by playing Animator states and tracks whether it is open, using
 * the logo variants in the main menu. Each toggle first hides the score and track loading icons
 * and closes open dialogs, then lets UIDialogManager handle any queued dialog. Only
 * ToggleSidePanel reports the new state through OnSidePanelToggle.
 */
using RaceCentral.Azure.Models;
using static RaceCentral.Enums;
using UnityEngine;

public class SidePanelAnimationHandler : MonoBehaviour
{

    //Animator for the whole scene
    Animator animator;
    bool sidePanelOpen;

    public delegate void SidePanelToggleHandler(bool value);

    public static event SidePanelToggleHandler OnSidePanelToggle;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void OnDisable()
    {
        // Resets the flag so a re-enabled panel counts as closed, and the next toggle opens it.
        sidePanelOpen = false;
    }

    public void ToggleSidePanel()
    {
        UIManager.instance.HideScoreLoadingIcon();
        UIManager.instance.HideTrackLoadingIcon();
        // hide other dialog animations if they are open
        UIDialogManager.instance.ToggleAllDialogsOff();
        // The queue is checked only after all dialogs have been toggled off.
        if (UIDialogManager.DialogsQueued)
            UIDialogManager.instance.CheckQueue();

        if (GameManager.CurrentWindow == Window.MainMenu)
        {
            if (!sidePanelOpen)
            {
                sidePanelOpen = true;
                animator.Play("SidePanelWithLogoOn");
            }
            else
            {
                sidePanelOpen = false;
                animator.Play("SidePanelWithLogoOff");
            }
        }
        else
        {
            if (!sidePanelOpen)
            {
                sidePanelOpen = true;
                animator.Play("SidePanelOn");
            }
            else
            {
                sidePanelOpen = false;
                animator.Play("SidePanelOff");
            }
        }

        // Raised after the flag flips, so listeners receive the new open state.
        if (OnSidePanelToggle != null)
            OnSidePanelToggle(sidePanelOpen);
    }

    /// <summary>
    /// Toggles the side panel from the game start animation
    /// </summary>
    public void ToggleFromGameStart()
    {
        UIManager.instance.HideScoreLoadingIcon();
        UIManager.instance.HideTrackLoadingIcon();
        // hide other dialog animations if they are open
        UIDialogManager.instance.ToggleAllDialogsOff();
        if (UIDialogManager.DialogsQueued)
            UIDialogManager.instance.CheckQueue();

        // Does nothing while the tutorial is at its garage stage or outside the main menu.
        if (PlayerPrefs.GetInt("TUTORIAL_STAGE") != (int)TutorialManager.ForcedTutorialStages.Garage && GameManager.CurrentWindow == Window.MainMenu)
        {
            if (!sidePanelOpen)
            {
                sidePanelOpen = true;
                animator.Play("SidePanelWithLogoOn");
            }
            else
            {
                sidePanelOpen = false;
                animator.Play("SidePanelWithLogoOff");
            }
        }
    }

    /// <summary>
    /// Plays the off-position state only when the panel is open; no event is raised.
    /// </summary>
    public void HideSidePanel()
    {
        if (sidePanelOpen)
        {
            sidePanelOpen = false;
            animator.Play("SidePanelOffPosition");
        }
    }

    public void StartOnlineTrackLoading()
    {
    }
}
