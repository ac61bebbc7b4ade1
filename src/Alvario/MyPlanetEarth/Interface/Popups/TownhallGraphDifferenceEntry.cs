/*
 * Shows one BNE type's value at the start (A) and the end (B) of a sample as percentages of that
 * type's maximum, and tints both texts and the arrow in the type's colour.
 */
using Lean.Localization;
using TMPro;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallGraphDifferenceEntry : MonoBehaviour
    {
        [SerializeField] private TMP_Text _previousText;
        [SerializeField] private Image _arrowImage;
        [SerializeField] private TMP_Text _currentText;
        [SerializeField] private BNEType _bneType;

        public void Display(Sample sample)
        {
            // A maximum within 0.0001 of zero would make the divisions below divide by zero, so
            // the row is hidden instead.
            if (_bneType.GetMaxValue().IsEqual(0, 0.0001f))
            {
                gameObject.SetActive(false);
                return;
            }
            
            _previousText.color = _bneType.GetColor();
            _arrowImage.color = _bneType.GetColor();
            _currentText.color = _bneType.GetColor();

            // Values are scaled by the maximum, so a value of 30 with a maximum of 120 gives 0.25,
            // which is shown as 25 followed by a percent sign.
            float previousDisplayValue = sample.A.GetValue(_bneType) / _bneType.GetMaxValue();
            float currentDisplayValue = sample.B.GetValue(_bneType) / _bneType.GetMaxValue();
            
            _previousText.text = (previousDisplayValue * 100f).Format() + "%";
            _currentText.text = (currentDisplayValue * 100f).Format() + "%";
        }
    }
}
