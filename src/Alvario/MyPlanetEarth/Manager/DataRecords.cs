/*
 * Serialisable store of recorded data, written with Newtonsoft.Json through the JsonProperty
 * attributes. Interval records are keyed by timestamp, so there is at most one per timestamp.
 * Event records go into a Cabinet keyed by timestamp, while RecentImpacts keeps the latest impact
 * of each event type. That last impact is used both to decide whether a new event is needed and to
 * fill an event's previous value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Manager
{
    [System.Serializable]
    public class DataRecords
    {
        [JsonProperty]
        public Dictionary<int, DataRecord> IntervalImpactRecords { get; private set; } = new();

        [JsonProperty]
        public Cabinet<int, EventDataRecord> EventRecords { get; private set; } = new();

        /// <summary>
        /// Private, but marked JsonProperty so it is saved too; after a load, change detection and
        /// previous values carry on from the saved state.
        /// </summary>
        [JsonProperty]
        private Dictionary<EventDataRecordType, Impact> RecentImpacts { get; set; } = new();

        public void AddIntervalRecord(DataRecord record)
        {
            int timestamp = record.TimeStamp;
            // A second record at the same timestamp replaces the first instead of throwing.
            if (IntervalImpactRecords.ContainsKey(timestamp))
                IntervalImpactRecords[timestamp] = record;
            else IntervalImpactRecords.Add(timestamp, record);
        }

        public void AddEventRecord(int timestamp, EventDataRecordType type, Impact impact)
        {
            // The previous impact is read before AddRecentImpact overwrites it; the first event of
            // a type gets the default Impact as its previous value.
            EventDataRecord record = new EventDataRecord(timestamp, type, GetRecentImpact(type), impact);
            EventRecords.Add(record.Timestamp, record);
            AddRecentImpact(type, impact);
        }

        public bool RequiresValueChangeEvent(EventDataRecordType type, Impact impact)
        {
            // A type with no recorded impact always needs an event; otherwise IsEqual is called
            // with a tolerance of 0.001.
            if (!RecentImpacts.ContainsKey(type)) return true;
            return !RecentImpacts[type].IsEqual(impact, 0.001f);
        }
        /// <summary>
        /// Clears all recorded Data AND recent impact data.
        /// </summary>
        public void Clear()
        {
            IntervalImpactRecords.Clear();
            EventRecords.Clear();
            RecentImpacts.Clear();
        }

        private void AddRecentImpact(EventDataRecordType type, Impact impact)
        {
            if (RecentImpacts.ContainsKey(type))
                RecentImpacts[type] = impact;
            else RecentImpacts.Add(type, impact);
        }

        private Impact GetRecentImpact(EventDataRecordType type)
        {
            return RecentImpacts.ContainsKey(type) ? RecentImpacts[type] : default;
        }
    }
}
