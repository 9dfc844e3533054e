/*
 * Holds two integer ids for reward effects and has no behaviour.
 */
using UnityEngine;
using RaceCentral;

public class Effects : MonoBehaviour
{
	public const int REWARD_CONFETTI = 0;
	public const int REWARD_TROPHY_BACKGROUND = 1;
}
