/*
 * A recycling building that reports itself as not deletable. It recomputes the global nuclear
 * trash capacity after it becomes active or paused, is placed or is deleted. It opens the atomic
 * depony popup and saves itself as a trash-building record.
 */
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class AtomicTrashDepony : RecyclingBuilding
    {
        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            // Unlike the energy buildings, the base state change runs first and the capacity is
            // recomputed afterwards.
            GameManager.Instance.GameValues.NuclearTrashCapacity.ComputeValue();
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            GameManager.Instance.GameValues.NuclearTrashCapacity.ComputeValue();
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            GameManager.Instance.GameValues.NuclearTrashCapacity.ComputeValue();
        }

        public override void Delete()
        {
            base.Delete();
            GameManager.Instance.GameValues.NuclearTrashCapacity.ComputeValue();
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<AtomicDeponyPopup>(this);
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A new record for each save; base.Save fills it, and it is then appended to the
            // savegame's trash-building list.
            Savedata = new TrashBuildingSavedata();
            base.Save(savegame);
            savegame.TrashBuildingSavedata.Add(Savedata);
        }

        public override bool IsDeletable()
        {
            return false;
        }
    }
}
