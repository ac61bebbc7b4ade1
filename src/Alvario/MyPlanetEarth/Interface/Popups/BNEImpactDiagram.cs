/*
 * Shows one signed impact value as a two-decimal number and as a pair of bars that tween over half
 * a second. Only one bar ends up visible: the positive bar for values above zero, the negative bar
 * otherwise, and both collapse when the value has no significance.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BNEImpactDiagram : MonoBehaviour
    {
        /// <summary>
        /// Magnitude at which a bar reaches its largest scale.
        /// </summary>
        private const float MAX_VALUE = 0.5f;

        private const float MAX_SCALE = 5f;

        [SerializeField] private Image _positiveBar;
        [SerializeField] private Image _negativeBar;
        [SerializeField] private TMP_Text _numericDisplay;

        public void Setup(float value)
        {
            _numericDisplay.text = DecimalUtility.Truncate(value).ToString("0.00");
            _numericDisplay.color = Color.white;
            
            if (!DecimalUtility.HasSignificance(value))
            {
                _positiveBar.transform.DOScaleY(0, .5f);
                _negativeBar.transform.DOScaleY(0, .5f); 
                
                return;
            }
            
            // Mathf.Lerp clamps its fraction to 0..1, so any significant value gets at least scale
            // 1; for example 0.25 gives 0.25 / 0.5 = 0.5 and a scale of 3, and 0.5 or more gives
            // 5.
            float positiveScale = Mathf.Lerp(1f, MAX_SCALE, Mathf.Abs(value) / MAX_VALUE);
            positiveScale = Mathf.Clamp(positiveScale, 0, MAX_SCALE);
            if (value > 0)
            {
                _positiveBar.transform.DOScaleY(positiveScale, .5f);
                _negativeBar.transform.DOScaleY(0, .5f);
            }
            else
            {
                // The scale is negated so the negative bar grows in the opposite direction.
                _negativeBar.transform.DOScaleY(-positiveScale, .5f);
                _positiveBar.transform.DOScaleY(0, .5f);
            }
        }
    }
}
