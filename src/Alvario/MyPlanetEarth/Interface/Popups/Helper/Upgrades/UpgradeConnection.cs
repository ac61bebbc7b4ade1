/*
 * Draws the line between two upgrade icons in a building's upgrade tree and colors it by whether
 * the origin upgrade is unlocked. Setup stores both ends and the building, subscribes to the
 * building's unlock event and paints the first color. The Type setter chooses between the straight
 * and the curved child visual.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeConnection : MonoBehaviour
    {
        [Header("UpgradeConnection References")]
        [SerializeField] private GameObject straightConnection = null;
        [SerializeField] private GameObject curvedConnection = null;
        [SerializeField] private List<Image> images = null;

        [Header("UpgradeConnection Runtimevalues")]
        [SerializeField] private Types type = Types.Straigt;
        [SerializeField] private UpgradeDisplayer originDisplayer;
        [SerializeField] private UpgradeDisplayer targetDisplayer;
        [SerializeField] private Building building;

        public Types Type
        {
            get { return type; }
            // After each set, exactly one of the two child visuals is active; any value other than
            // Curved shows the straight one.
            set
            {
                type = value;
                if (value == Types.Curved)
                {
                    straightConnection.SetActive(false);
                    curvedConnection.SetActive(true);
                }
                else
                {
                    curvedConnection.SetActive(false);
                    straightConnection.SetActive(true);
                }
            }
        }

        private void OnDestroy()
        {
            if (building != null)
            {
                // Unsubscribes only when Setup has run, because building stays null otherwise.
                building.UpgradeState.OnUnlockUpgrade -= SetState;
            }
        }

        public void Setup(UpgradeDisplayer originDisplayer, UpgradeDisplayer targetDisplayer, Building building)
        {
            this.originDisplayer = originDisplayer;
            this.targetDisplayer = targetDisplayer;
            this.building = building;

            building.UpgradeState.OnUnlockUpgrade += SetState;
            // Paints the starting color at once instead of waiting for an unlock event; the
            // argument is not used.
            SetState(null);
        }

        private void SetState(Configuration.Templates.UpgradesTemplate upgradesTemplate)
        {
            // Ignores which upgrade was unlocked and checks the origin upgrade again: green if it
            // is unlocked, red otherwise, applied to every image in the list.
            Color color = building.UpgradeState.IsUpgradeUnlocked(originDisplayer.UpgradesTemplate.Id) ? Color.green : Color.red;
            foreach (Image image in images)
            {
                image.color = color;
            }
        }

        public enum Types
        {
            Straigt,
            Curved
        }
    }
}
