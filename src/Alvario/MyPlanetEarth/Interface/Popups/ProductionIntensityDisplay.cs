/*
 * Shows a building's production mode badge together with a translated description of its
 * production intensity.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Interactables;
    using TMPro;

    public class ProductionIntensityDisplay : MonoBehaviour
    {
        [SerializeField] private ProductionModeBadge _badge;
        [SerializeField] private TMP_Text _descriptionText;

        public void Setup(Building building)
        {
            _badge.Setup(building);
            SetupDescriptionText(building);
        }

        private void SetupDescriptionText(Building building)
        {
            // Each of the three listed intensities selects its own translation key; any other
            // value leaves the previous text in place.
            switch (building.GetProductionIntensity())
            {
                case ProductionIntensity.INTENSIVE:
                    _descriptionText.text =
                        TranslationManager.Instance.GetTranslation("IntensiveDescription");
                    break;
                case ProductionIntensity.EXTENSIVE:
                    _descriptionText.text =
                        TranslationManager.Instance.GetTranslation("ExtensiveDescription");
                    break;
                case ProductionIntensity.NONE:
                    _descriptionText.text =
                        TranslationManager.Instance.GetTranslation("UnresearchedDescription");
                    break;
            }
        }
    }
}
