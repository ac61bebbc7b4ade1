/*
 * Builds the per-category impact breakdown for a Sample that runs from timestamp A to timestamp B.
 * DisplaySample clears the old rows and adds one row for each of a fixed list of event record
 * types, in a set order. For user-action types the row sums the Impact of every record in the
 * sample. For the other types it simulates by carrying a current impact across each time step.
 * Rows are kept in _entries so that GetTotalBNEValue can sum them, and the summary display is
 * refreshed once all rows exist.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using TMPro;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallGraphDetailsView : TownhallBNEView
    {
        [SerializeField] private TownhallGraphDetailsEntry _entryPrefab;
        [SerializeField] private Transform _content;
        [SerializeField] private TownhallImpactsSummaryDisplay _summaryDisplay;
        [SerializeField] private TMP_Text _placeholderText;
        
        /// <summary>
        /// Mirrors the rows under _content. DisplaySample clears both together, so its sums never
        /// include rows from an earlier sample.
        /// </summary>
        private readonly List<TownhallGraphDetailsEntry> _entries = new List<TownhallGraphDetailsEntry>();

        public void Setup()
        {
            _content.ClearContent();
            _summaryDisplay.Setup();
            _placeholderText.gameObject.SetActive(true);
        }

        public void DisplaySample(Sample sample)
        {
            _entries.Clear();
            _content.ClearContent();
            DisplayEntry(EventDataRecordType.UNUSED_SPACE_CHANGE, sample);
            DisplayEntry(EventDataRecordType.USED_SPACE_CHANGE, sample);
            DisplayEntry(EventDataRecordType.FOREST_CHANGE, sample);
            DisplayEntry(EventDataRecordType.UNEMPLOYMENT_CHANGE, sample);
            DisplayEntry(EventDataRecordType.POPULATION_SHORTAGE_CHANGE, sample);
            DisplayEntry(EventDataRecordType.ENERGY_SHORTAGE_CHANGE, sample);
            DisplayEntry(EventDataRecordType.TRASH_CHANGE, sample);
            DisplayEntry(EventDataRecordType.TRAFFIC_CHANGE, sample);
            DisplayEntry(EventDataRecordType.TOTAL_BUILDINGS_CHANGE, sample);
            DisplayEntry(EventDataRecordType.CONSUMER_REQUEST_ACCEPTED, sample);
            DisplayEntry(EventDataRecordType.CONSUMER_REQUEST_DENIED, sample);
            DisplayEntry(EventDataRecordType.EXPORT_TRADE_ACCEPTED, sample);
            DisplayEntry(EventDataRecordType.IMPORT_TRADE_ACCEPTED, sample);
            _summaryDisplay.Refresh();
            
            // Every listed type adds a row, so _entries is not empty here and the placeholder ends
            // up hidden after each DisplaySample.
            _placeholderText.gameObject.SetActive(!_entries.Any());
        }

        private void DisplayEntry(EventDataRecordType type, Sample sample)
        {
            // User-action types add up discrete records, while the other types describe a state
            // that holds until the next record changes it.
            Impact impact = type.IsUserAction() ? CalculateUserActionImpact(type, sample) : CalculateSimulatedImpact(type, sample);
            var entry = Instantiate(_entryPrefab, _content);
            entry.Setup(type, impact);
            _entries.Add(entry);
        }

        private Impact CalculateSimulatedImpact(EventDataRecordType type, Sample sample)
        {
            Dictionary<int, EventDataRecord> records = GetRecords(type, sample);
            return SimulateTotalImpact(type, records, sample.A.TimeStamp, sample.B.TimeStamp);
        }

        private Impact CalculateUserActionImpact(EventDataRecordType type, Sample sample)
        {
            // The default Impact is the zero starting sum. When the sample has no records of this
            // type, GetUserActionRecords returns null, the ?. skips the loop and the row shows
            // zero.
            Impact impact = default;
            List<EventDataRecord> records = GetUserActionRecords(type, sample);
            records?.ForEach(x => impact += x.Impact);
            return impact;
        }

        private Dictionary<int, EventDataRecord> GetRecords(EventDataRecordType type, Sample sample)
        {
            // Returns null rather than an empty dictionary; SimulateTotalImpact reads null as no
            // records in the sample and falls back to the full history.
            if(!sample.EventRecords.Any(type))
            {
                return null;
            }

            Dictionary<int, EventDataRecord> records = new Dictionary<int, EventDataRecord>();
            foreach(var record in sample.EventRecords.GetValues(type))
            {                    
                // Only the first record at each timestamp is kept, and later records with the same
                // timestamp are dropped.
                if(!records.ContainsKey(record.Timestamp))
                {
                    records.Add(record.Timestamp, record);
                }
            }

            return records;
        }

        private List<EventDataRecord> GetUserActionRecords(EventDataRecordType type, Sample sample)
        {
            if(!sample.EventRecords.Any(type))
            {
                return null;
            }

            List<EventDataRecord> records = new List<EventDataRecord>();
            foreach(var record in sample.EventRecords.GetValues(type))
            {
                records.Add(record);
            }

            return records;
        }

        /// <summary>
        /// Adds the current impact once for each integer step in [timeA, timeB). The starting value
        /// is the PreviousImpact of the record with the smallest timestamp, or, when there are no
        /// records, the latest impact recorded before timeA. Example: timeA=10, timeB=14 and one
        /// record at 12 with PreviousImpact P and Impact X: steps 10 and 11 add P, steps 12 and 13
        /// add X, for a total of 2P+2X. If timeB is not greater than timeA the loop never runs and
        /// the result is the default.
        /// </summary>
        private Impact SimulateTotalImpact(EventDataRecordType type,  Dictionary<int, EventDataRecord> records, int timeA, int timeB)
        {
            Impact totalImpact = default;
            Impact currentImpact = default;

            if(records == null)
            {
                currentImpact = GetMostRecentImpact(type, timeA);
            }
            else
            {
                // OrderBy sorts ascending, so First returns the smallest timestamp in the
                // dictionary.
                int mostRecentTime = records.Keys.OrderBy(x => x).First();
                currentImpact = records[mostRecentTime].PreviousImpact;
            }

            for (int i = timeA; i < timeB; i++)
            {
                if(records != null && records.ContainsKey(i))
                {
                    currentImpact = records[i].Impact;
                }
                
                totalImpact += currentImpact;
            }
            
            return totalImpact;
        }

        private Impact GetMostRecentImpact(EventDataRecordType type, int timestamp)
        {
            // Searches every event record held by the recorder, not just the sample, to find the
            // value that held before the sample began.
            Cabinet<int, EventDataRecord> records = GameManager.Instance.DataRecorder.DataRecords.EventRecords;
            EventDataRecord mostRecentRecord = null;
            foreach(KeyValuePair<int, List<EventDataRecord>> recordPair in records)
            {
                foreach(EventDataRecord record in recordPair.Value)
                {
                    if(record.Type != type)
                    {
                        continue;
                    }

                    // Only records strictly before the timestamp count. Because the later test
                    // uses a strict greater-than, the first record found at a tied timestamp is
                    // kept.
                    if(record.Timestamp >= timestamp)
                    {
                        continue;
                    }

                    if(mostRecentRecord == null)
                    {
                        mostRecentRecord = record;
                        continue;
                    }

                    if(record.Timestamp > mostRecentRecord.Timestamp)
                    {
                        mostRecentRecord = record;
                        continue;
                    }
                }
            }
            
            // Returns the default Impact when no earlier record of this type exists.
            return mostRecentRecord == null ? default : mostRecentRecord.Impact;
        }

        /// <summary>
        /// Adds up every row's value for the type, giving 0 when there are no rows.
        /// </summary>
        public override float GetTotalBNEValue(BNEType type)
        {
            float result = 0;
            _entries.ForEach(x => result += x.GetTotalBNEValue(type));
            return result;
        }
    }
}
