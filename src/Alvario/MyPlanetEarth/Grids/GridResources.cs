/*
 * Keeps a per-type cache of the MapResource components on cell placeables, and spawns trees with a
 * grow-in tween. RecomputeMapResources only raises a flag. The rescan happens in the next
 * LateUpdate, so several requests in one frame cost a single scan, and the cache stays stale until
 * then. After each scan, OnMapResourcesUpdated fires and the forest game value is recomputed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;
using DG.Tweening;

namespace Alvario.MyPlanetEarth.Grids
{
    public class GridResources : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private GameObject _treePrefab;

        private readonly Dictionary<MapResourceType, List<MapResource>> _mapResourceCache = 
            new Dictionary<MapResourceType, List<MapResource>>();

        public event Action OnMapResourcesUpdated;

        private bool _recomputeMapResources;

        private BaseGrid _grid;

        /// <summary>
        /// Must run before a pending recompute reaches LateUpdate, because the scan reads _grid.
        /// </summary>
        public void Setup(BaseGrid grid)
        {
            _mapResourceCache.Clear();
            _grid = grid;
        }

        public void RecomputeMapResources()
        {
            _recomputeMapResources = true;
        }

        private void LateUpdate()
        {
            if(_recomputeMapResources)
            {
                // The flag is cleared after the scan, so a request made while the scan runs is
                // also dropped.
                FindMapResources();
                _recomputeMapResources = false;
            }
        }

        private void FindMapResources()
        {
            // Only WOOD and STONE are rescanned. Any other type never enters the cache, and
            // GetMapResources returns an empty list for it.
            FindMapResources(MapResourceType.WOOD);
            FindMapResources(MapResourceType.STONE);

            OnMapResourcesUpdated?.Invoke();
            GameManager.Instance.GameValues.Forest.ComputeValue();
        }

        private void FindMapResources(MapResourceType type)
        {
            var mapResources = new List<MapResource>();

            foreach(var cell in _grid.Cells.Values)
            {
                if(cell.Placeable != null)
                {
                    var mapResource = cell.Placeable.GetComponent<MapResource>();

                    if(mapResource != null && mapResource.MapResourceType == type)
                    {
                        mapResources.Add(mapResource);
                    }
                }
            }

            // The list is replaced rather than changed, so lists handed out earlier keep their old
            // contents.
            _mapResourceCache[type] = mapResources;
        }

        public List<MapResource> GetMapResources(MapResourceType type)
        {
            if(!_mapResourceCache.ContainsKey(type))
            {
                return new List<MapResource>();
            }

            // Returns the cached list itself, so a caller that changes it changes the cache.
            return _mapResourceCache[type];
        }
        
        public void PlaceTree()
        {
            // Does nothing when the grid has no free land cell.
            var cell = _grid.GetRandomFreeLandCell();

            if (cell != null)
            {
                PlaceTree(cell);
            }
        }

        public void PlaceTree(BaseCell cell)
        {
            PlaceTree(cell, _treePrefab);
        }

        private void PlaceTree(BaseCell cell, GameObject prefab)
        {
            var mapResource = Instantiate(prefab).GetComponent<MapResource>();
            
            // The tree starts at zero scale and grows to full size over 2 seconds, with an elastic
            // ease whose parameter is 1.2.
            mapResource.gameObject.transform.localScale = Vector3.zero;
            mapResource.gameObject.transform.DOScale(Vector3.one, 2f).SetEase(Ease.OutElastic, 1.2f);

            // Setup runs before Settle places the resource on the cell.
            mapResource.Setup();
            mapResource.Settle(cell);
        }

    }
}
