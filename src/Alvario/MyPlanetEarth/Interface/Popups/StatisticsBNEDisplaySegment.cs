/*
 * Shows one BNE category's icon, colour, translated header and percentage, and tints the header
 * and percentage with the negative colour once the game is over and that category's share is below
 * one percent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class StatisticsBNEDisplaySegment : MonoBehaviour
    {
        [SerializeField]
        Image _icon;

        [SerializeField]
        TMP_Text _percentage;

        [SerializeField]
        TMP_Text _header;

        public void Setup(BNEType type)
        {
            type.LoadIcon(_icon);
            _icon.color = type.GetColor();
            _header.text = type.GetTranslation();
            // The value is treated as a fraction: 0.42 is multiplied to 42, formatted, and
            // followed by a % sign.
            _percentage.text = $"{(type.GetPercentage() * 100f).Format()}%";
            if (GameOverManager.Instance.IsGameOver() && type.GetPercentage() < 0.01f)
            {
                _header.color = Colors.GetNegativeColor(1);
                _percentage.color = Colors.GetNegativeColor(1);
            }
        }
    }
}
