/*
 * Renders one number followed by a space and a unit suffix, and colours it with the given colour
 * unless the value is zero, which always uses the activated colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Alvario.MyPlanetEarth;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
	public class BuildingInfoValueDisplay : MonoBehaviour
	{
		[SerializeField] Image	_icon = default;
		[SerializeField] TMP_Text _text = default;
		
		public void Setup(Color color, int value, string appendix = "")
		{
			_text.text = value.ToString() + " " + appendix;
			_text.color = (value != 0) ? color : Colors.GetActivatedColor(1);
		}

        public void Setup(Color color, float value, string appendix = "")
        {
            // The float overload prints two decimals, so 2.5 with "kW/s" becomes "2.50 kW/s".
            _text.text = value.ToString("0.00") + " " + appendix;
            _text.color = (!value.IsEqual(0)) ? color : Colors.GetActivatedColor(1);
        }

        public void SetIcon(Sprite sprite)
        {
            _icon.overrideSprite = sprite;
        }
	}
}
