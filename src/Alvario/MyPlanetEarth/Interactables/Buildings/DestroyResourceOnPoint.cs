/*
 * Lets a child object of a building find that building and the grid when it starts. Start searches
 * the object's parent and that parent's ancestors for a Placeable. If none is found it logs an
 * error and stops before caching the grid singleton, so the grid field stays unset.
 */
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interface;
using UnityEngine;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables.Buildings
{
    public class DestroyResourceOnPoint : MonoBehaviour
    {
		private Placeable parentBuilding;
        private BaseGrid gridManager;
		private List<MapResource> resources;

		#region unity

		private void Start()
		{
			parentBuilding = transform.parent.GetComponentInParent<Placeable>();
            if (!parentBuilding)
            {
				Debug.LogError($"Couldnt find building.", this);
				return;
            }
            gridManager = BaseGrid.Instance;
		}
		private void OnDisable()
		{
		}

		#endregion

		#region RemoveMapResource

		private void RemoveResourcesOnLocalPosition()
		{

        }

        #endregion
    }
}
