using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Bellaria.AnalyticsSystem;
using Bellaria.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.Azure;
using static RaceCentral.Enums;
using RaceCentral.System;

/// <summary>
/// Coins methods for handling unlocking cars and setting there values for menu.
/// </summary>
public class CarSelectHandler : MonoBehaviour
{
    private static CarSelectHandler _instance;

    /// <summary>
    /// CC is found on first use in SetCarValues, so SelectCar must not read it before SetCarValues
    /// has run.
    /// </summary>
    private CarControl CC;
    private int CurrentHat = 0;

    public GameObject[] Locks;

    public Car[] CarValues;
    public Material BlackCarMaterial;

    public GameObject[] Hats;

    public GameObject CarPreviewLock;

    public static CarSelectHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CarSelectHandler>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// If the selected car has been bought, load it into the game and make it the choosen one.
    /// If it's not yet bought and we have enough coins, buy it and load it into the game.
    /// Else if we don't have enough coins, open the coin shop to buy more.
    /// </summary>
    public void BuyCar()
    {
        //We select car in progression by taking the last char from the car code and read the number.

        int SelectedCarindex = int.Parse(GameManager.selectedCar.Code.Substring(GameManager.selectedCar.Code.Length - 1)) - 1;
        //If the current selected car is in the player progression, it means it has already been bought
        for (int j = 0; j < PlayerProgression.PurchasedCars.Count; j++)
        {
            // An owned car is only selected and saved here; no coins are charged.
            if (GameManager.selectedCar.Code.Equals(PlayerProgression.PurchasedCars[j].Code))
            {
                SelectCar(GetCarValuesWithCarcode(GameManager.selectedCar.Code));
                PlayerProgression.LastUsedCar = GameManager.selectedCar.Code;
                DataUtils.SavePlayerData();
                UIManager.instance.GarageMenuUI.CheckBuyButtonText(GameManager.selectedCar.Code, GameManager.selectedCar.Cost);
                return;
            }
        }
        //If we don't have enough coins, open the coin shop.Otherwise load the new parameters into the game and save it
        if (PlayerProgression.Coins >= GameManager.selectedCar.Cost)
        {
            // The code is copied before the server call so the callback adds the car that was
            // being bought even if the selection changes while waiting.
            string boughtCarCode = GameManager.selectedCar.Code;

            //spend the coins for the new car price, the car is added once the server has charged them
            RaceCentralClient.CurrencyApi.UseCoins(GameManager.selectedCar.Cost, result =>
            {
                if (result.Success)
                {
                    // The car is added only after the server reports success; on failure the coins
                    // stay and nothing is added.
                    AddPurchasedCar(boughtCarCode);
                }
                CarBoughtCallback(result);
            });
        }
        else
        {
            //open the shop where player can buy more coins
            UIDialogManager.instance.ToggleShop();
        }
        // This runs right after the request is sent, before the callback, so the button shows the
        // state from before the purchase.
        UIManager.instance.GarageMenuUI.CheckBuyButtonText(GameManager.selectedCar.Code, GameManager.selectedCar.Cost);

    }

    private void AddPurchasedCar(string paramCarcode)
    {
        // The check skips adding a second entry for a car that is already owned, but the save and
        // UI refresh below still run.
        if (!PlayerProgression.PurchasedCars.Any(x => x.Code.Equals(paramCarcode)))
        {
            //add the new car to player progression file.
            CarData newData = new CarData();
            newData.Code = paramCarcode;
            newData.Skin = "Default";
            newData.GripUpgrade = 0;
            newData.TopSpeedUpgrade = 0;
            newData.TurnSpeedUpgrade = 0;

            PlayerProgression.PurchasedCars.Add(newData);

            //order new car list to original car list order.
            PlayerProgression.PurchasedCars = PlayerProgression.PurchasedCars.OrderBy(x => x.Code).ToList();
        }

        //Save the player data.
        DataUtils.SavePlayerData();

        //the first car is owned so player can now start the race
        UIManager.instance.PlayButton.interactable = true;

        //since we have bought a new car...
        UpdateCarsMaterials();

        //load the values of the car into the game
        SelectCar(GetCarValuesWithCarcode(paramCarcode));
        UIManager.instance.GarageMenuUI.CheckBuyButtonText(GameManager.selectedCar.Code, GameManager.selectedCar.Cost);
    }

    /// <summary>
    /// This reads GameManager.selectedCar when the callback fires, and AddPurchasedCar has already
    /// selected the bought car by then.
    /// </summary>
    private void CarBoughtCallback(Result<Player> result)
    {
        if (result.Success)
        {
            // Analytics fire only on a successful charge, so a failed charge sends no event.
            CustomAnalyticEvents.SendCustomData("PlayerEvent","car_bought",GameManager.selectedCar.Code);
        }
    }

    /// <summary>
    /// Load the new car parameters into the game.
    /// </summary>
    /// <param name="CarValues">The new car parameters</param>
    public void SelectCar(Car CarValues)
    {
        bool hasCar = false;
        //Check if the car is purchased first
        for (int k = 0; k < PlayerProgression.PurchasedCars.Count; k++)
        {
            //if the car has been purchased
            if (PlayerProgression.PurchasedCars[k].Code == CarValues.CarCode)
            {
                //Update the car values
                hasCar = true;
                SetCarValues(CarValues);
                // The owned car's saved hat is loaded so Hats[CurrentHat] below reflects its
                // choice.
                CurrentHat = PlayerProgression.PurchasedCars[k].HatIndex;
                //Apply the skin that player has selected
                for (int i = 0; i < CarValues.getSkin().Length; i++)
                {
                    // If no skin matches the saved skin name, the previous skin stays selected.
                    if (CC.getCarSkin(i).name.Equals(PlayerProgression.PurchasedCars[k].Skin))
                    {
                        GameManager.selectedCarSkin = CC.getCarSkin(i);
                        GameManager.selectedCar.Skin = CC.getCarSkin(i).name;
                    }
                }
                //Change the menu showcase car body to purchased one
                UIManager.instance.SetSelectCar(CarValues.getCarBody());

            }
        }
        //Update the game variables anyway
        PlayerProgression.LastUsedCar = CarValues.CarCode;

        GameManager.selectedCar.Code = CarValues.CarCode;
        GameManager.selectedCar.Manufacturer = CarValues.Manufacturer;
        GameManager.selectedCar.ProductionYear = CarValues.ProductionYear;
        GameManager.selectedCar.Name = CarValues.CarName;
        GameManager.selectedCar.Description = CarValues.Description;
        GameManager.selectedCar.Cost = CarValues.GetCarPrice();
        GameManager.selectedCar.CarClass = CarValues.CarClass;
        // For a car that is not owned, CurrentHat keeps its value from the last owned car.
        GameManager.selectedCar.HatObj = Hats[CurrentHat];
        if (hasCar)
        {
            
            // Owned cars show the tuned values already loaded into CC.
            TuningManager.instance.RefreshBars(CC.getDEF_DRIFT_SPEED(), CC.getCarTurnSpeedMax(), CC.getDEF_NORMAL_SPEED() + CC.getCarSpeedNormalMin());
            UIManager.instance.GarageMenuUI.ToggleBuyButton(hasCar);
        }
        else
        {
            // Cars that are not owned show base values scaled by the level-0 tuning factor,
            // because CC was not updated for them.
            TuningManager.instance.RefreshBars(CarValues.getDEF_DRIFT_SPEED() * RaceCentral.Enums.TuningLevelValues[0], CarValues.getCarTurnSpeedMax() * RaceCentral.Enums.TuningLevelValues[0], (CarValues.getDEF_NORMAL_SPEED() + CarValues.getCarSpeedNormalMin()) * RaceCentral.Enums.TuningLevelValues[0]);
            UIManager.instance.GarageMenuUI.ToggleBuyButton(!hasCar);
        }
        TuningManager.instance.UpdateUpgradeTextValues(new Player());

        if (GameManager.CurrentWindow == Window.GarageMenu)
        {
            // Rebuilding the preview also calls SetHat through RefreshPreview.
            GaragePreviewHandler.instance.RefreshPreview(GetCarBodyWithCode(GameManager.selectedCar.Code));
            UIManager.instance.GarageMenuUI.CheckBuyButtonText(GameManager.selectedCar.Code, GameManager.selectedCar.Cost);
        }

    }
    public void NextHat()
    {
        CurrentHat++;
        SetHat();
    }
    public void SetHat()
    {
        if (GameManager.CurrentWindow == Window.GarageMenu)
        {
            Transform[] trans = GaragePreviewHandler.instance.GetPreviewTransform().GetComponentsInChildren<Transform>();
            Debug.Log("Hat: " + CurrentHat);
            Transform SpecialObjectTransform;
            // An index past the end of Hats wraps to 0, so NextHat cycles through the hats and
            // back to no hat.
            if (CurrentHat >= Hats.Length || CurrentHat == 0)
            {
                CurrentHat = 0;
                for (int j = 0; j < PlayerProgression.PurchasedCars.Count; j++)
                {
                    if (PlayerProgression.PurchasedCars[j].Code == GameManager.selectedCar.Code)
                    {
                        // Only the in-memory progression is changed here; nothing is saved in this
                        // method.
                        PlayerProgression.PurchasedCars[j].HatIndex = CurrentHat;

                    }
                }
                for (int i = 0; i < trans.Length; i++)
                {
                    if (trans[i].name.Equals("Special"))
                    {
                        SpecialObjectTransform = trans[i];

                        if (SpecialObjectTransform.transform.childCount > 0)
                        {
                            for (int child = 0; child < SpecialObjectTransform.transform.childCount; child++)
                            {
                                Destroy(SpecialObjectTransform.GetChild(child).gameObject);
                            }
                        }
                    }
                }
                GameManager.selectedCar.HatObj = null;
            }
            else
            {
                for (int j = 0; j < PlayerProgression.PurchasedCars.Count; j++)
                {
                    if (PlayerProgression.PurchasedCars[j].Code == GameManager.selectedCar.Code)
                    {
                        PlayerProgression.PurchasedCars[j].HatIndex = CurrentHat;

                    }
                }
                for (int i = 0; i < trans.Length; i++)
                {
                    if (trans[i].name.Equals("Special"))
                    {
                        SpecialObjectTransform = trans[i];

                        if (SpecialObjectTransform.transform.childCount > 0)
                        {
                            for (int child = 0; child < SpecialObjectTransform.transform.childCount; child++)
                            {
                                Destroy(SpecialObjectTransform.GetChild(child).gameObject);
                            }
                        }

                        // Hats[0] is never instantiated, because index 0 is handled as no hat
                        // above.
                        GameObject cilinder = Instantiate(Hats[CurrentHat]);
                        cilinder.transform.SetParent(SpecialObjectTransform.transform);
                        cilinder.transform.localPosition = new Vector3(0, 0, 0);
                        cilinder.transform.localScale = new Vector3(1, 1, 1);
                        cilinder.transform.localRotation = new Quaternion(1, 0, 0, 0);

                        GameManager.selectedCar.HatObj = Hats[CurrentHat];
                    }

                }
            }
        }
        
    }
    /// <summary>
    /// Updates the lock of each car according to the progression file,
    /// so bought cars are shown unlocked everytime the garage is loaded.
    /// </summary>
    public void UpdateCarsMaterials()
    {
        for (int i = 0; i < CarValues.Length; i++)
        {
            for (int k = 0; k < PlayerProgression.PurchasedCars.Count; k++)
            {
                if (CarValues[i].CarCode.Equals(PlayerProgression.PurchasedCars[k].Code))
                {
                    // Forcing k to Count ends the inner loop, so the lock is not turned back on by
                    // a later entry that does not match.
                    Locks[i].SetActive(false);
                    k = PlayerProgression.PurchasedCars.Count;
                }
                else
                    Locks[i].SetActive(true);
            }

        }
    }
    private void setCarSkinInMenu(Car paramCar,int paramcarIndex,int paramPurchasedCarIndex)
    {
        for (int i = 0; i < paramCar.getSkin().Length; i++)
        {
            if (paramCar.getSkin()[i].name.Equals(PlayerProgression.PurchasedCars[paramPurchasedCarIndex].Skin))
            {
            }
        }
    }
    public void ChangeTexture()
    {
        
    }
    /// <summary>
    /// Gets the last selected car from the player progression file
    /// </summary>
    /// <returns>The last used car</returns>
    public Car GetLastUsedCar()
    {
        for (int i = 0; i < CarValues.Length; i++)
        {
            if (CarValues[i].CarCode.Equals(PlayerProgression.LastUsedCar))
            {
                return CarValues[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Gets the index of the last used car from the player progression file
    /// </summary>
    /// <returns>The last used cars index</returns>
    public int GetLastUsedCarIndex()
    {
        for (int i = 0; i < CarValues.Length; i++)
        {
            if (CarValues[i].CarCode.Equals(PlayerProgression.LastUsedCar))
            {
                return i;
            }
        }
        // Returns 0 when no car matches, which is the same value as a real match on the first car.
        return 0;
    }
    /// <summary>
    /// Returns the car values in the car values array with selected index
    /// </summary>
    /// <param name="paramIndex">The index of the car in car values array</param>
    /// <returns>The selected car values</returns>
    public Car GetCarValuesWithIndex(int paramIndex)
    { 
        return CarValues[paramIndex];
    }
    public Car GetCarValuesWithCarcode(string paramCarcode)
    {
        for (int k = 0; k < CarValues.Length; k++)
        {
            if (CarValues[k].CarCode.Equals(paramCarcode))
            {
                return CarValues[k];
            }
        }
        return null;
    }
    private int GetPurchasedCarIndex(string paramCarcode)
    {
        for (int m = 0; m < PlayerProgression.PurchasedCars.Count; m++)
        {
            if (PlayerProgression.PurchasedCars[m].Code.Equals(paramCarcode))
            {
                return m;
            }
        }
        // Returns 0 when no owned car matches, which is the same value as a real match on the
        // first owned car.
        return 0;
    }
    public GameObject[] GetPurchasedCarBodys()
    {
        GameObject[] bodyArray = new GameObject[PlayerProgression.PurchasedCars.Count];
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            Car car = GetCarValuesWithCarcode(PlayerProgression.PurchasedCars[i].Code);
            // This throws if an owned code is not in CarValues, because GetCarValuesWithCarcode
            // returns null.
            bodyArray[i] = car.getCarBody();
        }
        return bodyArray;
    }
    public GameObject GetCarBodyWithCode(string paramCode)
    {
        GameObject body;
        Car car = GetCarValuesWithCarcode(paramCode);
        body = car.getCarBody();

        Debug.Log("carbody: " + body.name);

        return body;
    }
    /// <summary>
    /// Gets the total number of cars in the game.
    /// </summary>
    /// <returns>The total amount of cars in the system</returns>
    public int GetTotalNumOfCars()
    {
        return CarValues.Length;
    }
    /// <summary>
    /// Sets the player selected car's parameters in to the game,
    /// Saves the player selected car and the car skin into the player progression file
    /// Updates the menu to contain the player selected cars body
    /// </summary>
    /// <param name="CarValues">The new selected Car.</param>
    public void SetCarValues(Car CarValues)
    {
        if (CC == null)
        {
            CC = GameObject.Find("GameManager").GetComponent<CarControl>();
        }

        // Upgrade levels must load before any getTuned call below, since those calls scale by the
        // loaded car's upgrades.
        TuningManager.instance.GetUpgradeValues(CarValues.CarCode);

        //Save values to game variables
        CC.setCarBody(CarValues.getCarBody());
        CC.setCarSkin(CarValues.getSkin());
        CC.setAcceleration_speed(TuningManager.instance.getTunedGripValue(CarValues.getAcceleration_speed()));
        CC.setCarDriftSpeed(TuningManager.instance.getTunedMaxSpeedValue(CarValues.getCarDriftSpeed()));
        CC.setCarSpeedNormalMin(TuningManager.instance.getTunedGripValue(CarValues.getCarSpeedNormalMin()));
        CC.setCarTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getCarTurnSpeed(), false));
        CC.setCarTurnSpeedChange(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getCarTurnSpeedChange(),false));
        CC.setCarTurnSpeedMax(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getCarTurnSpeedMax(),false));
        CC.setDEF_DRIFT_SPEED (TuningManager.instance.getTunedMaxSpeedValue(CarValues.getDEF_DRIFT_SPEED()));
        CC.setDEF_NORMAL_SPEED(TuningManager.instance.getTunedGripValue(CarValues.getDEF_NORMAL_SPEED()));
        CC.setDEF_NORMAL_TURN_SPEED(CarValues.getDEF_NORMAL_TURN_SPEED());
        CC.setDriftSmokeTime(CarValues.getDriftSmokeTime());
        CC.setDriftTurnAcceleration(CarValues.getDriftTurnAcceleration());
        CC.setDriftTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getDriftTurnSpeed(),false));
        CC.setNormalTurnSpeedDrop(CarValues.getNormalTurnSpeedDrop());
        CC.setsandSlowAcceleration(CarValues.getsandSlowAcceleration());
        CC.setsandSlowDriftSpeed(CarValues.getsandSlowDriftSpeed());
        CC.setsandSlowNormalSpeed(CarValues.getsandSlowNormalSpeed());
        CC.setsandSlowTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getsandSlowTurnSpeed(),false));
        CC.setTrimSlowNormalSpeed(TuningManager.instance.getTunedGripValue(CarValues.getTrimSlowNormalSpeed()));
        CC.setTrimTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getTrimTurnSpeed(),false));
        CC.setMaxSpeedMeterValue(CarValues.getMaxSpeedMeterValue());
        CC.setGravelAcceleration(TuningManager.instance.getTunedGripValue(CarValues.getGravelAcceleration()));
        CC.setGravelDriftSpeed(TuningManager.instance.getTunedMaxSpeedValue(CarValues.getGravelDriftSpeed()));
        CC.setGravelNormalSpeed(TuningManager.instance.getTunedGripValue(CarValues.getGravelNormalSpeed()));
        CC.setGravelTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getGravelTurnSpeed(), false));
        CC.setGrassDriftSpeed(TuningManager.instance.getTunedMaxSpeedValue(CarValues.getGrassDriftSpeed()));
        CC.setGrasslAcceleration(TuningManager.instance.getTunedGripValue(CarValues.getGrasslAcceleration()));
        CC.setGrassNormalSpeed(TuningManager.instance.getTunedGripValue(CarValues.getGrassNormalSpeed()));
        CC.setGrassTurnSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.getGrassTurnSpeed(), false));
        CC.SetEngineSound(CarValues.EngineSound);
        CC.SetMinRPM(CarValues.GetMinRPM());
        // The true flag sets these body-rotation and shake values apart from the other turn
        // values, which pass false.
        CC.SetCarBodyRotateSpeed(TuningManager.instance.getTunedTurnSpeedValue(CarValues.GetCarBodyRotateSpeed(),true));
        CC.SetCarBodyRotateMax(TuningManager.instance.getTunedTurnSpeedValue(CarValues.GetCarBodyRotateMax(),true));
        CC.SetOffroadShake(TuningManager.instance.getTunedTurnSpeedValue(CarValues.GetOffroadShake(),true));
        CC.SetOffroadShakeTrim(TuningManager.instance.getTunedTurnSpeedValue(CarValues.GetOffroadShakeTrim(),true));
        CC.SetTopSpeedUpgradeStartPrice(CarValues.GetTopSpeedUpgradeStartPrice());
        CC.SetTopSpeedUpgradeTimer(CarValues.GetTopSpeedUpgradeTimer());
        CC.SetGripUpgradeStartPrice(CarValues.GetGripUpgradeStartPrice());
        CC.SetGripUpgradeTimer(CarValues.GetGripUpgradeTimer());
        CC.SetTurnUpgradeStartPrice(CarValues.GetTurnUpgradeStartPrice());
        CC.SetTurnUpgradeTimer(CarValues.GetTurnUpgradeTimer());
        // This writes the same fields as SelectCar, so either entry point leaves
        // GameManager.selectedCar in the same state.
        PlayerProgression.LastUsedCar = CarValues.CarCode;

        GameManager.selectedCar.Code = CarValues.CarCode;
        GameManager.selectedCar.Manufacturer = CarValues.Manufacturer;
        GameManager.selectedCar.ProductionYear = CarValues.ProductionYear;
        GameManager.selectedCar.Name = CarValues.CarName;
        GameManager.selectedCar.Description = CarValues.Description;
        GameManager.selectedCar.Cost = CarValues.GetCarPrice();
        GameManager.selectedCar.CarClass = CarValues.CarClass;
    }
    /// <summary>
    /// Highlights and makes the currently selected car interactable. Rest of the buttons will be grayed.
    /// </summary>
    public void HighlightSelectedCar()
    {
        for (int j = 0; j < CarValues.Length; j++)
        {
            if (CarValues[j].CarCode.Equals(GameManager.selectedCar.Code))
            {
                CarValues[j].gameObject.transform.parent.GetComponent<Button>().interactable = true;
                CarValues[j].gameObject.transform.parent.GetComponent<Image>().color = Color.green;
                Locks[j].SetActive(false);
            }
            else
            {
                bool purchased = false;
                for (int k = 0; k < PlayerProgression.PurchasedCars.Count; k++)
                {
                    if (PlayerProgression.PurchasedCars[k].Code.Equals(CarValues[j].CarCode))
                    {
                        CarValues[j].gameObject.transform.parent.GetComponent<Button>().interactable = true;
                        CarValues[j].gameObject.transform.parent.GetComponent<Image>().color = Color.white;
                        Locks[j].SetActive(false);
                        purchased = true;
                    }
                    else if (!purchased)
                    {
                        CarValues[j].gameObject.transform.parent.GetComponent<Button>().interactable = false;
                        CarValues[j].gameObject.transform.parent.GetComponent<Image>().color = Color.grey;
                        Locks[j].SetActive(true);
                    }
                }
            }
        }
    }
}
