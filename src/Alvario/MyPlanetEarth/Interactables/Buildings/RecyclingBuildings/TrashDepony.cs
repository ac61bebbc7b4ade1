/*
 * A recycling building that recomputes the global disposed trash capacity after it becomes active
 * or paused, is placed or is deleted. It opens the depony popup and saves itself as a
 * trash-building record. Its presence is what RecyclingFactory.HasTrashDeposit checks for.
 */
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class TrashDepony : RecyclingBuilding, ISaveable
    {
        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            // The base state change runs first, and only then is the capacity recomputed.
            GameManager.Instance.GameValues.DisposedTrashCapacity.ComputeValue();
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            GameManager.Instance.GameValues.DisposedTrashCapacity.ComputeValue();
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            GameManager.Instance.GameValues.DisposedTrashCapacity.ComputeValue();
        }

        public override void Delete()
        {
            base.Delete();
            GameManager.Instance.GameValues.DisposedTrashCapacity.ComputeValue();
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<DeponyPopup>(this);
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A new record for each save; base.Save fills it, and it is then appended to the
            // savegame's trash-building list.
            Savedata = new TrashBuildingSavedata();
            base.Save(savegame);
            savegame.TrashBuildingSavedata.Add(Savedata);
        }

        public override void Load(Savedata savedata)
        {
            // Only delegates to the base; this building adds nothing of its own to load.
            base.Load(savedata);
        }
    }
}
