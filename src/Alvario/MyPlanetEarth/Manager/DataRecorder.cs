/*
 * Samples the GameManager's economy, ecology and social values into a DataRecords store on a
 * repeating coroutine hosted by the GameManager, and raises OnRecordAdded after each sample.
 * Separately, it logs event records for the BNEImpacts factors, only when a factor's impact
 * differs from the last one stored for its type. StartRecording must run for periodic sampling to
 * happen, and ClearRecords stops it again.
 */
using System;
using System.Collections;

using Alvario.MyPlanetEarth.YieldInstructions;

namespace Alvario.MyPlanetEarth.Manager 
{
    public class DataRecorder
    {
        private readonly GameManager _gameManager;
        private UnityEngine.Coroutine _addRecordRoutine;
        public int Interval { get; private set; }
        public DataRecords DataRecords { get; private set; } = new();

        public event Action<DataRecord> OnRecordAdded;

        public DataRecorder(GameManager gameManager, int interval = 10)
        {
            _gameManager = gameManager;
            Interval = interval;
        }

        /// <summary>
        /// A null argument is ignored and the current store is kept; otherwise later snapshots and
        /// events go into the given store, for example one restored from a save.
        /// </summary>
        public void SetData(DataRecords other)
        {
            if (other != null) DataRecords = other;
        }

        /// <summary>
        /// Takes an immediate sample, then stops any running routine so only one sampling loop
        /// exists. The routine's first pass samples again at once; if game time has not moved,
        /// AddIntervalRecord overwrites the earlier entry with the same timestamp.
        /// </summary>
        public void StartRecording()
        {
            SnapshotRecord();

            if (_addRecordRoutine != null)
                _gameManager.StopCoroutine(_addRecordRoutine);

            _addRecordRoutine = _gameManager.StartCoroutine(AddRecordRoutine());
        }

        /// <summary>
        /// Stops periodic sampling as well as wiping interval records, event records and recent
        /// impacts; sampling resumes only after another StartRecording.
        /// </summary>
        public void ClearRecords()
        {
            if (_addRecordRoutine != null)
                _gameManager.StopCoroutine(_addRecordRoutine);

            DataRecords.Clear();
        }

        // Adds a record all Interval ticks.
        private IEnumerator AddRecordRoutine()
        {
            // One wait object is created and reused for every pass of the loop.
            var wait = new WaitForTicks(Interval);
            while (true)
            {
                SnapshotRecord();
                yield return wait;
            }
        }

        /// <summary>
        /// Stores the record before raising OnRecordAdded, so listeners can already find it in
        /// DataRecords.
        /// </summary>
        public void SnapshotRecord()
        {
            Impact impact = new Impact(_gameManager.Economy, _gameManager.Ecology, _gameManager.Social);
            DataRecord record = new DataRecord(_gameManager.TotalGameTime, impact);
            DataRecords.AddIntervalRecord(record);
            OnRecordAdded?.Invoke(record);
        }

        /// <summary>
        /// Checks nine factors in turn; each one gets an event record only if its impact changed
        /// since the last record of that type.
        /// </summary>
        public void SnapshotEnvironmentRecords()
        {
            BNEImpacts impacts = _gameManager.BNEImpacts;
            SnapshotEventRecord(EventDataRecordType.UNUSED_SPACE_CHANGE, impacts.UnusedSpaceImpact);
            SnapshotEventRecord(EventDataRecordType.USED_SPACE_CHANGE, impacts.BuiltSpaceImpact);
            SnapshotEventRecord(EventDataRecordType.FOREST_CHANGE, impacts.ForestImpact);
            SnapshotEventRecord(EventDataRecordType.UNEMPLOYMENT_CHANGE, impacts.UnemploymentImpact);
            SnapshotEventRecord(EventDataRecordType.POPULATION_SHORTAGE_CHANGE, impacts.PopulationShortageImpact);
            SnapshotEventRecord(EventDataRecordType.ENERGY_SHORTAGE_CHANGE, impacts.EnergyShortageImpact);
            SnapshotEventRecord(EventDataRecordType.TRASH_CHANGE, impacts.TrashImpact);
            SnapshotEventRecord(EventDataRecordType.TRAFFIC_CHANGE, impacts.TrafficImpact);
            SnapshotEventRecord(EventDataRecordType.TOTAL_BUILDINGS_CHANGE, impacts.TotalBuildingImpact);
        }

        /// <summary>
        /// Unlike SnapshotEventRecord this records without a change check, but it still updates the
        /// recent impact that later checks compare against.
        /// </summary>
        public void AddEventRecord(EventDataRecordType type, Impact impact)
        {
            DataRecords.AddEventRecord(_gameManager.TotalGameTime, type, impact);
        }

        private void SnapshotEventRecord(EventDataRecordType type, Impact impact)
        {
            if (DataRecords.RequiresValueChangeEvent(type, impact))
            {
                DataRecords.AddEventRecord(_gameManager.TotalGameTime, type, impact);
            }
        }
    }
}
