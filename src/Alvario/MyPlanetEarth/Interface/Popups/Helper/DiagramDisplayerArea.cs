/*
 * Feeds the ecology, economy and social impact diagrams, all on the same 0.25 full scale, from
 * either a placed building or a bare template.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class DiagramDisplayerArea : MonoBehaviour
    {
        #region Inspector Fields
        [Header("References")]
        [SerializeField]
        private Diagram ecologyDiagram;
        [SerializeField]
        private Diagram economyDiagram;
        [SerializeField]
        private Diagram socialDiagram;
        #endregion

        #region Methods
        public void Setup(Building building)
        {
            // The building overload uses the upgraded impacts that BuildingsTemplate computes for
            // this building instance.
            ecologyDiagram.Setup(BuildingsTemplate.GetUpgradedImpactEcology(building), maxValue: 0.25f);
            economyDiagram.Setup(BuildingsTemplate.GetUpgradedImpactEconomy(building), maxValue: 0.25f);
            socialDiagram.Setup(BuildingsTemplate.GetUpgradedImpactSocial(building), maxValue: 0.25f);
        }

        public void Setup(BuildingsTemplate template)
        {
            // The template overload shows the template's own impact values, with no per-building
            // upgrade applied.
            ecologyDiagram.Setup(template.ImpactEcology, maxValue: 0.25f);
            economyDiagram.Setup(template.ImpactEconomy, maxValue: 0.25f);
            socialDiagram.Setup(template.ImpactSocial, maxValue: 0.25f);
        }
        #endregion
    }
}
