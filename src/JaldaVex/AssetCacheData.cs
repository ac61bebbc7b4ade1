/*
 * Record of a cached Unity asset with the time it was last used and two flags about how it was
 * cached and loaded; all four values are set once in the constructor and exposed through read-only
 * properties.
 */
using UnityEngine;

namespace JaldaVex
{
    public class AssetCacheData
    {
        Object asset;
        int lastUsedTime;
        bool timebasedCached;
        bool loadedByLabel;


        public AssetCacheData(Object asset, int lastUsedTime, bool timebasedCached, bool loadedByLabel)
        {
            this.asset = asset;
            this.lastUsedTime = lastUsedTime;
            this.timebasedCached = timebasedCached;
            this.loadedByLabel = loadedByLabel;
        }

        public Object Asset
        {
            get { return asset; }
        }

        public int LastUsedTime
        {
            get { return lastUsedTime; }
        }

        public bool TimeBasedCached
        {
            get { return timebasedCached; }
        }

        public bool LoadedByLabel
        {
            get { return loadedByLabel; }
        }
    }
}
