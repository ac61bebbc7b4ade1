/*
 * Exposes a title label and a value label as properties so other code can set the text of one
 * statistics row.
 */
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Helper
{
    public class StatisticsContent : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI value;

        public TextMeshProUGUI Title { get => title; set => title = value; }
        public TextMeshProUGUI Value { get => value; set => this.value = value; }
    }
}
