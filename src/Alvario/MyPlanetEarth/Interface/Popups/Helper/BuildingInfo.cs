/*
 * Fills six value rows (space, traffic, energy, trash, population, workplaces) for a building. The
 * data comes either from a placed building with its upgrades or from a template before it is
 * built. Each row gets its colour from the two effect-colour helpers, which swap the positive and
 * negative colours when the info type is REVERSED. Energy is the only row whose colour depends on
 * the building kind: producers count as a gain and consumers as a cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
	public class BuildingInfo : MonoBehaviour
	{
		[SerializeField] BuildingInfoValueDisplay				_spaceValue			= default;
		[SerializeField] BuildingInfoValueDisplay				_trafficValue		= default;
		[SerializeField] BuildingInfoValueDisplay				_energyValue		= default;
		[SerializeField] BuildingInfoValueDisplay				_trashValue			= default;
		[SerializeField] BuildingInfoValueDisplay				_populationValue	= default;
		[SerializeField] BuildingInfoValueDisplay				_workplacesValue	= default;
		[SerializeField] Sprite									_nuclearTrashSprite = default;
		
		/// <summary>
		/// Template id that marks the nuclear plant when only a template is available. The building
		/// overload checks the AtomPowerPlant type instead.
		/// </summary>
		static private readonly int								ATOM_POWER_PLANT_BUILDING_ID = 2;
		
		public void Setup(Building building, BuildingInfoType type = BuildingInfoType.STANDARD)
		{
			// A plant farm adds 4 per field to its size: Size 6 with 3 fields gives 6 + 3*4 = 18.
			int	spaceNeeded			= building.Size;
			if(building is Plantfarm)
			{
				spaceNeeded	+= (building as Plantfarm).Fields.Count * 4;
			}
													  
			_spaceValue.Setup(GetNegativeEffectColor(type), spaceNeeded);
			_trafficValue.Setup(GetNegativeEffectColor(type), BuildingsTemplate.GetUpgradedTraffic(building));
			SetupEnergyValue(building, type);
			_trashValue.Setup(GetNegativeEffectColor(type), BuildingsTemplate.GetUpgradedTrash(building), "L/s");
			// Passing null clears the override, so the Image falls back to its own sprite.
			_trashValue.SetIcon((building is AtomPowerPlant) ? _nuclearTrashSprite : null);
			// Only house templates carry a population; any other template shows 0.
			_populationValue.Setup(GetPositiveEffectColor(type),	(building.Template as HousesTemplate)?.MaxPopulation ?? 0);
			_workplacesValue.Setup(GetPositiveEffectColor(type), BuildingsTemplate.GetUpgradedWorkplaces(building));
		}

		/// <summary>
		/// On the template path, traffic and trash use the globally upgraded values, while space,
		/// energy and workplaces come straight from the template.
		/// </summary>
		public void Setup(BuildingsTemplate template, BuildingInfoType type = BuildingInfoType.STANDARD)
		{
            _spaceValue.Setup(GetNegativeEffectColor(type), template.Size);
			_trafficValue.Setup(GetNegativeEffectColor(type), template.GetGloballyUpgradedTraffic());
			if(template as EnergyBuildingsTemplate != null)
			{
				_energyValue.Setup(GetPositiveEffectColor(type), (template as EnergyBuildingsTemplate).ProducedEnergy, "kW/s");
			}
			else
			{
				_energyValue.Setup(GetNegativeEffectColor(type), template.RequiredEnergy, "kW/s");
			}
			_trashValue.Setup(GetNegativeEffectColor(type), template.GetGloballyUpgradedTrash(), "L/s");
		    _trashValue.SetIcon((template.Id == ATOM_POWER_PLANT_BUILDING_ID) ? _nuclearTrashSprite : null);
			_populationValue.Setup(GetPositiveEffectColor(type), (template as HousesTemplate)?.MaxPopulation ?? 0);
			_workplacesValue.Setup(GetPositiveEffectColor(type), template.WorkPlaces);
		}

		/// <summary>
		/// In REVERSED mode gains use the negative colour and costs the positive one;
		/// GetNegativeEffectColor mirrors this.
		/// </summary>
		Color GetPositiveEffectColor(BuildingInfoType type)
		{
			if(type == BuildingInfoType.REVERSED)
			{
				return Colors.GetNegativeColor(1);
			}
			
			return Colors.GetPositiveColor(1);
		}

		Color GetNegativeEffectColor(BuildingInfoType type)
		{
			if(type == BuildingInfoType.REVERSED)
			{
				return Colors.GetPositiveColor(1);
			}
			
			return Colors.GetNegativeColor(1);
		}

		void SetupEnergyValue(Building building, BuildingInfoType type)
		{
			// A trash burner that yields recycled energy shows it as a gain. With 0 or less it
			// shows its upgraded energy demand as a cost instead.
			if(building is TrashBurnFactory)
			{
				TrashBurnFactory	trashBurnFactory	= (TrashBurnFactory)building;
				int					recycledEnergy		= RecyclingBuildingsTemplate.GetUpgradedRecycledEnergy(trashBurnFactory);
				if(recycledEnergy > 0)
				{
					_energyValue.Setup(GetPositiveEffectColor(type),
									   recycledEnergy,
									   "kW/s");
				}
				else
				{
					_energyValue.Setup(GetNegativeEffectColor(type), BuildingsTemplate.GetUpgradedRequiredEnergy(building), "kW/s");
				}
			}
			else
			{
				// The as-cast yields null for non-producers, which then show their required energy
				// as a cost.
				EnergyBuilding				energyBuiling	= (building as EnergyBuilding);
				if(!ReferenceEquals(energyBuiling, null))
				{
					_energyValue.Setup(		GetPositiveEffectColor(type),
											EnergyBuildingsTemplate.GetUpgradedProducedEnergy(energyBuiling), "kW/s");
				}
				else
				{
					_energyValue.Setup(GetNegativeEffectColor(type), BuildingsTemplate.GetUpgradedRequiredEnergy(building), "kW/s");
				}
			}
		}
	}
}
