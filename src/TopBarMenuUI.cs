using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's top bar: the player's coins, tickets and level, refreshed on every profile update.
/// </summary>
public class TopBarMenuUI : MonoBehaviour
{
    public Text CoinsText;
    public Text TicketsText;
    public Text LevelText;

    void OnEnable()
    {
        RaceCentralClient.OnPlayerUpdateEvent += UpdateUserCurrencies;
    }

    void OnDisable()
    {
        RaceCentralClient.OnPlayerUpdateEvent -= UpdateUserCurrencies;
    }

    public void UpdateUserCurrencies(Player player)
    {
        CoinsText.text = player.Coins.ToString();
        TicketsText.text = player.Tickets.ToString();
        LevelText.text = PlayerProgression.CurrentLevel.ToString();
    }
}
