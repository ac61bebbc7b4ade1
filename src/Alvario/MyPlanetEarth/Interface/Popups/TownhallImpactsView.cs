/*
 * Sets up the impacts popup in order: the details view first, so its layouts have their rows
 * before the summary's first refresh sums them.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsView : MonoBehaviour
    {
        [SerializeField] TownhallImpactsDetailsView _detailsView;
        [SerializeField] TownhallImpactsCategories _categories;
        [SerializeField] TownhallImpactsSummaryDisplay _summaryDisplay;

        public void Setup()
        {
            _detailsView.Setup();
            _categories.Setup();
            _summaryDisplay.Setup();
        }
    }
}
