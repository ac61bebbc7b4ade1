/*
 * Fills the three statistics segments, one per BNE category, by calling Setup on each with its
 * matching BNEType; each segment then reads its own icon, colour, label and percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class StatisticsBNEDisplay : MonoBehaviour
    {
        [SerializeField]
        StatisticsBNEDisplaySegment _ecologyDisplay;

        [SerializeField]
        StatisticsBNEDisplaySegment _socialDisplay;

        [SerializeField]
        StatisticsBNEDisplaySegment _economyDisplay;

        public void Setup()
        {
            _ecologyDisplay.Setup(BNEType.ECOLOGY);
            _socialDisplay.Setup(BNEType.SOCIAL);
            _economyDisplay.Setup(BNEType.ECONOMY);
        }
    }
}
