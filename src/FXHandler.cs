/*
 * Turns all the reward particle systems on together and off together; the instance is looked up in
 * the scene on first use.
 */
using UnityEngine;

/// <summary>
/// Plays the reward effects, indexed by the Effects constants.
/// </summary>
public class FXHandler : MonoBehaviour
{
    private static FXHandler _instance;

    public static FXHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FXHandler>();
            }
            return _instance;
        }
    }

    public ParticleSystem[] RewardSystems;

    public void PlayRewardFX()
    {
        for (int i = 0; i < RewardSystems.Length; i++)
        {
            // Activating first lets a system switched off by StopAllSystems play again.
            RewardSystems[i].gameObject.SetActive(true);
            RewardSystems[i].Play();
        }
    }

    public void StopAllSystems()
    {
        for (int i = 0; i < RewardSystems.Length; i++)
        {
            // Deactivating hides any particles still showing.
            RewardSystems[i].gameObject.SetActive(false);
        }
    }
}
