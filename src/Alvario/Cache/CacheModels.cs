/*
 * Serializable records of the cache index: each UrlEntityPair links a URL key to a CacheEntity
 * with file name, content hash, optional expire date string and Unix creation time, and
 * CacheWrapper holds the list that JsonUtility saves.
 */
using System;
using System.Collections.Generic;
using Alvario.Various;
using UnityEngine;

namespace Alvario.Cache
{
    [Serializable]
    public class CacheEntity
    {
        [SerializeField]
        public string ExpireDate;
        [SerializeField]
        public string Hash;
        [SerializeField]
        public string FileName;
        [SerializeField]
        public string Url;
        [SerializeField]
        public int CreationTimestamp;
    }

    [Serializable]
    public class CacheWrapper
    {
        [SerializeField]
        public List<UrlEntityPair> CachedFiles = new List<UrlEntityPair>();
    }
    
    [Serializable]
    public class UrlEntityPair : StringObjectPair<CacheEntity>
    {
    }
}
