/*
 * A recycling building with its own popup that recomputes three global values after it becomes
 * active or paused, is placed or is deleted: fuel trash capacity, trash recycle rate and energy.
 * It saves itself as a trash-building record.
 */
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class TrashBurnFactory : RecyclingBuilding
    {
        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<TrashBurnFactoryPopup>(this);
        }

        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            ComputeValues();
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            ComputeValues();
        }

        public override void Settle(Grids.Cells.BaseCell originCell)
        {
            base.Settle(originCell);
            ComputeValues();
        }

        public override void Delete()
        {
            base.Delete();
            ComputeValues();
        }

        /// <summary>
        /// Computes the Values influenced by this trash burn factory.
        /// </summary>
        private void ComputeValues()
        {
            // All three values are recomputed on every change, even when only one of them could be
            // affected.
            GameManager.Instance.GameValues.FuelTrashCapacity.ComputeValue();
            GameManager.Instance.GameValues.TrashRecycleRate.ComputeValue();
            GameManager.Instance.GameValues.Energy.ComputeValue();
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A new record for each save; base.Save fills it, and it is then appended to the
            // savegame's trash-building list.
            Savedata = new TrashBuildingSavedata();
            base.Save(savegame);
            savegame.TrashBuildingSavedata.Add(Savedata);
        }
    }
}
