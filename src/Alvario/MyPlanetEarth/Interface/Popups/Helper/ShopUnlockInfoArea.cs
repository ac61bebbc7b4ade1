/*
 * Fills a horizontal row with what a building still needs. Every technology whose building list
 * contains the building's id gets its own displayer, and when there are none, a single money
 * displayer is shown instead. The displayer prefab loads asynchronously, so the row is filled only
 * when the load finishes.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ShopUnlockInfoArea : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup = null;
        [SerializeField] private TextMeshProUGUI informationText = null;
        [Header("Runtime Values")]
        private List<TechnologiesTemplate> neededTechnologies = new List<TechnologiesTemplate>();

        public List<TechnologiesTemplate> NeededTechnologies
        {
            get { return neededTechnologies; }
            private set { neededTechnologies = value; }
        }

        public void Setup(BuildingsTemplate buildingsTemplate)
        {
            // Empties the row at once so old displayers don't stay visible while the prefab loads.
            foreach (Transform child in horizontalLayoutGroup.transform)
            {
                Destroy(child.gameObject);
            }

            List<TechnologiesTemplate> provider = Config.Instance.GetConfigs<TechnologiesTemplate>(ConfigKeys.Technology);

            // Templates with a null BuildingIDs list are skipped; for a building id of 5, only
            // technologies whose list contains 5 are kept.
            NeededTechnologies = provider.Where(x => x.BuildingIDs != null && x.BuildingIDs.Contains(buildingsTemplate.Id)).ToList();

            if (NeededTechnologies.Count > 0)
            {
                informationText.text = TranslationManager.Instance.GetTranslation("neededUpgrades");

                ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/NeededUnlockDisplayer.prefab").OnDone += (x) =>
                {
                    // Clears the row again inside the callback so it ends up holding only the
                    // displayers this callback creates, even if Setup ran more than once before
                    // the loads finished.
                    foreach (Transform child in horizontalLayoutGroup.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // NeededTechnologies is read when the load finishes, so the list from the
                    // latest Setup call decides what is shown.
                    foreach (TechnologiesTemplate technology in NeededTechnologies)
                    {
                        GameObject tmpNeededUnlockDisplayer = Instantiate(x.Asset);

                        tmpNeededUnlockDisplayer.transform.SetParent(horizontalLayoutGroup.transform);
                        // SetParent keeps the world transform by default, which can change the
                        // local scale; resetting it to one gives the instance its prefab size
                        // under the layout.
                        tmpNeededUnlockDisplayer.transform.localScale = Vector3.one;
                        tmpNeededUnlockDisplayer.GetComponent<NeededUnlockDisplayer>().Setup(technology);
                    }

                    x.Asset = null;
                };
            }
            else
            {
                informationText.text = TranslationManager.Instance.GetTranslation("neededMoney");

                ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/NeededUnlockDisplayer.prefab").OnDone += (x) =>
                {
                    foreach (Transform child in horizontalLayoutGroup.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    GameObject tmpNeededUnlockDisplayer = Instantiate(x.Asset);

                    tmpNeededUnlockDisplayer.transform.SetParent(horizontalLayoutGroup.transform);
                    tmpNeededUnlockDisplayer.transform.localScale = Vector3.one;
                    // The parameterless Setup is the money variant of the displayer.
                    tmpNeededUnlockDisplayer.GetComponent<NeededUnlockDisplayer>().Setup();

                    x.Asset = null;
                };
            }
        }
    }
}
