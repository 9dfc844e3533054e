/*
 * Subclass of List that adds a prefab reference for clan items.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RaceCentral.UI
{
    public class ClanList : List
    {
        public GameObject ClanItemPrefab;
    }
}
