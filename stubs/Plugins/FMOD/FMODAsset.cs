// Stands in for FMODAsset of the legacy FMOD Studio Unity integration: an asset naming one sound event by path.
using UnityEngine;

public class FMODAsset : ScriptableObject
{
    public string path;
}
