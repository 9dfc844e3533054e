/*
 * Runs car tuning for the selected car. Each of the three upgrade paths (top speed, grip, turn
 * speed) prices the next level from the car's stored level and spends coins through the currency
 * API. On a successful reply it raises that level in PlayerProgression, saves, and hands the car's
 * values back to CarSelectHandler. Levels cached by GetUpgradeValues feed the getTuned methods,
 * which scale a base stat by the TuningLevelValues entry for that level. UpdateUpgradeTextValues
 * and SetUpgradeStars redraw prices, button states and stars, and RefreshBars pushes stat values
 * to the CarStatBars of the current scene.
 */
using UnityEngine;
using DG.Tweening;
using Bellaria.Azure;
using RaceCentral.Azure;
using UnityEngine.UI;
using Bellaria;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using RaceCentral.System;

public class TuningManager : MonoBehaviour
{
    private const float MAX_LEVEL = 6;

    private static TuningManager _instance;
    /// <summary>
    /// Unity overloads == for scene objects, so a cached instance that has been destroyed also
    /// counts as null and triggers a fresh search. The getter returns null when no TuningManager
    /// exists in the scene.
    /// </summary>
    public static TuningManager instance
    {
        get
        {
            // If _instance hasn't been set yet, we grab it from the scene!
            // This will only happen the first time this reference is used.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<TuningManager>();
            }
            return _instance;
        }
    }

    private Text coinText;
    public Button TopSpeedUpgradeButton, TurnSpeedUpgradeButton, GripUpgradeButton;
    public GameObject UpgradeStarsGrip, UpgradeStarsTopspeed, UpgradeStarsTurnspeed;
    public GameObject UpgradeStarsGripRaceMenu, UpgradeStarsTopspeedRaceMenu, UpgradeStarsTurnspeedRaceMenu;
    public Sprite StarYellow, StarGold, StarWhite;
    public Text TopSpeedPriceText, GripPriceTxt,TurnSpeedPriceTxt;
    private FXHandler fxHandler;
    /// <summary>
    /// Upgrade levels of the car last passed to GetUpgradeValues, used as indexes into
    /// TuningLevelValues by the getTuned methods. They stay 0, the first entry, until that method
    /// finds a match.
    /// </summary>
    private int gripLevel, maxSpeedLevel, turnSpeedLevel;
    private bool Upgrading = false;
    // Use this for initialization
    void Start()
    {
        // Looks up FXHandler on this same GameObject; the field is null if that component is
        // absent.
        fxHandler = GetComponent<FXHandler>();
    }



    public void GetCarInfo(GameObject car)
    {
        // Running Start again refreshes the fxHandler reference.
        Start();
    }

    /// <summary>
    /// Completion handler for the top speed coin spend. It changes local data only after the server
    /// reports success; on failure it shows the error message and leaves the level untouched.
    /// </summary>
    void UpgradeTopSpeedCallback(Result<Player> player)
    {
        if (player.Success)
        {
            Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("PlayerEvent", "car_upgrade", "speed");

            // The loop has no break, so every purchased entry whose Code matches the selected car
            // is upgraded.
            for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
            {
                if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
                {
                    PlayerProgression.PurchasedCars[i].TopSpeedUpgrade++;
                    // Order matters: the level is raised first, so GetUpgradeValues caches the new
                    // level, the sound effect gets the new level, and the saved data and
                    // reselected car already include the upgrade.
                    GetUpgradeValues(PlayerProgression.PurchasedCars[i].Code);
                    MenuSoundManager.instance.PlayUpgradeFX(PlayerProgression.PurchasedCars[i].TopSpeedUpgrade);
                    DataUtils.SavePlayerData();
                    CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetCarValuesWithCarcode(GameManager.selectedCar.Code));
                }
            }
        }
        else
        {
            ErrorManager.ShowUserError(player.Error.Message, "Error");
        }
    }

    public void UpgradeTopSpeedButtonClick()
    {
        print("selectedCar: " + GameManager.selectedCar.Code);

        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                // Prices the next level from the current one. For example, with a start price of
                // 100 and a factor of 1.5, a car at level 2 pays floor(100 × 1.5²) = 225.
                int price = CalculatePrice(PlayerProgression.PurchasedCars[i].TopSpeedUpgrade, CarControl.instance.GetTopSpeedUpgradeStartPrice(),CarControl.instance.GetTopSpeedUpgradeTimer());
                print("price: " + price);
                bool classUnlocked = true;

                // The level check keeps the last reachable level at TuningLevelValues.Length - 1,
                // the last valid index, so the getTuned lookups never go out of range. With 6
                // entries, upgrades are offered from levels 0 to 4 and stop at 5.
                if (price <= PlayerProgression.Coins && PlayerProgression.PurchasedCars[i].TopSpeedUpgrade < RaceCentral.Enums.TuningLevelValues.Length - 1 && classUnlocked)
                {
                    // Turning off raycasts stops further upgrade clicks while the coin request is
                    // pending. In this class, only UpdateUpgradeTextValues turns them back on.
                    UpgradeButtonsInteractable(false);
                    RaceCentralClient.CurrencyApi.UseCoins(price, UpgradeTopSpeedCallback);
                }
                else
                {
                    // Reached both when coins are short and when this stat is already at its top
                    // level.
                    UIDialogManager.instance.ToggleShop();
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the top speed callback, applied to GripUpgrade; a failed reply returns early
    /// after showing the error.
    /// </summary>
    void UpgradeGripCallback(Result<Player> player)
    {
        if (!player.Success)
        {
            ErrorManager.ShowUserError(player.Error.Message, "Error");
            return;
        }
        Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("PlayerEvent", "car_upgrade", "grip");
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                PlayerProgression.PurchasedCars[i].GripUpgrade++;
                GetUpgradeValues(PlayerProgression.PurchasedCars[i].Code);
                MenuSoundManager.instance.PlayUpgradeFX(PlayerProgression.PurchasedCars[i].GripUpgrade);
                DataUtils.SavePlayerData();
                CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetCarValuesWithCarcode(GameManager.selectedCar.Code));
            }
        }
    }

    /// <summary>
    /// Grip counterpart of UpgradeTopSpeedButtonClick, using the grip start price and factor from
    /// CarControl.
    /// </summary>
    public void UpgradeGripButtonClick()
    {
        print("selectedCar: " + GameManager.selectedCar.Code);
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                int price = CalculatePrice(PlayerProgression.PurchasedCars[i].GripUpgrade, CarControl.instance.GetGripUpgradeStartPrice(), CarControl.instance.GetGripUpgradeTimer());
                print("price: " + price);
                bool classUnlocked = true;

                if (price <= PlayerProgression.Coins && PlayerProgression.PurchasedCars[i].GripUpgrade < RaceCentral.Enums.TuningLevelValues.Length - 1 && classUnlocked)
                {
                    UpgradeButtonsInteractable(false);
                    RaceCentralClient.CurrencyApi.UseCoins(price, UpgradeGripCallback);
                }
                else
                {
                    UIDialogManager.instance.ToggleShop();
                }

            }
        }
    }

    /// <summary>
    /// Same flow as the other callbacks, applied to TurnSpeedUpgrade.
    /// </summary>
    void UpgradeTurnSpeedCallback(Result<Player> player)
    {
        if (!player.Success)
        {
            ErrorManager.ShowUserError(player.Error.Message, "Error");
            return;
        }
        Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("PlayerEvent", "car_upgrade", "turn");
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade++;
                GetUpgradeValues(PlayerProgression.PurchasedCars[i].Code);
                MenuSoundManager.instance.PlayUpgradeFX(PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade);
                DataUtils.SavePlayerData();
                CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetCarValuesWithCarcode(GameManager.selectedCar.Code));
            }
        }
    }

    /// <summary>
    /// Turn speed counterpart of UpgradeTopSpeedButtonClick, using the turn start price and factor
    /// from CarControl.
    /// </summary>
    public void UpgradeTurnSpeedButtonClick()
    {
        print("selectedCar: " + GameManager.selectedCar.Code);
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                int price = CalculatePrice(PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade, CarControl.instance.GetTurnUpgradeStartPrice(), CarControl.instance.GetTurnUpgradeTimer());
                print("price: " + price);
                bool classUnlocked = true;

                if (price <= PlayerProgression.Coins && PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade < RaceCentral.Enums.TuningLevelValues.Length - 1 && classUnlocked)
                {
                    UpgradeButtonsInteractable(false);
                    RaceCentralClient.CurrencyApi.UseCoins(price, UpgradeTurnSpeedCallback);
                }
                else
                {
                    UIDialogManager.instance.ToggleShop();
                }

            }
        }
    }

    /// <summary>
    /// Geometric pricing: level 0 costs the start price, and level n costs the start price times
    /// the factor to the power n, rounded down. With the defaults the start price is 0, so every
    /// level costs 0.
    /// </summary>
    int CalculatePrice(int paramlevel, int paramStartPrice = 0, float paramPriceTimer = 1)
    {
        int price = 0;

        if(paramlevel ==0)
        {
            price = paramStartPrice;
        }
        else
        {
            // Floor then cast truncates fractions. For example, 100 × 1.5³ = 337.5 becomes 337.
            price = (int)Mathf.Floor(paramStartPrice * Mathf.Pow(paramPriceTimer, paramlevel));
        }
        return price;
    }

    /// <summary>
    /// Multiplies the base value by the TuningLevelValues entry at the cached grip level.
    /// </summary>
    public float getTunedGripValue(float paramOrginalValue)
    {
        return paramOrginalValue * RaceCentral.Enums.TuningLevelValues[gripLevel];
    }

    public float getTunedMaxSpeedValue(float paramOrginalValue)
    {
        return paramOrginalValue * RaceCentral.Enums.TuningLevelValues[maxSpeedLevel];
    }
    /// <summary>
    /// In visual mode the value is divided instead of multiplied. With a multiplier of 1.25, a base
    /// of 10 gives 12.5 normally and 8 in visual mode.
    /// </summary>
    public float getTunedTurnSpeedValue(float paramOrginalValue, bool paramIsVisual=false)
    {
        if(paramIsVisual)
        {
            return paramOrginalValue / RaceCentral.Enums.TuningLevelValues[turnSpeedLevel];
        }
        return paramOrginalValue * RaceCentral.Enums.TuningLevelValues[turnSpeedLevel];
    }

    /// <summary>
    /// Copies the three upgrade levels of the matching purchased car into the cache. If no car
    /// matches, the previous values stay in place.
    /// </summary>
    public void GetUpgradeValues(string paramCarName)
    {
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (paramCarName.Equals(PlayerProgression.PurchasedCars[i].Code))
            {
                gripLevel = PlayerProgression.PurchasedCars[i].GripUpgrade;
                maxSpeedLevel = PlayerProgression.PurchasedCars[i].TopSpeedUpgrade;
                turnSpeedLevel = PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade;
            }
        }
    }

    /// <summary>
    /// Toggles raycastTarget on each button's Image rather than Button.interactable, so clicks are
    /// blocked without changing how the buttons look.
    /// </summary>
    void UpgradeButtonsInteractable(bool paramValue)
    {
        TopSpeedUpgradeButton.GetComponent<Image>().raycastTarget = paramValue;
        GripUpgradeButton.GetComponent<Image>().raycastTarget = paramValue;
        TurnSpeedUpgradeButton.GetComponent<Image>().raycastTarget = paramValue;
    }

    /// <summary>
    /// Resets colors and raycasts first, then fills in each stat from the selected car's levels.
    /// Buttons below the top level become interactable only while RaceCentralClient.CurrentPlayer
    /// is set.
    /// </summary>
    public void UpdateUpgradeTextValues(Player value)
    {

        bool carExist = false;
        TopSpeedPriceText.color = Color.white;
        GripPriceTxt.color = Color.white;
        TurnSpeedPriceTxt.color = Color.white;
        UpgradeButtonsInteractable(true);

        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                carExist = true;
                int topSpeedLevel = PlayerProgression.PurchasedCars[i].TopSpeedUpgrade;
                int gripCarLevel = PlayerProgression.PurchasedCars[i].GripUpgrade;
                int turnCarLevel = PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade;

                int topSpeedPrice = CalculatePrice(topSpeedLevel, CarControl.instance.GetTopSpeedUpgradeStartPrice(), CarControl.instance.GetTopSpeedUpgradeTimer());
                int gripPrice = CalculatePrice(gripCarLevel, CarControl.instance.GetGripUpgradeStartPrice(), CarControl.instance.GetGripUpgradeTimer());
                int turnSpeedPrice = CalculatePrice(turnCarLevel, CarControl.instance.GetTurnUpgradeStartPrice(), CarControl.instance.GetTurnUpgradeTimer());

                // set top speed upgrade
                if (topSpeedLevel < RaceCentral.Enums.TuningLevelValues.Length - 1)
                {
                    TopSpeedPriceText.text = topSpeedPrice.ToString();
                    if (RaceCentralClient.CurrentPlayer != null)
                    {
                        TopSpeedPriceText.color = Color.white;
                        TopSpeedUpgradeButton.interactable = true;
                    }
                }
                else
                {
                    // At the top level the price is replaced by text and the button is disabled
                    // whether or not a player is signed in.
                    TopSpeedPriceText.text = "MAXED OUT";
                    TopSpeedUpgradeButton.interactable = false;
                }

                // set grip upgrade
                if (gripCarLevel < RaceCentral.Enums.TuningLevelValues.Length - 1)
                {
                    GripPriceTxt.text = gripPrice.ToString();
                    if (RaceCentralClient.CurrentPlayer != null)
                    {
                        GripPriceTxt.color = Color.white;
                        GripUpgradeButton.interactable = true;
                    }
                }
                else
                {
                    GripPriceTxt.text = "MAXED OUT";
                    GripUpgradeButton.interactable = false;
                }

                // set turn upgrade
                if(turnCarLevel < RaceCentral.Enums.TuningLevelValues.Length - 1)
                {
                    TurnSpeedPriceTxt.text = turnSpeedPrice.ToString();
                    if (RaceCentralClient.CurrentPlayer != null)
                    {
                        TurnSpeedPriceTxt.color = Color.white;
                        TurnSpeedUpgradeButton.interactable = true;
                    }
                }
                else
                {
                    TurnSpeedPriceTxt.text = "MAXED OUT";
                    TurnSpeedUpgradeButton.interactable = false;
                }

            }
        }
        // A car that is not among the purchased cars shows dashes and gets no usable upgrade
        // buttons.
        if (!carExist)
        {

            TopSpeedPriceText.text = "-";
            GripPriceTxt.text = "-";
            TurnSpeedPriceTxt.text = "-";
            TopSpeedUpgradeButton.interactable = false;
            TurnSpeedUpgradeButton.interactable = false;
            GripUpgradeButton.interactable = false;
        }
        // The stars are redrawn after the text, from the same stored levels.
        SetUpgradeStars();
    }

    public void SetUpgradeStars()
    {
        // Levels default to 0, so a car that is not owned shows every star as not upgraded.
        int gripUpgradeLevel = 0, topspeedUpgradeLevel = 0, turnspeedUpgradeLevel = 0;

        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (PlayerProgression.PurchasedCars[i].Code.Equals(GameManager.selectedCar.Code))
            {
                gripUpgradeLevel = PlayerProgression.PurchasedCars[i].GripUpgrade;
                topspeedUpgradeLevel = PlayerProgression.PurchasedCars[i].TopSpeedUpgrade;
                turnspeedUpgradeLevel = PlayerProgression.PurchasedCars[i].TurnSpeedUpgrade;
            }
        }
        // Stars are only redrawn while the garage menu is the current window.
        if (GameManager.CurrentWindow == RaceCentral.Enums.Window.GarageMenu)
        {
            // GetComponentsInChildren also returns an Image on the parent object itself, so the
            // star count equals every Image found under each group.
            Image[] starListGrip = UpgradeStarsGrip.GetComponentsInChildren<Image>();
            Image[] starListTopSpeed = UpgradeStarsTopspeed.GetComponentsInChildren<Image>();
            Image[] starListTurnSpeed = UpgradeStarsTurnspeed.GetComponentsInChildren<Image>();

            for (int i = 0; i < starListGrip.Length; i++)
            {
                // Stars below the level are gold and the rest yellow. At level 2, stars 0 and 1
                // are gold.
                if (i < gripUpgradeLevel)
                {
                    starListGrip[i].sprite = StarGold;
                }
                else
                {
                    starListGrip[i].sprite = StarYellow;
                }
            }

            for (int j = 0; j < starListTopSpeed.Length; j++)
            {
                if (j < topspeedUpgradeLevel)
                {
                    starListTopSpeed[j].sprite = StarGold;
                }
                else
                {
                    starListTopSpeed[j].sprite = StarYellow;
                }
            }
            for (int k = 0; k < starListTurnSpeed.Length; k++)
            {
                if (k < turnspeedUpgradeLevel)
                {
                    starListTurnSpeed[k].sprite = StarGold;
                }
                else
                {
                    starListTurnSpeed[k].sprite = StarYellow;
                }
            }
        }
    }
    /// <summary>
    /// Clears the Upgrading flag after pushing values. The track editor has its own stat bar panel;
    /// other scenes use the race menu and garage menu panels.
    /// </summary>
    public void RefreshBars(float paramTopSpeed, float paramTurnSpeed, float paramGrip)
    {
        if (GameManager.CurrentScene == RaceCentral.Enums.Scene.TrackEditor)
        {
            // CarStatBars.SetBar takes turn speed first, so the arguments are passed in a
            // different order from this method's parameters.
            TrackEditorUIManager.instance.gameObject.GetComponent<CarStatBars>().SetBar(paramTurnSpeed, paramTopSpeed, paramGrip);
            Upgrading = false;
        }
        else
        {
            UIManager.instance.RaceMenuUI.GetComponent<CarStatBars>().SetBar(paramTurnSpeed, paramTopSpeed, paramGrip);
            // Both the race menu and the garage menu show the stat bars, so both are updated.
            UIManager.instance.Menus[Constants.GARAGE_MENU].GetComponent<CarStatBars>().SetBar(paramTurnSpeed, paramTopSpeed, paramGrip);
            Upgrading = false;
        }
    }

    /// <summary>
    /// A tuning level is unlocked only when it is strictly below the class level from
    /// PlayerProgression. A class level of 3 unlocks tuning levels 0 to 2, and a class level of 0
    /// unlocks none.
    /// </summary>
    bool IsTuningUnlock(int paramTuningLevel, RaceCentral.Enums.CarClass paramClass)
    {
        bool unlocked = false;
        int classLevel = PlayerProgression.GetClassLevel(paramClass);

        if (paramTuningLevel < classLevel)
        {
            unlocked = true;
        }

        return unlocked;
    }
}
