/*
 * Represents one farm field that belongs to a Plantfarm. Settling it charges the farm's field
 * build price once level loading has finished, then registers the field with its farm. As a
 * multi-placeable, it loads the same field prefab again only while the farm still accepts fields
 * and the player's money covers the price. It can show one plant model as a child. It also toggles
 * four fence objects, hiding each side whose whole adjacent row or column of cells holds fields of
 * the same farm.
 */
using JaldaVex;
using Unity.Mathematics;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class Field : Placeable, IMultiPlaceable
    {
        [Header("Field References")]
        [SerializeField] private GameObject fenceNorth;
        [SerializeField] private GameObject fenceEast;
        [SerializeField] private GameObject fenceSouth;
        [SerializeField] private GameObject fenceWest;

        private GameObject fieldPlant;

        public Plantfarm Plantfarm { get; set; }

        public override void Settle(BaseCell cell)
        {
            // The price is charged only after loading has finished, so fields placed while a level
            // is still loading cost nothing.
            if (LevelManager.Instance.LoadingFinished)
            {
                GameManager.Instance.Money -= Plantfarm.FieldTemplate.BuildPrice;
            }

            base.Settle(cell);
            // Registration comes after base.Settle, so the field is already settled on its cell
            // when the farm learns about it.
            Plantfarm.RegisterField(this);
        }

        public AssetLoadOperation<GameObject> LoadNextPlaceable()
        {
            // Returns null when there is no farm, the farm refuses more fields, or the price is
            // above the current money.
            if (Plantfarm == null || !Plantfarm.CheckFieldsPlaceable() || Plantfarm.FieldTemplate.BuildPrice > GameManager.Instance.Money)
            {
                return null;
            }

            return ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Helper/Field.prefab");
        }

        public void ShowFieldPlant(GameObject plantPrefab)
        {
            // Any earlier plant is destroyed first, so at most one plant model is attached;
            // passing null just clears it.
            if (fieldPlant != null)
            {
                Destroy(fieldPlant);
                fieldPlant = null;
            }

            if (plantPrefab != null)
            {
                fieldPlant = Instantiate(plantPrefab, transform);
            }
        }

        public void SetupFences()
        {
            if (OriginCell == null)
            {
                return;
            }

            // OriginCell is treated as the centre of the footprint, e.g. origin (10,10) with
            // GridSize (3,3) gives start (9,9) and end (11,11).
            var start = OriginCell.GridPosition - new int2(GridSize.x / 2, GridSize.y / 2);
            var end = start + GridSize - new int2(1, 1);

            // Each fence shows unless every cell in the row or column just beyond that edge holds
            // a field of this same farm.
            fenceNorth.SetActive(!HasFieldNeighbours(new int2(start.x, end.y + 1), new int2(end.x, end.y + 1)));
            fenceEast.SetActive(!HasFieldNeighbours(new int2(end.x + 1, start.y), new int2(end.x + 1, end.y)));
            fenceSouth.SetActive(!HasFieldNeighbours(new int2(start.x, start.y - 1), new int2(end.x, start.y - 1)));
            fenceWest.SetActive(!HasFieldNeighbours(new int2(start.x - 1, start.y), new int2(start.x - 1, end.y)));
        }

        private bool HasFieldNeighbours(int2 from, int2 to)
        {
            for (int x = from.x; x <= to.x; x++)
            {
                for (int y = from.y; y <= to.y; y++)
                {
                    // A position with no cell yields null through the null-conditional and counts
                    // as a missing neighbour.
                    var field = BaseGrid.Instance.GetCell(new int2(x, y))?.GetPlaceable<Field>();

                    // Stops at the first cell without a field or with a field of another farm, so
                    // a side counts as covered only when fully bordered.
                    if (field == null || field.Plantfarm != Plantfarm)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
