/*
 * Serializable record of one placed building: its asset name, position and rotation, grid origin
 * cell, three local impact values, a user pause flag and a list of unlocked upgrade numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Building Data that can be saved
    /// </summary>
    public class BuildingSavedata : Savedata
    {
        public string AssetName = "";
        public Vector3 Position = Vector3.zero;
        public Vector3 Rotation = Vector3.zero;
        public Vector2Int originCellIndex = Vector2Int.zero;
        public float LocalEconomyImpact;
        public float LocalEcologyImpact;
        public float LocalSocialImpact;

        //local modifier
        public bool UserPaused;
        /// <summary>
        /// Starts as an empty list, so a building with no upgrades saves an empty list rather than
        /// null.
        /// </summary>
        public List<int> UnlockedUpgrades = new List<int>();
    }
}
