/*
 * Shows one upgrade of a building as an icon button in the upgrade tree. Setup loads the icon and
 * wires the click to open an unlock popup for this upgrade. It turns the icon green once the
 * upgrade is unlocked, either during setup or when the building's unlock event names it.
 * SetupConnection, given the previous tree step with its displayers, draws a connection from each
 * required upgrade found there to this one.
 */
using System.Collections.Generic;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeDisplayer : MonoBehaviour
    {
        [Header("UpgradeDisplayer References")]
        [SerializeField]
        private Image icon = null;
        [SerializeField]
        private Button button = null;

        [Header("UpgradeDisplayer Runtimevalues")]
        [SerializeField]
        private UpgradesTemplate upgradesTemplate;
        [SerializeField]
        private Building targetBuilding;

        public Button Button => button;
        public UpgradesTemplate UpgradesTemplate => upgradesTemplate;

        private void OnDestroy()
        {
            targetBuilding.UpgradeState.OnUnlockUpgrade -= SetIconColor;
        }

        public void Setup(UpgradesTemplate upgradesTemplate, Building building)
        {
            targetBuilding = building;
            this.upgradesTemplate = upgradesTemplate;

            // The icon arrives asynchronously and replaces the sprite through overrideSprite when
            // it does.
            IconLoader.LoadTechnologyIcon(upgradesTemplate).OnDone += (x) =>
            {
                icon.overrideSprite = x.Asset;
            };

            button.onClick.AddListener(ShowUnlockPopup);

            if (SoundManager.Instance)
            {
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // The handler subscribed below only hears later unlocks, so an upgrade that is already
            // unlocked is colored here.
            if (targetBuilding.UpgradeState.IsUpgradeUnlocked(upgradesTemplate.Id))
            {
                SetIconColor(upgradesTemplate);
            }

            // Removing the handler first keeps a repeated Setup on the same building from adding a
            // second handler.
            building.UpgradeState.OnUnlockUpgrade -= SetIconColor;
            building.UpgradeState.OnUnlockUpgrade += SetIconColor;
        }

        private void SetIconColor(UpgradesTemplate template)
        {
            // Unlocks of other upgrades also reach this handler and are ignored; nothing here sets
            // the color back.
            if (upgradesTemplate == template)
            {
                icon.color = Color.green;
            }
        }

        public void SetupConnection(UpgradeStep upgradeStep, UpgradeStep previousStep)
        {
            // Nothing is drawn without at least one required id and a previous step.
            if (upgradesTemplate.RequiredUpgrade != null && upgradesTemplate.RequiredUpgrade.Length > 0 && previousStep != null)
            {
                List<UpgradeDisplayer> tmpUpgradeDisplayers = new List<UpgradeDisplayer>();
                foreach (int requiredId in upgradesTemplate.RequiredUpgrade)
                {
                    // Required upgrades that are not in the immediately previous step are skipped,
                    // so no line is drawn to them.
                    UpgradeDisplayer tmpDisplayer = previousStep.UpgradeDisplayers.Find(x => x.UpgradesTemplate.Id == requiredId);
                    if (tmpDisplayer != null)
                    {
                        tmpUpgradeDisplayers.Add(tmpDisplayer);
                    }
                }

                if (tmpUpgradeDisplayers.Count == 0)
                {
                    return;
                }

                ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/UpgradeTree/Connection.prefab").OnDone += (x) =>
                {
                    foreach (UpgradeDisplayer tmpUpgradeDisplayer in tmpUpgradeDisplayers)
                    {
                        UpgradeConnection tmpConnection = Instantiate(x.Asset).GetComponent<UpgradeConnection>();

                        tmpConnection.transform.SetParent(upgradeStep.transform.parent);
                        tmpConnection.transform.localScale = Vector3.one;

                        RectTransform tmpRect = tmpConnection.GetComponent<RectTransform>();
                        Vector2 tmpPosition = new Vector3();

                        // The line sits halfway between the two icons horizontally and at the
                        // required icon's height; icons at world x 0 and 200 give x 100.
                        tmpPosition.x = (transform.position.x + tmpUpgradeDisplayer.transform.position.x) / 2;
                        tmpPosition.y = tmpUpgradeDisplayer.transform.position.y;

                        if (tmpUpgradeDisplayer.transform.localPosition.y.IsEqual(transform.localPosition.y))
                        {
                            tmpConnection.Type = UpgradeConnection.Types.Straigt;
                            tmpRect.sizeDelta = new Vector2(tmpRect.sizeDelta.x, 80);
                            tmpRect.transform.position = tmpPosition;
                        }
                        else if (tmpUpgradeDisplayer.transform.localPosition.y < transform.localPosition.y)
                        {
                            // The required icon is lower: a curved piece grows upward from a
                            // bottom pivot placed 15 below the midpoint, with a height of the gap
                            // plus 10, so local heights 40 and 100 give 70.
                            tmpConnection.Type = UpgradeConnection.Types.Curved;
                            tmpRect.pivot = new Vector2(0.5f, 0);
                            tmpRect.transform.position = tmpPosition - new Vector2(0f, 15f);
                            tmpRect.sizeDelta = new Vector2(tmpRect.sizeDelta.x, transform.localPosition.y - tmpUpgradeDisplayer.transform.localPosition.y + 10f);
                        }
                        else if (tmpUpgradeDisplayer.transform.localPosition.y > transform.localPosition.y)
                        {
                            // The required icon is higher: the same curved piece, shifted down 5
                            // instead, is turned 180 degrees about x so that it bends the other
                            // way.
                            tmpConnection.Type = UpgradeConnection.Types.Curved;
                            tmpRect.pivot = new Vector2(0.5f, 0);
                            tmpRect.transform.position = tmpPosition - new Vector2(0f, 5f);
                            tmpRect.sizeDelta = new Vector2(tmpRect.sizeDelta.x, tmpUpgradeDisplayer.transform.localPosition.y - transform.localPosition.y + 10f);
                            tmpRect.transform.eulerAngles = new Vector3(180, 0, 0);
                        }

                        // The required upgrade is passed as the origin, so the line's color
                        // follows whether that prerequisite is unlocked.
                        tmpConnection.Setup(tmpUpgradeDisplayer, this, targetBuilding);
                    }
                };
            }
        }

        private void ShowUnlockPopup()
        {
            PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new UpgradeViewData(targetBuilding, upgradesTemplate));
        }
    }
}
