/*
 * Extends the stats area with a translated description whose key is the building name plus
 * "_description", for example "School_description".
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class StatsWithDescriptionInfoArea : StatsInfoArea
    {
        [Header("StatsWithDescriptionInfoArea References")]
        [SerializeField]
        private TextMeshProUGUI descriptionText = null;

        public override void Setup(BuildingsTemplate buildingTemplate)
        {
            // Fills the stats text first, so one call fills both fields.
            base.Setup(buildingTemplate);

            descriptionText.text = TranslationManager.Instance.GetTranslation(buildingTemplate.Name + "_description");
        }
    }
}
