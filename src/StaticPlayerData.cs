/*
 * Scene component holding customer and coin object lists, with coins read through Coins, plus
 * static score, coin rate, level and experience values.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticPlayerData : MonoBehaviour {

    public List<GameObject> customers;
    public List<GameObject> coins;
    public static float Score;
    public static float CoinRate;

    public List<GameObject> Coins
    {
        get
        {
            return coins;
        }
    }
    public static int Level;
    public static int Experience; 
}
