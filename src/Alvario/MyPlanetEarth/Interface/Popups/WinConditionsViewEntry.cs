/*
 * Fills one victory mission row: icon, description, numeric progress and slider. The icon and the
 * progress text share one colour: the positive colour once the mission reports completion, and the
 * activated colour before that.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class WinConditionsViewEntry : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TMP_Text _description;
        [SerializeField]
        private TMP_Text _numericProgress;
        [SerializeField]
        private WinConditionSlider _slider;

        public void Setup(Helper.VictoryMission mission)
        {
            Helper.VictoryMission.LoadIcon(mission, _icon);
            _icon.color = mission.IsCompleted() ? Colors.GetPositiveColor() : Colors.GetActivatedColor();
            _description.text = mission.Description;
            int max = Helper.VictoryMission.GetMaxValue(mission);
            // The current value is rounded to a whole number, so 37.6 over a maximum of 50 shows
            // "38 / 50".
            _numericProgress.text = mission.CurrentValue.ToString("0") + " / " + max.ToString();
            _numericProgress.color = mission.IsCompleted() ? Colors.GetPositiveColor() : Colors.GetActivatedColor();
            _slider.Setup(mission);
        }
    }
}
