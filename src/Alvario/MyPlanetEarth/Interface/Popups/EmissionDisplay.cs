/*
 * Fills two labels with an energy building's CO2 emission and a matching description. For a
 * nuclear plant it subscribes to the NuclearTrash value so both labels refresh whenever that value
 * changes, and it unsubscribes when destroyed. When nuclear power is disabled, a nuclear plant
 * shows a no-power message in the negative colour, with a description chosen by whether trash
 * deponies exist and whether a capacity upgrade is found. Setup must run first, because every
 * refresh reads the building it stores.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Interactables.Buildings;
    using Interactables.Buildings.EnergyBuildings;
    using Interactables.Buildings.RecyclingBuildings;
    using Manager;
    using TMPro;

    public class EmissionDisplay : MonoBehaviour
    {
        [SerializeField] private TMP_Text _emissionText;
        [SerializeField] private TMP_Text _descriptionText;

        /// <summary>
        /// Set in Setup and read by every refresh, including the refreshes fired by the
        /// NuclearTrash event.
        /// </summary>
        private EnergyBuilding _building;

        public void Setup(EnergyBuilding building)
        {
            _building = building;
            if (_building is AtomPowerPlant)
            {
                // Only nuclear plants subscribe, because only their texts depend on the nuclear
                // trash state; other buildings are drawn once in Setup.
                GameManager.Instance.GameValues.NuclearTrash.OnValueChanged += UpdateUI;
            }
            UpdateUI();
        }

        private void OnDestroy()
        {
            // This runs for every building type; for a delegate-based event, removing a handler
            // that was never added does nothing.
            GameManager.Instance.GameValues.NuclearTrash.OnValueChanged -= UpdateUI;
        }

        /// <summary>
        /// The float parameter only matches the event's signature and is ignored; its default lets
        /// Setup call this without an argument.
        /// </summary>
        private void UpdateUI(float value = 0f)
        {
            // A nuclear plant with power disabled gets the no-power texts instead of its figures;
            // with power enabled it falls through to the same emission texts as any other energy
            // building.
            if (_building is AtomPowerPlant atomPowerPlant &&
                !NuclearTrashCycle.IsNuclearPowerEnabled())
            {
                SetupAtomPowerPlant(atomPowerPlant);
                return;
            }
            SetupEmissionText(_building);
            SetupDescriptionText(_building);
        }

        private void SetupDescriptionText(EnergyBuilding building)
        {
            if (HasEmission(building.Template))
            {
                _descriptionText.text = TranslationManager.Instance.GetTranslation("EmissionDescription");
            }
            else
            {
                _descriptionText.text = TranslationManager.Instance.GetTranslation("NoEmissionDescription");
            }
            _descriptionText.color = Colors.GetActivatedColor();
        }

        private void SetupEmissionText(EnergyBuilding building)
        {
            if (HasEmission(building.Template))
            {
                // An emission of 12, for example, renders as "12g/Pkm CO2-Emission"; unlike the
                // other texts, this one is not translated.
                _emissionText.text = $"{building.Template.Emission}g/Pkm CO2-Emission";
            }
            else
            {
                _emissionText.text = TranslationManager.Instance.GetTranslation("NoEmission");
            }
            _emissionText.color = Colors.GetActivatedColor();
        }

        /// <summary>
        /// An emission of zero or less counts as none, so such buildings get the no-emission texts.
        /// </summary>
        private bool HasEmission(EnergyBuildingsTemplate template)
        {
            return template.Emission > 0;
        }

        private void SetupAtomPowerPlant(AtomPowerPlant atomPowerPlant)
        {
            var translationManager = TranslationManager.Instance;
            _emissionText.text = translationManager.GetTranslation("EmissionDisplayNoPower");
            _emissionText.color = Colors.GetNegativeColor();

            var atomicTrashDeponies = BuildingManager.Instance.GetBuildings<AtomicTrashDepony>();
            var hasCapacityUpgrade = NuclearTrashCycle.FindCapacityUpgrade() != null;
            // There are three outcomes: deponies and a capacity upgrade; deponies without the
            // upgrade; or no deponies at all, which selects the last text whether or not an
            // upgrade exists.
            if (atomicTrashDeponies.Count > 0 && hasCapacityUpgrade)
            {
                _descriptionText.text = translationManager.GetTranslation("EmissionDisplayNoPowerUpgradeText");
            }
            else if (atomicTrashDeponies.Count > 0 && !hasCapacityUpgrade)
            {
                _descriptionText.text = translationManager.GetTranslation("EmissionDisplayNoPowerText");
            }
            else
            {
                _descriptionText.text = translationManager.GetTranslation("EmissionDisplayNoDeponyText");
            }
            _descriptionText.color = Colors.GetNegativeColor();
        }
    }
}
