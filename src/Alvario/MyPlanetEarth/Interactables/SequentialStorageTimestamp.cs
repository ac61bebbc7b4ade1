/*
 * Pairs a stored item id with the local time it was recorded. JsonProperty lets Newtonsoft.Json
 * serialize the private setters and fill them again on load.
 */
using Newtonsoft.Json;
using System;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class SequentialStorageTimestamp
    {
        [JsonProperty]
        public DateTime Timestamp { get; private set; }
        [JsonProperty]
        public int ItemId { get; private set; }

        public SequentialStorageTimestamp(int itemId)
        {
            Timestamp = DateTime.Now;
            ItemId = itemId;
        }
    }
}
