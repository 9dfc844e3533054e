using UnityEngine;
using UnityEngine.UI;
using RaceCentral.Azure;
using static RaceCentral.Enums;

/// <summary>
/// The garage panels and the buy/select button of the car on show.
/// </summary>
public class GarageMenuUI : MonoBehaviour
{
    public GameObject CarBar;
    public GameObject CarPreviewPanel;
    public GameObject UpgradePanels;

    public Button BuyButton;
    public Text BuyButtonText;
    public Text PriceText;

    public void ToggleBuyButton(bool value)
    {
        BuyButton.gameObject.SetActive(value);
    }

    /// <summary>
    /// An owned car offers Select (Selected when it is the car in use); any other car shows its
    /// price, in red while the player cannot afford it.
    /// </summary>
    public void CheckBuyButtonText(string carCode, int cost)
    {
        bool owned = false;
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code == carCode)
                owned = true;
        }

        if (owned)
        {
            BuyButtonText.text = carCode == PlayerProgression.LastUsedCar ? SELECTED : SELECT;
            PriceText.text = string.Empty;
        }
        else
        {
            BuyButtonText.text = BUY;
            PriceText.text = cost.ToString();
            PriceText.color = RaceCentralClient.IsLoggedIn && PlayerProgression.Coins >= cost ? Color.white : Color.red;
        }
    }
}
