/*
 * Plays named states on the scene's Animator for the top bar, cash shop, player card and news
 * feed, using the Animator found on the same game object. Opening the cash shop, player card or
 * news feed marks the side panel as closed.
 */
using UnityEngine;

public class MenuAnimationHandler : MonoBehaviour
{

    //Animator for the whole scene
    Animator animator;
    bool sidePanelOpen;
    bool logoVisible;
    bool cashMenuOpen;
    bool playerInfoOpen;
    bool newsFeedOpen;

    void Awake()
    {
        // Fetched in Awake, so it is ready before other objects' Start methods call in.
        animator = GetComponent<Animator>();
    }

    public void HideSidePanel()
    {
        if (sidePanelOpen)
        {
            sidePanelOpen = false;
            animator.Play("SidePanelOff");
        }
    }

    public void AnimateTopBar()
    {
        animator.Play("TopBarDown");
    }

    public void AnimateCashShop(bool open)
    {
        if (open)
        {
            animator.Play("CashShopOn");
            sidePanelOpen = false;
        }
        else
            animator.Play("CashShopOff");
    }

    public void AnimatePlayerCard(bool open)
    {
        if (open)
        {
            animator.Play("PlayerInfoOn");
            sidePanelOpen = false;
        }
        else
            animator.Play("PlayerInfoOff");
    }

    public void AnimateNewsFeed(bool open)
    {
        if (open)
        {
            // The news feed is toggled on both open and close, so its state stays in step only if
            // open and close calls alternate.
            UIDialogManager.instance.ToggleNewsFeed();
            animator.Play("NewsFeedOn");
            sidePanelOpen = false;
        }
        else
        {
            UIDialogManager.instance.ToggleNewsFeed();
            animator.Play("NewsFeedOff");
        }
    }

    public void StartOnlineTrackLoading()
    {
    }
    /// <summary>
    /// Clears the flags only; no animation is played.
    /// </summary>
    public void SetAllTogglesOff()
    {
        cashMenuOpen = false;
        playerInfoOpen = false;
        sidePanelOpen = false;
        newsFeedOpen = false;
    }
}
