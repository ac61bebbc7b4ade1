/*
 * While the butchery is active, its sausage rocks to -30 degrees on x and back in three-second
 * linear ping-pong loops, and pausing stops that tween by name.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class Butchery : ProductionBuilding
    {
        [Header("Butchery References")]
        [SerializeField] private GameObject Sausage;

        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            // This name must match the one passed to StopByName.
            iTween.RotateTo(Sausage.gameObject, iTween.Hash("name", "sausage_rotate", "x", -30, "looptype", iTween.LoopType.pingPong, "time", 3, "easetype", iTween.EaseType.linear));
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            iTween.StopByName(Sausage.gameObject, "sausage_rotate");
        }
    }
}
