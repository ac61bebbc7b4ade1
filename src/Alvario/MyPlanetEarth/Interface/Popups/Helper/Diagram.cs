/*
 * Draws one impact bar that fills one image for positive values and another for negative ones,
 * scaled against maxValue, with an optional number label.
 */
using TMPro;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class Diagram : MonoBehaviour
    {
        #region Inspector Fields
        [Header("References")]
        [SerializeField]
        private Image positiveExtensionDisplayer;
        [SerializeField]
        private Image negativeExtensionDisplayer;
        [SerializeField]
        private TMP_Text impactValueText;
        #endregion

        #region Methods
        public void Setup(float extension, float maxValue)
        {
            // Only one side is filled at a time. With maxValue 0.25, an extension of 0.1 fills the
            // positive image to 0.4, and -0.05 fills the negative image to 0.2. Unity clamps
            // fillAmount to 0 to 1, so values beyond maxValue show a full bar.
            if (extension > 0)
            {
                negativeExtensionDisplayer.fillAmount = 0;
                positiveExtensionDisplayer.fillAmount = extension / maxValue;
            }
            else if (extension < 0)
            {
                positiveExtensionDisplayer.fillAmount = 0;
                negativeExtensionDisplayer.fillAmount = -extension / maxValue;
            }
            else
            {
                positiveExtensionDisplayer.fillAmount = 0;
                negativeExtensionDisplayer.fillAmount = 0;
            }

            // The label is hidden when DecimalUtility.HasSignificance rejects the value. Zero and
            // negative values both get the negative colour.
            impactValueText.gameObject.SetActive(DecimalUtility.HasSignificance(extension));
            impactValueText.text = DecimalUtility.Truncate(extension).ToString("0.00");
            impactValueText.color = extension > 0 ? Colors.GetPositiveColor(1f) : Colors.GetNegativeColor(1f);
        }
        #endregion
    }
}
