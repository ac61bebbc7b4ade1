/*
 * Shows the ecology, social and economy difference rows for a sample. When the sample is null it
 * hides itself entirely and returns before any entry reads sample.A or sample.B.
 */
using Alvario.MyPlanetEarth.Interface.GUI;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallGraphDifference : MonoBehaviour
    {
        [SerializeField] private TownhallGraphDifferenceEntry _ecologyEntry;
        [SerializeField] private TownhallGraphDifferenceEntry _socialEntry;
        [SerializeField] private TownhallGraphDifferenceEntry _economyEntry;

        public void Display(Sample sample)
        {
            gameObject.SetActive(sample != null);
            if(sample == null)
            {
                return;
            }

            _ecologyEntry.Display(sample);
            _socialEntry.Display(sample);
            _economyEntry.Display(sample);
        }
    }
}
