/*
 * Drives a building's radial menu, which has a show-details button, a delete button, an
 * intensive/extensive badge and three impact icons. Setup puts the two buttons into the inherited
 * Buttons list and lets the base clear their listeners. It then wires each click to raise OnShowUI
 * or OnDelete, close the menu, and play a click sound when a SoundManager exists. SetupIcons
 * chooses the badge and icon sprites from the building's upgrade state and from the signs of its
 * upgraded social, ecology and economy impacts, then loads each sprite asynchronously through
 * ResourceManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Interface.GUI.CircleMenus
{
    public class BaseBuildingCircleMenu : BaseCircleMenu
    {
        // Attributes
        [Header("BaseBuildingCirlceMenu Attributes")]
        [SerializeField] private bool lookAtCamera;

        // References
        [Header("BaseBuildingCircleMenu References")]
        [SerializeField] private Button showUIButton;
        [SerializeField] private Button deleteButton;
        [SerializeField] private Transform iconsLayoutGroup;
        [SerializeField] private Image intensivExtensivIcon;
        
        // Runtime Values
        [Header("BaseBuildingCirlceMenu Runtimevalues")]
        [SerializeField] private new Camera camera;

        /// <summary>
        /// Raised when the show-UI button is clicked, before the menu hides itself.
        /// </summary>
        public Action OnShowUI;
        /// <summary>
        /// Raised when the delete button is clicked, before the menu hides itself.
        /// </summary>
        public Action OnDelete;

        /// <summary>
        /// Turns the menu to face the camera every frame while lookAtCamera is set; the camera is
        /// fetched from GameManager in Setup.
        /// </summary>
        private void Update()
        {
            if (lookAtCamera)
            {
                transform.LookAt(camera.transform);
            }
        }

        public override void Setup(bool addButtons = false)
        {
            camera = GameManager.Instance.Camera;

            // Buttons are added when requested or when the list is empty. Hide removes them again,
            // so the plain Setup() that Show calls after a Hide adds them back.
            if (addButtons || Buttons.Count == 0)
            {
                Buttons.Add(showUIButton);
                Buttons.Add(deleteButton);
            }
            // Runs after the buttons are in the list, so the base clears their old listeners as
            // well.
            base.Setup();
            
            showUIButton.gameObject.SetActive(true);
            deleteButton.gameObject.SetActive(true);

            showUIButton.onClick.RemoveAllListeners();
            showUIButton.onClick.AddListener(() =>
            {
                OnShowUI?.Invoke();
            });
            // On click, the listeners run in this order: raise OnShowUI, then Hide, then the click
            // sound.
            showUIButton.onClick.AddListener(Hide);
            if (SoundManager.Instance)
            {
                showUIButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
            
            deleteButton.onClick.RemoveAllListeners();
            deleteButton.onClick.AddListener(() =>
            {
                OnDelete?.Invoke();
            });
            deleteButton.onClick.AddListener(Hide);
            if (SoundManager.Instance)
            {
                deleteButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }

        public void SetupIcons(Building building)
        {
            // Inactive children are included. The code reads indices 0, 1 and 2, in hierarchy
            // order, as the social, ecology and economy icons.
            Image[] icons = iconsLayoutGroup.GetComponentsInChildren<Image>(true);
            string name = "";

            // Every icon is re-enabled first, so an icon hidden by an earlier call with a zero
            // impact can show again.
            foreach (Image icon in icons)
            {
                icon.enabled = true;
            }

            // A null building hides the badge and returns before the impact checks, which leaves
            // the impact icons enabled with their previous sprites. INTENSIVE is checked before
            // EXTENSIVE, so a building with both shows the intensive badge.
            if (building == null)
            {
                intensivExtensivIcon.gameObject.SetActive(false);
            }
            else if (building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
            {
                intensivExtensivIcon.gameObject.SetActive(true);
                name = "btn_intensive";
            }
            else if (building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.EXTENSIVE))
            {
                intensivExtensivIcon.gameObject.SetActive(true);
                name = "btn_extensive";
            }
            else
            {
                intensivExtensivIcon.gameObject.SetActive(false);
            }

            // An empty name means no badge. Otherwise the suffix depends on the building type:
            // INTENSIVE on an AnimalFarm loads Interface/Icons/btn_intensive_cattle.png, and any
            // other building gets _crops.png.
            if (name != "")
            {
                if (building is AnimalFarm)
                {
                    name += "_cattle.png";
                }
                else
                {
                    name += "_crops.png";
                }
                // The sprite is applied in the OnDone callback, so the badge keeps its previous
                // sprite until the load completes.
                ResourceManager.Instance.LoadRessource<Sprite>("Interface/Icons/" + name).OnDone += (x) =>
                {
                    intensivExtensivIcon.overrideSprite = x.Asset;
                };
            }

            if (building == null)
            {
                return;
            }

            // Only the sign of each upgraded impact matters. A social impact of -2 loads
            // FX/Icn_Social_minus.png into icon 0, and a value of exactly zero hides that icon.
            float social = BuildingsTemplate.GetUpgradedImpactSocial(building);
            if (social < 0)
            {
                SetIcon(icons[0], "Icn_Social_minus");
            }
            else if (social > 0)
            {
                SetIcon(icons[0], "Icn_Social_plus");
            }
            else
            {
                icons[0].enabled = false;
            }

            float ecology = BuildingsTemplate.GetUpgradedImpactEcology(building);
            if (ecology < 0)
            {
                SetIcon(icons[1], "Icn_Eco_minus");
            }
            else if (ecology > 0)
            {
                SetIcon(icons[1], "Icn_Eco_plus");
            }
            else
            {
                icons[1].enabled = false;
            }

            float money = BuildingsTemplate.GetUpgradedImpactEconomy(building);
            if (money < 0)
            {
                SetIcon(icons[2], "Icn_Fin_minus");
            }
            else if (money > 0)
            {
                SetIcon(icons[2], "Icn_Fin_plus");
            }
            else
            {
                icons[2].enabled = false;
            }
        }

        /// <summary>
        /// The two buttons are removed first. The base Hide then detaches the parent transform,
        /// raises OnHide and deactivates the menu.
        /// </summary>
        public override void Hide()
        {
            Buttons.Remove(showUIButton);
            Buttons.Remove(deleteButton);
            base.Hide();
        }

        public void HideShowUIButton()
        {
            showUIButton.gameObject.SetActive(false);
        }

        public void HideDeleteButton()
        {
            deleteButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Loads FX/&lt;iconName&gt;.png and sets it as the icon's override sprite once the load
        /// reports done.
        /// </summary>
        private void SetIcon(Image icon, string iconName)
        {
            ResourceManager.Instance.LoadRessource<Sprite>("FX/" + iconName + ".png").OnDone += (x) =>
            {
                icon.overrideSprite = x.Asset;
            };
        }
    }
}
