/*
 * Plain data record for a purchasable item's cost and coin-rate figures and its upgrade flags; the
 * constructor sets each of them to an empty or zero default.
 */
using UnityEngine;

public class BaseItemData
{

    public string Name;
    public string StaffName;
    public float Cost;
	public int MaxUpgrades = 6;
    public float CoinRate;
    public float CostIncrement;
    public float CoinRateIncrement;
    public int CoinsPerSecondUpgrade;
    public bool IsItem;
    public bool FirstUpgrade;
    public bool IsBought;

    /// <summary>
    /// IsBought is not assigned here, so it keeps the default false. MaxUpgrades gets 6 from both
    /// its initializer and this body.
    /// </summary>
    public BaseItemData()
    {
        Name = string.Empty;
        StaffName = string.Empty;
        Cost = 0f;
        CoinRate = 0f;
        CostIncrement = 0f;
        CoinRateIncrement = 0f;
		CoinsPerSecondUpgrade = 0;
		MaxUpgrades = 6;
        IsItem = false;
        FirstUpgrade = true;
    }

}
