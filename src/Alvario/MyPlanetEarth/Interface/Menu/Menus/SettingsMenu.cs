/*
 * Settings screen with a data transmission switch and category toggles. The switch stores its
 * state in PlayerPrefs as 0 or 1. The toggles are built from categoryNames after the toggle prefab
 * loads. Each toggle's position in that list is the index ChangeCategory maps to a submenu, and
 * ChangeCategory shows exactly one submenu at a time.
 */
using System;
using System.Collections.Generic;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    /// <summary>
    /// Provides logic and settings for Setting menu, like setting values and toggles, showing different settings categories like audio and video or credits.
    /// </summary>
    [Obsolete("SettingsMenu is replaced by PlanetSettingsMenu and ScenarioSettingsMenu")]
    public class SettingsMenu : BaseMenu
    {
        [Header("SettingsMenu References")] [SerializeField]
        private Button backButton;

        [Header("SettingsMenu Attributes")]
        [SerializeField] private List<string> categoryNames = new List<string>();

        [SerializeField] private ToggleGroup categoriesParent;
        [SerializeField] private AudioAndGraphicSettingsSubmenu audioAndGraphicSettingsSubmenu;
        [SerializeField] private GameObject creditsSubmenu;
        [SerializeField] private ImpressumSubmenu impressumSubmenu;
        [SerializeField] private Toggle allowDataTransmissionToggle;

        public override void Setup()
        {
            //set Data Transmission
            allowDataTransmissionToggle.onValueChanged.RemoveAllListeners();
            // isOn is set after the listeners are cleared and before the new one is added, so
            // loading the stored value does not write it back. Convert.ToBoolean treats any
            // nonzero as true; a missing key yields 0, so false.
            allowDataTransmissionToggle.isOn = Convert.ToBoolean(PlayerPrefs.GetInt("AllowDataTransmission", 0));
            allowDataTransmissionToggle.onValueChanged.AddListener((allowData) =>
            {
                PlayerPrefs.SetInt("AllowDataTransmission", allowData ? 1 : 0);
            });

            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() => MenuManager.Instance.StepBack());
            if (SoundManager.Instance)
            {
                backButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // Old category toggles are removed before the asynchronous rebuild adds new ones.
            foreach (Transform child in categoriesParent.transform)
            {
                Destroy(child.gameObject);
            }

            //Generate Setting Categories
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Menus/Helper/SettingCategoryToggle.prefab")
                .OnDone += (x) =>
                {
                    int categoryCounter = 0;
                    foreach (string name in categoryNames)
                    {
                        // A copy per iteration is needed because categoryCounter is shared;
                        // capturing it directly would give every listener its final value, e.g. 5
                        // for five names.
                        int index = categoryCounter;
                        GameObject toggle =
                            Instantiate(x.Asset, categoriesParent.transform);
                        toggle.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation(name);
                        toggle.GetComponent<Toggle>().group = categoriesParent;
                        toggle.GetComponent<Toggle>().onValueChanged.AddListener((value) => ChangeCategory(value, index));
                        toggle.GetComponent<Toggle>().onValueChanged.AddListener((value) => SoundManager.Instance.PlayUICategorySound(value));
                        categoryCounter++;
                    }

                    // Shows the first submenu directly; this call does not change any toggle's
                    // state.
                    ChangeCategory(true, 0);
                };
        }

        /// <summary>
        /// Changes the category.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        /// <param name="index">Index.</param>
        private void ChangeCategory(bool value, int index)
        {
            if (!value)
                return;

            // Every submenu is hidden first, so that only the one chosen below stays active.
            audioAndGraphicSettingsSubmenu.gameObject.SetActive(false);
            creditsSubmenu.SetActive(false);
            impressumSubmenu.gameObject.SetActive(false);

            // Cases follow the order of categoryNames set in the inspector: 0 is audio and
            // graphics, 1 credits, 4 legals; reordering the names changes which submenu a toggle
            // opens.
            switch (index)
            {
                case 0:
                    audioAndGraphicSettingsSubmenu.gameObject.SetActive(true);
                    audioAndGraphicSettingsSubmenu.Setup(this, SettingsManager.Instance.AudioSetting,
                        SettingsManager.Instance.GraphicSetting, SettingsManager.Instance.InputSetting);
                    break;
                case 1: //Credits
                    creditsSubmenu.gameObject.SetActive(true);
                    break;
                case 2:
                case 3:
                    break;
                case 4: //LEGALS
                    impressumSubmenu.gameObject.SetActive(true);
                    impressumSubmenu.Setup();
                    break;
                default:
                    break;
            }
        }
    }
}
