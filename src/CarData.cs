using System;
using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// A car as the game keeps it: the saved code, skin, hat and upgrade levels of an owned car, plus
/// the display values copied from its Car when it is selected.
/// </summary>
public class CarData
{
    public string Code;
    public string Skin;
    public int HatIndex;
    public int TopSpeedUpgrade;
    public int GripUpgrade;
    public int TurnSpeedUpgrade;

    public string Name;
    public string Manufacturer;
    public string ProductionYear;
    public string Description;
    public int Cost;
    public CarClass CarClass;

    [NonSerialized]
    public GameObject HatObj;
}
