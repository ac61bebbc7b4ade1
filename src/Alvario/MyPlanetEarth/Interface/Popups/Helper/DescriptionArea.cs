/*
 * Fills a building's name and description labels with translated text from its template, or
 * empties both. The name label is optional and is skipped when unassigned.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class DescriptionArea : MonoBehaviour
    {
        #region Inspector Fields
        [Header("References")]
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        #endregion

        #region Methods
        public void Setup(BuildingsTemplate buildingsTemplate)
        {
            if (nameText != null)
            {
                nameText.text = TranslationManager.Instance.GetTranslation(buildingsTemplate.Name);
            }
            // The translation key is the template name with its spaces removed plus
            // "_description", so the name "Solar Farm" looks up "SolarFarm_description".
            this.descriptionText.text = TranslationManager.Instance.GetTranslation(buildingsTemplate.Name.Replace(" ", "") + "_description");
        }

        public void Clear()
        {
            if (nameText != null)
            {
                nameText.text = "";
            }
            this.descriptionText.text = "";
        }
        #endregion
    }
}
