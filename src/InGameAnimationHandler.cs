using UnityEngine;

/// <summary>
/// Plays the race screen's result and transition animations.
/// </summary>
public class InGameAnimationHandler : MonoBehaviour
{
    //Animator for the race UI
    Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void AnimateRecordTextBlink()
    {
        animator.Play("RecordTextBlink");
    }

    public void AnimateResultsScreen()
    {
        animator.Play("ResultsScreenOn");
    }

    public void AnimateRewardScreen()
    {
        animator.Play("RewardScreenOn");
    }

    /// <summary>
    /// The transition clip calls InGameUIManager.ScreenTransitionOpenFrames when the screen is
    /// covered.
    /// </summary>
    public void AnimateScreenTransitionFull()
    {
        animator.Play("ScreenTransitionFull");
    }
}
