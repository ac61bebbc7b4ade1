/*
 * Builds one numbered step of an upgrade tree. Setup writes the header from the translated word
 * "Step" plus the number. It then loads the displayer prefab asynchronously. When the prefab
 * arrives, it creates one displayer per template sorted by DisplayInt, records each one and raises
 * OnFinishedSetup. SetupConnections links every recorded displayer to a previous step, so it only
 * sees displayers once OnFinishedSetup has fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeStep : MonoBehaviour
    {
        [Header("UpgradeStep References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private VerticalLayoutGroup content;

        [Header("UpgradeStep Runtimevalues")]
        [SerializeField] private List<UpgradeDisplayer> upgradeDisplayers = new List<UpgradeDisplayer>();
        public List<UpgradeDisplayer> UpgradeDisplayers => upgradeDisplayers;

        public event Action<UpgradeStep> OnFinishedSetup;

        public void Setup(List<UpgradesTemplate> upgradesTemplates,Building building, int step)
        {
            headerText.text = TranslationManager.Instance.GetTranslation("Step") + " " + step;
                // The handler runs when the load completes, so UpgradeDisplayers stays empty until
                // then.
                ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/UpgradeTree/UpgradeDisplayer.prefab").OnDone += x =>
                {
                    upgradesTemplates = upgradesTemplates.OrderBy(template => template.DisplayInt).ToList();

                    foreach (var template in upgradesTemplates)
                    {
                        GameObject displayer = Instantiate(x.Asset);
                        // SetParent without a second argument keeps the world position, which can
                        // distort scale under a scaled parent; the next line restores the local
                        // scale to one.
                        displayer.transform.SetParent(this.content.transform);
                        displayer.transform.localScale = Vector3.one;
                        displayer.GetComponent<UpgradeDisplayer>().Setup(template, building);
                        // Nothing clears this list, so calling Setup again appends a second set of
                        // displayers.
                        upgradeDisplayers.Add(displayer.GetComponent<UpgradeDisplayer>());
                    }

                    OnFinishedSetup?.Invoke(this);
                };
        }

        public void SetupConnections(UpgradeStep previousStep)
        {
            // The previous step is passed through unchanged to every displayer; this method does
            // no null check on it.
            foreach(var displayer in upgradeDisplayers)
            {
                displayer.SetupConnection(this,previousStep);
            }
        }
    }
}
