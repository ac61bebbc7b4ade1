/*
 * Harvestable map resource, such as wood or stone, placed on the grid. Setup looks up the capacity
 * template and shows one random mesh variant. Settle fills the resource to capacity, tints it and
 * triggers RecomputeMapResources, and Harvest drains it and deletes it at zero. Save and Load
 * store and restore the remaining amount, placement and prefab name. The tint runs from white when
 * full, through yellow, to red when empty.
 */
using System.Collections.Generic;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment.World
{
    [RequireComponent(typeof(BoxCollider))]
    public class MapResource : Placeable, ISaveable
    {
        [Header("MapResource References")]
        [SerializeField] private List<GameObject> meshs = new List<GameObject>();

        [Header("MapResource Attributes")]
        [SerializeField] private MapResourceType _mapResourceType;
        [SerializeField] private Vector2Int layerOffset;

        [SerializeField] private int resourceTemplateId;
        [SerializeField] private int resourceAmount;

        private int currentResourceAmount;

        /// <summary>
        /// Set in Setup; Settle and SetTintColor read its Capacity, so Setup must run before
        /// Settle.
        /// </summary>
        private MapRessourcesTemplate template;

        public MapResourceType MapResourceType { get => _mapResourceType; set => _mapResourceType = value; }
        public int ResourceTemplateId => resourceTemplateId;
        public int CurrentResourceAmount => currentResourceAmount;

        public override void Setup()
        {
            base.Setup();

            template = MapRessourcesTemplate.GetConfigByResourceId(resourceTemplateId);

            // Exactly one child mesh stays active; with no variants, the children are left as they
            // are.
            if (meshs.Count > 0)
            {
                int randomIndex = Random.Range(0, meshs.Count);
                for (int i = 0; i < meshs.Count; i++)
                {
                    meshs[i].SetActive(i == randomIndex);
                }
            }
        }

        public override void Delete()
        {
            base.Delete();
            BaseGrid.Instance.GridResources.RecomputeMapResources();
        }

        private void SetTintColor()
        {
            if (template == null || template.Capacity <= 0)
            {
                return;
            }

            // With capacity 100, 75 left gives 0.75 and t = 0.5, halfway from yellow to white; 20
            // left gives 0.2 and t = 0.4 from red toward yellow. Color.Lerp clamps t, so amounts
            // below zero show pure red and amounts above capacity pure white.
            var resourcePercent = (float)currentResourceAmount / (float)template.Capacity;

            var color = Color.white;

            if (resourcePercent >= 0.5)
            {
                color = Color.Lerp(Color.yellow, Color.white, (resourcePercent - 0.5f) / (1f - 0.5f));
            }
            else
            {
                color = Color.Lerp(Color.red, Color.yellow, resourcePercent / 0.5f);
            }

            // Applies to every child renderer with a material; .material gives each renderer its
            // own instance, so other objects sharing the material keep their colour.
            foreach (var meshRenderer in GetComponentsInChildren<MeshRenderer>())
            {
                if (meshRenderer.materials.Length > 0)
                {
                    meshRenderer.material.SetColor("_TintColor", color);
                }
            }
        }

        public override void Settle(Grids.Cells.BaseCell originCell)
        {
            base.Settle(originCell);

            // A freshly settled resource starts full here; Load overwrites this afterwards with
            // the saved amount.
            currentResourceAmount = template.Capacity;

            SetTintColor();

            BaseGrid.Instance.GridResources.RecomputeMapResources();
        }

        public void Harvest(int amount)
        {
            // Harvesting more than remains takes the amount below zero; the resource is then
            // deleted just as at exactly zero.
            currentResourceAmount -= amount;
            SetTintColor();

            if (currentResourceAmount <= 0)
            {
                Delete();
            }
        }

        /// <summary>
        /// Both overrides return false, so resources report themselves as neither interactable nor
        /// rotatable.
        /// </summary>
        public override bool IsInteractable()
        {
            return false;
        }

        public override bool IsRotatable()
        {
            return false;
        }

        /// <summary>
        /// Returns the pending load operation; callers attach OnDone to receive the forest prefab.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadForestResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Forest.prefab");
        }

        public void Save(Savegame.Savegame savegame)
        {
            // Name comes from GetPrefabName, which gives Forest or Stone by type; any other type
            // saves a null name.
            savegame.MapResourceSaveData.Add(new MapResourceSavedata()
            {
                LeftResources = currentResourceAmount,
                Position = transform.position,
                Name = GetPrefabName(),
                Rotation = transform.eulerAngles,
                OriginCellIndex = new Vector2Int(OriginCell.GridPosition.x, OriginCell.GridPosition.y),
            });
        }

        public void Load(Savedata savedata)
        {
            MapResourceSavedata data = (MapResourceSavedata) savedata;

            Grids.Cells.BaseCell cell = BaseGrid.Instance.GetCell(data.OriginCellIndex);

            // A saved resource whose origin cell is already taken is dropped by destroying this
            // object instead of placing it there.
            if (!cell.IsCellFree())
            {
                Destroy(gameObject);
                return;
            }

            transform.position = data.Position;
            transform.rotation = Quaternion.Euler(data.Rotation);

            // Settle must run before the saved amount is restored, because it resets the amount to
            // full capacity.
            Settle(cell);

            currentResourceAmount = data.LeftResources;

            SetTintColor();
        }

        private string GetPrefabName()
        {
            switch (MapResourceType)
            {
                case MapResourceType.WOOD:
                    return "Forest";
                case MapResourceType.STONE:
                    return "Stone";
            }

            return null;
        }
    }
}
