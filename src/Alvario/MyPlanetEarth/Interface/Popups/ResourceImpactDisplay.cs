/*
 * Fills three resource views with each resource and effect pair from the building's template.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ResourceImpactDisplay : MonoBehaviour
    {
        [SerializeField] private BNERessourceView ressource1;
        [SerializeField] private BNERessourceView ressource2;
        [SerializeField] private BNERessourceView ressource3;

        public void Setup(Building building)
        {
            var template = building.Template;
            ressource1.Setup(template.Ressource1, template.Effect1);
            ressource2.Setup(template.Ressource2, template.Effect2);
            ressource3.Setup(template.Ressource3, template.Effect3);
        }
    }
}
