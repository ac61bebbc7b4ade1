/*
 * A nuclear power plant that sets or clears its NoAtomicTrashSpace pause flag from
 * NuclearTrashCycle.IsNuclearPowerEnabled. It recomputes the global nuclear trash increase rate
 * whenever it becomes active or paused, is placed or is deleted.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class AtomPowerPlant : ProductEnergyBuilding
    {
        public override void SetPausedConditions()
        {
            // The flag is set or cleared on every call, so it follows the current result instead
            // of staying raised once set.
            if(!NuclearTrashCycle.IsNuclearPowerEnabled())
            {
                PauseCondition |= PauseConditions.NoAtomicTrashSpace;
            }
            else
            {
                PauseCondition &= ~PauseConditions.NoAtomicTrashSpace;
            }
            
            // The base call runs after the flag update, so any use of PauseCondition inside it
            // sees the new value.
            base.SetPausedConditions();
        }
        
        protected override void ChangedToActive()
        {
            GameManager.Instance.GameValues.NuclearTrashIncreaseRate.ComputeValue();
            base.ChangedToActive();
        }

        protected override void ChangedToPaused()
        {
            GameManager.Instance.GameValues.NuclearTrashIncreaseRate.ComputeValue();
            base.ChangedToPaused();
        }

        public override void Settle(Grids.Cells.BaseCell originCell)
        {
            // Here and in Delete the rate is recomputed after the base call, while the two state
            // hooks recompute before calling base.
            base.Settle(originCell);
            GameManager.Instance.GameValues.NuclearTrashIncreaseRate.ComputeValue();
        }

        public override void Delete()
        {
            base.Delete();
            GameManager.Instance.GameValues.NuclearTrashIncreaseRate.ComputeValue();
        }
    }
}
