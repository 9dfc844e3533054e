/*
 * Holds the player's saved progress (game time, owned cars, last chosen car and the track-editor
 * block list) and builds a complete default state when constructed. The constructor adds one
 * default car, selects it as the last used car, and fills the block list through
 * SetDefaultTrackBlocks, which calls setBlock once for each entry. DataUtils aliases this type as
 * PlayerData, stores it as the persisted record, and falls back to a new instance when saved data
 * is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseData
{
	public float GameTime;
    public string LastUsedCar;
    public List<CarData> PurchasedCars;
    public List<TrackBlockData> TrackeditorBlocks;

    /// <summary>
    /// Every new instance is a full default save. Code that creates a BaseData only to read one
    /// default, as DataUtils.SetData does, still builds the whole block list.
    /// </summary>
    public BaseData()
    {
        GameTime = 0;

        PurchasedCars = new List<CarData>();
        PurchasedCars.Add(GetDefaultCar());

        // This matches the Code set in GetDefaultCar, so the last used car names a car that is in
        // PurchasedCars.
        LastUsedCar = "Street1";

        TrackeditorBlocks = new List<TrackBlockData>();
        SetDefaultTrackBlocks();
    }

    /// <summary>
    /// Appends one entry with no duplicate check, so the list order is the order of the calls.
    /// </summary>
    private void setBlock(int paramCode , int paramType, int paramOwn){

        TrackBlockData Block = new TrackBlockData();

        Block.Code = paramCode;
        Block.Type = paramType;
        Block.Own = paramOwn;

        TrackeditorBlocks.Add( Block );

    }

    /// <summary>
    /// Builds a new CarData on each call, so callers can add it to a list without sharing one
    /// object between lists.
    /// </summary>
    public CarData GetDefaultCar()
    {
        var newCar = new CarData();
        newCar.Code = "Street1";
        newCar.Skin = "Default";
        newCar.GripUpgrade = 0;
        newCar.TopSpeedUpgrade = 0;
        newCar.TurnSpeedUpgrade = 0;
        newCar.HatIndex = 0;

        return newCar;
    }

    /// <summary>
    /// Adds 58 entries in total: codes 0–21 with Type 0, codes 0–13 with Type 2, and codes 0–21
    /// with Type 1, so each (Code, Type) pair occurs once. In Types 0 and 1, Own is 0 for code 0,
    /// 200 for codes 1–3 and 1 otherwise. Every Type 2 entry has Own 1.
    /// </summary>
    private void SetDefaultTrackBlocks(){

        //1st
        setBlock(0,0,0);
        setBlock(1,0,200);
        setBlock(2,0,200);
        setBlock(3,0,200);
        setBlock(4,0,1);
        setBlock(5,0,1);
        setBlock(6,0,1);
        setBlock(7,0,1);
        setBlock(8,0,1);
        setBlock(9,0,1);
        setBlock(10,0,1);
        setBlock(11,0,1);
        setBlock(12,0,1);
        setBlock(13,0,1);
        setBlock(14,0,1);
        setBlock(15,0,1);
        setBlock(16,0,1);
        setBlock(17,0,1);
        setBlock(18,0,1);
        setBlock(19,0,1);
        setBlock(20,0,1);
        setBlock(21,0,1);
        
        //2nd
        setBlock(0,2,1);
        setBlock(1,2,1);
        setBlock(2,2,1);
        setBlock(3,2,1);
        setBlock(4,2,1);
        setBlock(5,2,1);
        setBlock(6,2,1);
        setBlock(7,2,1);
        setBlock(8,2,1);
        setBlock(9,2,1);
        setBlock(10,2,1);
        setBlock(11,2,1);
        setBlock(12,2,1);
        setBlock(13,2,1);
        
        //3rd
        setBlock(0,1,0);
        setBlock(1,1,200);
        setBlock(2,1,200);
        setBlock(3,1,200);
        setBlock(4,1,1);
        setBlock(5,1,1);
        setBlock(6,1,1);
        setBlock(7,1,1);
        setBlock(8,1,1);
        setBlock(9,1,1);
        setBlock(10,1,1);
        setBlock(11,1,1);
        setBlock(12,1,1);
        setBlock(13,1,1);
        setBlock(14,1,1);
        setBlock(15,1,1);
        setBlock(16,1,1);
        setBlock(17,1,1);
        setBlock(18,1,1);
        setBlock(19,1,1);
        setBlock(20,1,1);
        setBlock(21,1,1);
    }
}
