/*
 * Shows a confirmation popup for removing a placed building and carries out the removal. Setup
 * reads the building from the popup arguments and fills the header, icon, info panel and upgrade
 * bar. It also puts the removal cost and the negated impact on the info button, whose click runs
 * OnAccept. HandlePlantfarm runs after the generic header is set, so a plantfarm can replace it
 * with a prompt that includes its field count.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BuildingDeletePopup : BasePopup
    {
        [SerializeField]
        private TMP_Text _headerText;
        [SerializeField]
        private Image _buildingImage;
        [SerializeField]
        private InfoButton _infoButton;
        [SerializeField]
        private UpgradeBar _upgradeBar;
        [SerializeField]
        private BuildingInfo _buildingInfo;
        [SerializeField]
        private GameObject _fieldPlusText;
        [SerializeField]
        private GameObject _fieldImage;
        [SerializeField]
        private TMP_Text _fieldCountText;

        /// <summary>
        /// Building being removed. It is set only in Setup and read by every later step, so
        /// OnAccept relies on Setup having found a Building.
        /// </summary>
        private Building _building;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            var placeableArgument = GetArgument<Placeable>(arguments, (int)PopupArguments.BUILDING);
            // A missing argument, or a placeable that is not a Building, ends Setup here and
            // leaves every display field as it was.
            if (placeableArgument == null || !(placeableArgument is Building))
            {
                return;
            }

            _building = placeableArgument as Building;

            string buildingName = TranslationManager.Instance.GetTranslation(_building.Template.Name);
            _headerText.text = TranslationManager.Instance.GetTranslation("removeBuildingPrompt", new string[] { buildingName });
            HandlePlantfarm();

            IconLoader.LoadBuildingIcon(_building.Template, _buildingImage);

            _buildingInfo.Setup(_building, BuildingInfoType.REVERSED);
            _upgradeBar.Setup();
            _upgradeBar.AddUpgrades(_building);
            // The template impacts are negated because removal takes them away: a building with
            // economy impact 3 is shown here with -3.
            Impact impact = new Impact(-_building.Template.ImpactEconomy, -_building.Template.ImpactEcology, -_building.Template.ImpactSocial);
            // The destroy price is passed as a negative amount, matching the negated impact
            // values.
            _infoButton.Setup(-_building.Template.DestroyPrice, impact, InfoButton.DisplayStyle.PER_SECOND);
            SetupButton();
        }

        private void SetupButton()
        {
            var button = _infoButton.Button;
            button.onClick.AddListener(() => { OnAccept(); });

            // Money equal to the destroy price still allows removal; only strictly less disables
            // the button. The check runs once at setup, not when money changes later.
            if (GameManager.Instance.Money < _building.Template.DestroyPrice)
            {
                ButtonUtility.DisableButton(button, "moneyError");
            }

            ButtonUtility.HandleGameOver(_infoButton.Button);
        }

        private void OnAccept()
        {
            // The price is read from the template and charged before Delete runs. All popups, this
            // one included, are closed only after the building is deleted.
            GameManager.Instance.Money -= _building.Template.DestroyPrice;
            SoundManager.Instance.PlaySound(SoundNames.SpendCurrency, SoundBus.UI, PitchStates.Cents, VolumeVariation.None, 0.45f);
            _building.Delete();
            PopupManager.Instance.HideAllPopups();
            SoundManager.Instance.PlayButtonClick();
        }

        private void HandlePlantfarm()
        {
            // The field marker and image show only for a Plantfarm and are hidden for every other
            // building type.
            _fieldPlusText.SetActive(_building is Plantfarm);
            _fieldImage.SetActive(_building is Plantfarm);

            var plantfarm = _building as Plantfarm;

            if (plantfarm is not null)
            {
                string buildingName = TranslationManager.Instance.GetTranslation(_building.Template.Name);
                string fieldCount = plantfarm.Fields.Count.ToString();

                // Overwrites the header set in Setup with a prompt that takes the name and the
                // field count; a plantfarm with 4 fields passes "4" as the second value.
                _headerText.text = TranslationManager.Instance.GetTranslation("removePlantfarmPrompt", new string[] { buildingName, fieldCount });
                _fieldCountText.text = fieldCount;
            }
        }
    }
}
