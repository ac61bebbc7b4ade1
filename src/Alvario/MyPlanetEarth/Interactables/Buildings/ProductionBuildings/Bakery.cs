/*
 * While the bakery is active, its pretzel swings to 30 degrees on x and back in three-second
 * linear ping-pong loops, and pausing stops that tween.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class Bakery : ProductionBuilding
    {
        [SerializeField] private GameObject Pretzel;
        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            // The tween name lets ChangedToPaused stop just this tween.
            iTween.RotateTo(Pretzel, iTween.Hash("name", "pretzel_rotate", "x", 30 ,"looptype", iTween.LoopType.pingPong, "time", 3 ,"easetype", iTween.EaseType.linear));
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            iTween.StopByName(Pretzel,"pretzel_rotate");
        }
    }
}
