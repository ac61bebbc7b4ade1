/*
 * Drives a progress bar for one victory mission and places a marker at the mission's target value
 * along the bar.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class WinConditionSlider : MonoBehaviour
    {
        [SerializeField]
        private Slider _progressBar;
        [SerializeField]
        private Image _progressThreshold;

        public void Setup(Helper.VictoryMission mission)
        {
            int max = Helper.VictoryMission.GetMaxValue(mission);
            _progressBar.minValue = 0f; 
            _progressBar.maxValue = max;
            _progressBar.value = mission.CurrentValue;
            // The marker is placed in a coroutine because it needs the bar's laid-out width.
            StartCoroutine(SetThreshold(mission));
        }

        public Tweener DOValue(float value, float duration)
        {
            // Animates the bar value with DOTween over 0.5 seconds and returns the tween so
            // callers can chain on it.
            return _progressBar.DOValue(value, 0.5f);
        }

        private IEnumerator SetThreshold(Helper.VictoryMission mission)
        {
            // Waiting until the end of the frame lets layout size the bar before its width is
            // read.
            yield return new WaitForEndOfFrame();
            float width = _progressBar.GetComponent<RectTransform>().rect.width - 5f;
            int max = Helper.VictoryMission.GetMaxValue(mission);
            // The target's fraction of the maximum: max 200 and Value 50 give 0.25. A bar 305 wide
            // becomes 300 after the 5-unit trim, which puts the marker at x 75.
            float value = (100f / max * mission.Value) / 100;
            _progressThreshold.rectTransform.anchoredPosition = new Vector2( value * width, 0);
        }
    }
}
