/*
 * Describes one logged change of an event type: when it happened, the impact recorded for that
 * type just before, and the new impact.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    [System.Serializable]
    public class EventDataRecord
    {
        public EventDataRecordType Type { get; private set; }
        public int Timestamp { get; private set; }
        /// <summary>
        /// Filled by DataRecords from the last impact of the same type; for the first event of a
        /// type it is the default Impact.
        /// </summary>
        public Impact PreviousImpact { get; private set; }
        public Impact Impact { get; private set; }

        public EventDataRecord(int timestamp, EventDataRecordType type, Impact previousImpact, Impact impact)
        {
            this.Timestamp = timestamp;
            this.Type = type;
            this.PreviousImpact = previousImpact;  
            this.Impact = impact;
        }
    }
}
