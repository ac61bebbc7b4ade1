/*
 * Placeable trash container with a fill level kept between 0 and Capacity, which is read from the
 * trash config on every access. Setup sets the load and cell and plays a grow-in tween. Unplace
 * frees the cell, recomputes free space and destroys the object after a shrink tween. AddLoad and
 * RemoveLoad return the amount that didn't fit or wasn't covered. Save writes the cell, load and
 * type into a savedata list.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class WorldTrashContainer : Placeable
    {
        [SerializeField]
        private ContainerType _type;
        public ContainerType Type => _type;

        private float _load;
        public float Load => _load;
        private BaseCell _cell;
        public BaseCell Cell => _cell;

        public static float Capacity { get { return TrashTemplate.GetConfig().Capacity; } }


        public void Setup(float load, BaseCell cell)
        {
            if(cell == null)
            {
                // With a null cell nothing is set and no spawn animation plays, so the container
                // keeps its previous load and cell.
                return;
            }

            _load = Mathf.Clamp(load, 0f, Capacity);
            _cell = cell;

            AnimateSpawn();
        }

        public void Unplace()
        {
            if(_cell == null)
            {
                return;
            }

            _cell.Unoccupy();
            GameManager.Instance.GameValues.FreeSpace.ComputeValue();
            AnimateDespawn().OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }

        public float AddLoad(float trash)
        {
            // Amounts too small to count come back unchanged, as if nothing was accepted.
            if (!DecimalUtility.HasPositiveSignificance(trash))
                return trash;

            // Returns the overflow: with Capacity 10 and load 7, adding 5 sets the load to 10 and
            // returns 2.
            float result = _load + trash;
            _load = Mathf.Clamp(result, 0f, Capacity);
            return Mathf.Max(result - Capacity, 0f);
        }

        public float RemoveLoad(float capacity)
        {
            if (!DecimalUtility.HasPositiveSignificance(capacity))
                return capacity;

            // Returns demand minus what was held: with Capacity 10 and load 4, removing 6 empties
            // it and returns 2, while removing 3 leaves 1 and returns -1.
            float result = capacity - Mathf.Clamp(_load, 0f, Capacity);
            _load = Mathf.Clamp(_load - capacity, 0f, Capacity);
            return result;
        }

        public float Empty()
        {
            float result = _load;
            _load = 0f;
            return result;
        }

        public bool IsEmpty()
        {
            return !DecimalUtility.HasPositiveSignificance(_load);
        }

        public void Save(List<TrashSavedata> savedata)
        {
            TrashSavedata item = new TrashSavedata();
            // Needs a cell from Setup; only the cell's x and y grid coordinates are stored.
            item.cellPosition = new Vector2Int(_cell.GridPosition.x, _cell.GridPosition.y);
            item.load = _load;
            item.type = _type;
            savedata.Add(item);
        }

        private void AnimateSpawn()
        {
            transform.localScale = Vector3.zero;
            // Grows from zero to full scale over two seconds with an elastic overshoot.
            transform.DOScale(1f, 2f).SetEase(Ease.OutElastic, 1.2f);
        }

        private Tween AnimateDespawn()
        {
            return transform.DOScale(0f, 1f).SetEase(Ease.OutCubic);
        }

        public enum ContainerType
        {
            TRASH_CONTAINER,
            TRASH_CANS,
            TRASH_BAGS
        }
    }
}
