/*
 * Forwards Setup and Refresh to each summary segment in the list; a segment's Setup also performs
 * its first refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsSummaryDisplay : MonoBehaviour
    {
        [SerializeField] List<TownhallImpactsSummaryDisplaySegment> _segments;

        public void Setup()
        {
            _segments.ForEach(x => x.Setup());
        }

        public void Refresh()
        {
            _segments.ForEach(x => x.Refresh());
        }
    }
}
