/*
 * Ties a timed process to one house's current population need and ends that need in one of two
 * ways. SolvePopulationNeed takes the requested items from global storage, pays their reward money
 * and applies the accept impact, while DeclinePopulationNeed applies only the deny impact. When
 * the process runs out, the need counts as declined, but only if the house still points at this
 * process. Both paths record the need in the game's population need list, then clear it from the
 * house, stop the process, remove its pin and start the house's idle process.
 */
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Manager
{
    public class PopulationNeedProcess : Process
    {
        private readonly House _house;

        public PopulationNeedProcess(House house, float value) : base(value)
        {
            _house = house;
            // Both constructors subscribe the expiry handler, so a process rebuilt from saved data
            // declines on timeout just like a new one.
            Setup();
        }

        public PopulationNeedProcess(House house, Processdata processData) : base(processData)
        {
            _house = house;
            Setup();
        }

        private void Setup()
        {
            OnFinish += PopulationNeedExpired;
        }

        public void SolvePopulationNeed()
        {
            House.PopulationNeed populationNeed = _house.CurrentNeed;
            // Returns without effect when the house has no need, so a solve or decline after
            // FinishPopulationNeed has cleared the need does nothing.
            if (populationNeed == null)
            {
                return;
            }

            GlobalStorage.Instance.RemoveFromStorage(populationNeed.itemTemplate, populationNeed.ItemCount);
            // The reward is per item: 3 items at 20 reward money each pay 60.
            GameManager.Instance.Money += populationNeed.ItemCount * populationNeed.Template.RewardMoney;
            ApplyImpact(populationNeed.Template.GetAcceptImpact(), EventDataRecordType.CONSUMER_REQUEST_ACCEPTED);
            SoundManager.Instance.PlayNeedsAcceptedSound();

            GameManager.Instance.PopulationNeeds.AddSolvedPopulationNeed(populationNeed);
            FinishPopulationNeed();
        }

        public void DeclinePopulationNeed()
        {
            House.PopulationNeed populationNeed = _house.CurrentNeed;
            if (populationNeed == null)
            {
                return;
            }

            ApplyImpact(populationNeed.Template.GetDenyImpact(), EventDataRecordType.CONSUMER_REQUEST_DENIED);
            SoundManager.Instance.PlayNeedsDeclinedSound();

            GameManager.Instance.PopulationNeeds.AddDeclinedPopulationNeed(populationNeed);
            FinishPopulationNeed();
        }

        private void PopulationNeedExpired(Process process)
        {
            // A process that finishes after the house has moved on to another process leaves the
            // house alone.
            if (_house.PopulationNeedProcess == this)
            {
                DeclinePopulationNeed();
            }
        }

        private void ApplyImpact(Impact impact, EventDataRecordType recordType)
        {
            GameManager.Instance.Ecology += impact.ecology;
            GameManager.Instance.Economy += impact.economy;
            GameManager.Instance.Social += impact.social;
            GameManager.Instance.DataRecorder.AddEventRecord(recordType, impact);
        }

        private void FinishPopulationNeed()
        {
            _house.CurrentNeed = null;
            _house.StopPopulationNeedProcess();

            if (_house.PopulationNeedPin != null)
            {
                _house.PopulationNeedPin.Destroy();
                _house.PopulationNeedPin = null;
            }

            _house.StartPopulationIdleProcess();
            _house.OnCurrentNeedChanged?.Invoke();
        }
    }
}
