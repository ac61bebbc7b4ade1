/*
 * Runs the school popup, whose tabs switch between an education program list and upgrades. Setup
 * sets the header, rewires every toggle in the group so that turning it on loads the matching
 * category and plays a category sound, then turns on the education program tab. Category content
 * loads asynchronously into UpgradesContent. FindAndSelectEducationProgram builds the program view
 * with a callback that highlights one template after the view is filled, then shows that tab.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    public class SchoolPopupDeprecated : BuildingPopupDeprecated
    {
        [Header("UniversityPopup References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private Transform _educationProgramViewContent;
        [SerializeField] private TextMeshProUGUI header;
        [SerializeField] private ToggleGroup toggles;

        public void FindAndSelectEducationProgram(EducationProgramTemplate template)
        {
            // The highlight runs in the load callback, after view.Setup, so it acts on the filled
            // list.
            SetupEducationProgramCategory(x => { x.HighlightUpgrade(template); }); 
            UIUtility.DisplayToggleOn(toggles,(int)SchoolTab.EDUCATION_PROGRAM);//open the education program tab
        }
        
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            headerText.text = TranslationManager.Instance.GetTranslation("School");
            
            int toggleIndex = 0;
            foreach (Transform toggle in toggles.transform)
            {
                // The copy is needed because toggleIndex is declared outside the loop; without it
                // every lambda would share the final count.
                int index = toggleIndex;
                // Clearing the runtime listeners first keeps repeated Setup calls from adding the
                // handlers again.
                toggle.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
                toggle.GetComponent<Toggle>().onValueChanged.AddListener(x => ChangeCategory(x, index));
                toggle.GetComponent<Toggle>().onValueChanged.AddListener(x=> SoundManager.Instance.PlayUICategorySound(x));
                toggleIndex++;
            }
            
            UIUtility.SetToggleOn(toggles,(int)SchoolTab.EDUCATION_PROGRAM,true);
        }

        private void SetupCategory(int category)
        {
            UpgradesContent.SetActive(true);

            // Indices matching neither tab only activate the content object and load nothing.
            if (category == (int)SchoolTab.EDUCATION_PROGRAM)
                SetupEducationProgramCategory();
            else if (category == (int)SchoolTab.UPGRADES)
                SetupUpgradeCategory();
        }

        private void SetupEducationProgramCategory( System.Action<UpgradeView> callback = null)
        {
            // Content is cleared only when the prefab load completes, so the old view stays
            // visible until the new one replaces it.
            UpgradeView.LoadResource().OnDone += x =>
            {
                UIUtility.ClearContent(UpgradesContent);
                UpgradeView view = Instantiate(x.Asset, UpgradesContent.transform).GetComponent<UpgradeView>();
                var eduPrograms = EducationProgramTemplate.GetUnlockableEducationPrograms();
                view.Setup(eduPrograms);
                callback?.Invoke(view);
            };
        }

        private void ChangeCategory(bool value, int index)
        {
            // Events where a toggle turns off are ignored, so a tab switch loads content only
            // once, for the toggle that turned on.
            if (value)
                SetupCategory(index);
        }
    }
}
