/*
 * Passes Setup on to its BNE ticker graph and does nothing else.
 */
using Alvario.MyPlanetEarth.Interface.GUI;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallGraphView : MonoBehaviour
    {
        [SerializeField] private BNETicker _graph;

        public void Setup()
        {
            _graph.Setup();
        }
    }
}
