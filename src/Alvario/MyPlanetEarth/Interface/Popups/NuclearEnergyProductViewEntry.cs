/*
 * Builds the fuelled energy row for an atomic power plant: it resolves the fuel from the
 * template's RequiredItem and passes it on to the inherited fuelled-layout Setup.
 */
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using ResourceTemplate = Alvario.MyPlanetEarth.Configuration.Templates.ResourceTemplate;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class NuclearEnergyProductViewEntry : EnergyProductViewEntry
    {
        public void Setup(ProductView productView, AtomPowerPlant atomPowerPlant)
        {
            ResourceTemplate item = ResourceTemplate.GetConfig(atomPowerPlant.Template.RequiredItem);

            Setup(productView, item, atomPowerPlant);
        }
    }
}
