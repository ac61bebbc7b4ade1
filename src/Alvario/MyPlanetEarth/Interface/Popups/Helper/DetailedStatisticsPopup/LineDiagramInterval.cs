/*
 * Labels one marker of the line chart with its elapsed time and a translated unit. Every marker
 * except the first also gets a click that opens the matching interval in the statistics popup.
 * Select tints the marker's background to show the selection.
 */
using TMPro;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.DetailedStatisticsPopup
{
    public class LineDiagramInterval : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private TextMeshProUGUI time;
        [SerializeField] private TextMeshProUGUI unit;
        [SerializeField] private RectTransform border;
        [SerializeField] private Button background;
        
        /// <summary>
        /// The usable plotting area is the border's size less 5 units of height.
        /// </summary>
        public Vector2 Size => border.rect.size - 5 * Vector2.up;
        
        public void Setup(int interval, Popups.DetailedStatisticsPopup popup)
        {
            // Interval 0 borrows one interval length when choosing the unit but displays 0, so the
            // start label uses the same unit as interval 1.
            var intervalTime = interval == 0 ? StatisticsManager.StatisticsIntervalTime : interval * StatisticsManager.StatisticsIntervalTime;
            var timeInt = interval == 0 ? 0 : intervalTime;
            
            string unitString;
            // Hours need at least 3600 s divisible by 900 or 360, and minutes at least 60 s
            // divisible by 15 or 6; anything else is shown in seconds. With a 30 s interval,
            // marker 4 is 120 s and reads 2 Minutes.
            if ((intervalTime % (15 * 60) == 0 || intervalTime % (6 * 60) == 0) && intervalTime >= 3600)
            {
                time.text = (timeInt / 3600f).ToString();
                unitString = "Hours";
            }
            else if ((intervalTime % 15 == 0 || intervalTime % 6 == 0) && intervalTime >= 60)
            {
                time.text = (timeInt / 60f).ToString();
                unitString = "Minutes";
            }
            else
            {
                time.text = timeInt.ToString();
                unitString = "Seconds";
            }

            // A label of exactly 1 drops the trailing s before translation, so Minutes becomes
            // Minute.
            if (time.text == "1")
                unitString = unitString.Remove(unitString.Length - 1);
            
            unit.text = TranslationManager.Instance.GetTranslation(unitString);

            if (interval == 0)
                return;
            
            // Listener
            background.onClick.AddListener(() => popup.ShowDetailedStatisticsInterval(interval - 1));
        }

        public void Select(bool selected)
        {
            // Selection lowers the red channel to 0.75; an unselected marker is white.
            var color = new Color(selected ? .75f : 1, 1, 1);
            background.GetComponent<Image>().color = color;
        }
    }
}
