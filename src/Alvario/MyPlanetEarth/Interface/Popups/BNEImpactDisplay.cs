/*
 * Fills three impact diagrams, for ecology, economy and social, from either a placed building or a
 * bare template.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BNEImpactDisplay : MonoBehaviour
    {
        [SerializeField] private BNEImpactDiagram _ecologyDiagram;
        [SerializeField] private BNEImpactDiagram _economyDiagram;
        [SerializeField] private BNEImpactDiagram _socialDiagram;

        /// <summary>
        /// Uses the upgraded impacts, so values reflect the upgrades of this particular building.
        /// </summary>
        public void Setup(Building building)
        {
            _ecologyDiagram.Setup(BuildingsTemplate.GetUpgradedImpactEcology(building));
            _economyDiagram.Setup(BuildingsTemplate.GetUpgradedImpactEconomy(building));
            _socialDiagram.Setup(BuildingsTemplate.GetUpgradedImpactSocial(building));
        }

        /// <summary>
        /// Uses the template's base impacts, for cases such as the shop where there is no building
        /// yet.
        /// </summary>
        public void Setup(BuildingsTemplate template)
        {
            _ecologyDiagram.Setup(template.ImpactEcology);
            _economyDiagram.Setup(template.ImpactEconomy);
            _socialDiagram.Setup(template.ImpactSocial);
        }
    }
}
