/*
 * Serializable count of owned pieces for one block code and type.
 */
using UnityEngine;
[System.Serializable]
public class TrackBlockData {

    public int Code;
    public int Type;
    public int Own;
}
