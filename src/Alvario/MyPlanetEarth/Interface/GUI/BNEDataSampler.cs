/*
 * Turns the recorder's irregularly timed impact records into samples on a fixed grid spaced
 * SampleInterval apart, then serves neighbouring pairs of those samples with the event records
 * between them. Initialize hooks ProcessDataRecords to the recorder, seeds a first sample at the
 * earliest record's time rounded down to the grid, and sets _sampleRange to the next grid point.
 * Each Sample call linearly interpolates a value at _sampleRange from the latest known point
 * before it and a later raw record, then advances _sampleRange by one interval. Samples are keyed
 * by timestamp, and OnRecordAdded fires once per new key.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class BNEDataSampler
    {
        /// <summary>
        /// Raised from AddSampledData only when a timestamp not yet present is stored, so listeners
        /// never see a duplicate.
        /// </summary>
        public event Action<DataRecord> OnRecordAdded;
        /// <summary>
        /// Keyed by timestamp; holds grid-aligned samples and, after game over, the raw final
        /// record.
        /// </summary>
        public Dictionary<int, DataRecord> SampledData { get; private set; } = new();
        /// <summary>
        /// Read when seeding and after each sample; changing it after Initialize affects only later
        /// grid steps.
        /// </summary>
        public int SampleInterval { get; set; } = 15;

        /// <summary>
        /// Timestamp of the next grid point still to be interpolated; advanced by SampleInterval
        /// after each successful Sample.
        /// </summary>
        private int _sampleRange;

        public Dictionary<int, DataRecord> DataRecords =>
            GameManager.Instance.DataRecorder.DataRecords.IntervalImpactRecords;

        public Cabinet<int, EventDataRecord> EventRecords =>
            GameManager.Instance.DataRecorder.DataRecords.EventRecords;
        /// <summary>
        /// Counts pairs of neighbouring samples, which are the valid indexes for GetSample: three
        /// samples give 2, and an empty SampledData gives -1.
        /// </summary>
        public int SampleCount => SampledData.Count - 1;

        /// <summary>
        /// Returns the first grid timestamp, or 0 when there are no records yet. Subscribing first
        /// means records that arrive later keep extending the samples.
        /// </summary>
        public int Initialize()
        {
            GameManager.Instance.DataRecorder.OnRecordAdded += ProcessDataRecords;
            var initialSampleValue = SampleInitialRecord();
            _sampleRange = initialSampleValue + SampleInterval;
            ProcessDataRecords();

            // The last raw record is stored as-is to close the series, even when it lies between
            // grid points.
            if (GameOverManager.Instance.IsGameOver())
            {
                AddFinalSample();
            }

            return initialSampleValue;
        }

        /// <summary>
        /// The optional parameter lets this serve both as the recorder's record-added handler and
        /// as a direct call; the argument itself is not read.
        /// </summary>
        public void ProcessDataRecords(DataRecord record = null)
        {
            if (!DataRecords.Any())
            {
                return;
            }

            // Keeps filling grid points until one cannot be bracketed by a later raw record.
            while (Sample()) { }
        }

        // Getting Sample Between a list of samples
        public Sample GetSample(int sampleIndex)
        {
            // Sorting by TimeStamp makes index order chronological, since dictionary enumeration
            // order is not guaranteed.
            var samples = SampledData.Values.OrderBy(x => x.TimeStamp).ToList();
            var sampleA = samples.ElementAtOrDefault(sampleIndex);
            var sampleB = samples.ElementAtOrDefault(sampleIndex + 1);

            // The last index, or any index outside 0 to SampleCount - 1, has no pair and yields
            // null.
            if (sampleA == null || sampleB == null)
            {
                return null;
            }

            // Event keys are tested against the two sample times with MathUtility.IsNumberInRange.
            var eventRecords = SampleEventRecords(sampleA.TimeStamp, sampleB.TimeStamp);
            return new Sample(sampleA, sampleB, eventRecords);
        }

        private int SampleInitialRecord()
        {
            var record = GetEarliestEntry(DataRecords);

            if (record == null)
            {
                return default;
            }

            // Integer division rounds positive timestamps down to the grid: an earliest timestamp
            // of 37 with interval 15 gives 15 * 2 = 30, and _sampleRange then starts at 45.
            var initialSampleInterval = SampleInterval * (record.TimeStamp / SampleInterval);
            // The seed keeps the earliest record's Impact unchanged even though its time moves
            // back to the grid point.
            var initialRecord = new DataRecord(initialSampleInterval, record.Impact);
            AddSampledData(initialRecord);

            return initialSampleInterval;
        }

        private bool Sample()
        {
            // The starting point is the later of the newest sample and the newest raw record
            // before _sampleRange, so real data is used whenever it is newer than the last sample.
            var mostRecentSample = GetMostRecentRecord(_sampleRange);

            if (mostRecentSample == null)
            {
                return false;
            }

            // Returns false until a record exists past that point, so the grid never extrapolates
            // beyond the latest data.
            var nextRecord = GetNextRecord(mostRecentSample.TimeStamp);
            if (nextRecord == null)
            {
                return false;
            }

            var sampledData = Interpolate(_sampleRange, mostRecentSample, nextRecord);
            if (sampledData == null)
            {
                return false;
            }

            // Advancing only after success means a failed attempt is retried at the same grid
            // point on the next ProcessDataRecords call.
            _sampleRange += SampleInterval;
            AddSampledData(sampledData);

            return true;
        }

        private void AddFinalSample()
        {
            var finalRecord = GetMostRecentEntry(DataRecords);

            if (finalRecord == null)
            {
                return;
            }

            AddSampledData(finalRecord);
        }

        private void AddSampledData(DataRecord record)
        {
            var sample = record.TimeStamp;
            // Duplicate timestamps are ignored, which also stops the final record from replacing a
            // grid sample at the same time.
            if (SampledData.ContainsKey(sample))
            {
                return;
            }

            SampledData.Add(sample, record);
            OnRecordAdded?.Invoke(record);
        }

        private DataRecord Interpolate(int sampleRange, DataRecord a, DataRecord b)
        {
            var dt = b.TimeStamp - a.TimeStamp;
            var deltaOut = sampleRange - a.TimeStamp;
            // t is the fraction of the way from a to b: a at 30, b at 50 and sampleRange 45 give t
            // = 15 / 20 = 0.75.
            var t = (1f / dt) * deltaOut;
            var lerpedRecord = Impact.Lerp(a.Impact, b.Impact, t);

            return new DataRecord(sampleRange, lerpedRecord);
        }

        private DataRecord GetMostRecentRecord(int sampleRange)
        {
            var lastSampled = GetMostRecentEntry(SampledData, sampleRange);
            var lastRecord = GetMostRecentEntry(DataRecords, sampleRange);

            if (lastSampled == null)
            {
                return lastRecord;
            }

            if (lastRecord == null)
            {
                return null;
            }

            // On equal timestamps the raw record is chosen over the sample.
            return lastSampled.TimeStamp <= lastRecord.TimeStamp ? lastRecord : lastSampled;
        }

        /// <summary>
        /// A sampleRange of -1 means no bound; otherwise only keys strictly below sampleRange
        /// count. Returns null for an empty dictionary or when every key is excluded.
        /// </summary>
        private DataRecord GetMostRecentEntry(
            Dictionary<int, DataRecord> entries,
            int sampleRange = -1
        )
        {
            DataRecord most_recent = null;

            foreach (var timestamp in entries.Keys)
            {
                if (most_recent != null && timestamp <= most_recent.TimeStamp)
                {
                    continue;
                }

                if (sampleRange > -1 && timestamp >= sampleRange)
                {
                    continue;
                }

                most_recent = entries[timestamp];
            }

            return most_recent;
        }

        /// <summary>
        /// Linear scan for the smallest key; null when entries is empty.
        /// </summary>
        private DataRecord GetEarliestEntry(Dictionary<int, DataRecord> entries)
        {
            DataRecord earliest = null;

            foreach (var timestamp in entries.Keys)
            {
                if (earliest != null && timestamp >= earliest.TimeStamp)
                {
                    continue;
                }

                earliest = entries[timestamp];
            }

            return earliest;
        }

        /// <summary>
        /// Returns the first record met in DataRecords' enumeration order whose key is later than
        /// timestamp, or null if there is none.
        /// </summary>
        private DataRecord GetNextRecord(int timestamp)
        {
            foreach (var record in DataRecords.Keys)
            {
                if (record <= timestamp)
                {
                    continue;
                }

                return DataRecords[record];
            }

            return null;
        }

        private Cabinet<EventDataRecordType, EventDataRecord> SampleEventRecords(
            int timeA,
            int timeB
        )
        {
            // Every event record found under a matching key is grouped by its Type.
            var sampleEvents = new Cabinet<EventDataRecordType, EventDataRecord>();

            foreach (var records in EventRecords)
            {
                if (!MathUtility.IsNumberInRange(records.Key, timeA, timeB))
                {
                    continue;
                }

                foreach (var record in records.Value)
                {
                    sampleEvents.Add(record.Type, record);
                }
            }

            return sampleEvents;
        }
    }

    /// <summary>
    /// Pair of neighbouring samples A and B, with A the earlier as built by GetSample, plus the
    /// events collected between them.
    /// </summary>
    public class Sample
    {
        public DataRecord A { get; private set; }
        public DataRecord B { get; private set; }
        public Cabinet<EventDataRecordType, EventDataRecord> EventRecords { get; private set; } =
            new();

        public Sample(
            DataRecord a,
            DataRecord b,
            Cabinet<EventDataRecordType, EventDataRecord> eventRecords
        )
        {
            A = a;
            B = b;
            EventRecords = eventRecords;
        }
    }
}
