using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race menu's parts that other screens point at; its CarStatBars sits beside it.
/// </summary>
public class RaceMenuUI : MonoBehaviour
{
    public GameObject RaceButton;
    public Text TargetTime;
    public GameObject TrackSelectLayout;
}
