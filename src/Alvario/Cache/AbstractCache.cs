/*
 * Keeps downloaded objects on disk under the persistent data path, with a JSON index that maps
 * each URL to an entry naming a file derived from a hash of that URL. LoadCache must run first: it
 * sets the cache name that every path depends on, creates the folder and fills the index from
 * cache.json. Subclasses fetch data in DownloadAndCache, turn it into bytes and call the protected
 * byte AddToCache, which writes the file, records a SHA-256 of its content and saves the index.
 * Lookups read files back through ObjectFromBytes, and CleanUpCache drops entries whose expire
 * date has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvario.Extensions;
using Alvario.Various;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Cache
{
    public abstract class AbstractCache<T> : MonoBehaviour where T : class
    {
        public bool ShowLogs;

        #region Abstract Function
        /// <summary>
        /// Raised by subclasses once a download has been cached, with the URL and the loaded
        /// object.
        /// </summary>
        public abstract event Action<string, T> EventFileDownloaded;

        public abstract void AddToCache(string url, T instance, string expireDate = null);

        protected abstract IEnumerator DownloadAndCache(string url, string expireDate = null);

        public abstract T ObjectFromBytes(byte[] bytes);
        #endregion
        
        #region Virtual Functions

        /// <summary>
        /// Depends on CacheName, so the path changes once LoadCache sets a name; subclasses
        /// override it to add sub-folders.
        /// </summary>
        protected virtual string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/" + CacheName + "/";
        }

        protected virtual string PathToCacheConfig => PathToCache() + "cache.json";

        public virtual List<CacheEntity> GetCachedEntities()
        {
            return CacheWrapperClass.CachedFiles.Select(p => p.Obj).ToList() ;
        }

        /// <summary>
        /// Formats the string hash code as uppercase hex, so 255 gives "FF" and a negative code
        /// such as -1 gives "FFFFFFFF"; different URLs can share a code and so a file name.
        /// </summary>
        public virtual string GetUrlHash(string url)
        {
            return $"{url.GetHashCode():X}";
        }

        /// <summary>
        /// When cache.json is missing the in-memory index is left as it was; otherwise its contents
        /// overwrite the current index.
        /// </summary>
        public virtual void LoadCache(string cacheName)
        {
            CacheName = cacheName;

            // Check directory exits
            if (!Directory.Exists(PathToCache()))
            {
                // create cache directory
                Directory.CreateDirectory(PathToCache());
            }

            // Check config file exists
            if (!File.Exists(PathToCacheConfig))
            {
                return;
            }

            // load config file
            JsonUtility.FromJsonOverwrite(File.ReadAllText(PathToCacheConfig), CacheWrapperClass);
        }

        public virtual void SaveCache()
        {
            string json = JsonUtility.ToJson(CacheWrapperClass);
            File.WriteAllText(PathToCacheConfig, json);
        }

        /// <summary>
        /// Returns the path the file for this URL would have, without checking that it exists or is
        /// indexed.
        /// </summary>
        public virtual string GetCachedFile(string url)
        {
            string urlHash = PathToCache() + GetUrlHash(url);
            return urlHash;
        }

        public virtual void CleanUpCache()
        {
            if (ShowLogs)
                Debug.Log("[Cache] - Cleaning up cache");

            bool wasChanged = false;
            // Walks backwards so RemoveAt(i) does not shift entries that have not been visited
            // yet.
            for (int i = CacheWrapperClass.CachedFiles.Count - 1; i >= 0; i--)
            {
                UrlEntityPair p = CacheWrapperClass.CachedFiles[i];

                // Entries without an expire date are kept indefinitely.
                if (string.IsNullOrEmpty(p.Obj.ExpireDate))
                {
                    continue; // cant delete since there is no expire date
                }

                // An entry that has an expire date but no file name or URL is removed from the
                // index only; no file is deleted for it.
                if (string.IsNullOrEmpty(p.Obj.FileName) || string.IsNullOrEmpty(p.Obj.Url))
                {
                    if (ShowLogs)
                        Debug.Log("[Cache] - Deleting file " + p.Obj.Url + " because file was expired!");
                    CacheWrapperClass.CachedFiles.RemoveAt(i); // invalid file delete it!
                    wasChanged = true;
                    continue;
                }

                // DateTime.Parse uses the current culture, and a date string it cannot parse
                // throws, ending the loop before anything is saved.
                if (DateTime.Parse(p.Obj.ExpireDate) <= DateTime.Now)
                {
                    if (ShowLogs)
                        Debug.Log("[Cache] - Deleting file " + p.Obj.Url + " because file was expired!");
                    if (File.Exists(PathToCache() + p.Obj.FileName))
                        File.Delete(PathToCache() + p.Obj.FileName);

                    wasChanged = true;
                    CacheWrapperClass.CachedFiles.RemoveAt(i);
                }
            }

            // The index is written once, and only when at least one entry was removed.
            if (wasChanged)
                SaveCache();
        }

        /// <summary>
        /// Deletes the hashed file and the index entry, but does not rewrite cache.json; call
        /// SaveCache to persist the removal.
        /// </summary>
        public virtual void RemoveFromCache(string url)
        {
            if (CacheWrapperClass == null || CacheWrapperClass.CachedFiles == null)
                return;
            
            if (ShowLogs)
                Debug.Log("[Cache] - Deleting " + url + " from cache");

            // find url
            UrlEntityPair i = CacheWrapperClass.CachedFiles.Find(e => string.Equals(e.Key, url));

            if (i == null)
            {
                // file not found in cache!
                if (ShowLogs)
                    Debug.Log("[Cache] - Deleting " + url + " not found!");

                return;
            }

            // create hash of url
            string hashedUrl = GetUrlHash(i.Key);
            // delete file
            File.Delete(PathToCache() + hashedUrl);
            // delete entry
            CacheWrapperClass.CachedFiles.Remove(i);
        }

        /// <summary>
        /// Deletes only files listed in the index, then cache.json, then empties the list in
        /// memory.
        /// </summary>
        public virtual void ClearCache()
        {
            if (CacheWrapperClass == null || CacheWrapperClass.CachedFiles == null)
                return;
            
            if (ShowLogs)
                Debug.Log("[Cache] - Clearing Cache | Deleting " + CacheWrapperClass.CachedFiles.Count + " entries");

            foreach (UrlEntityPair cachedFile in CacheWrapperClass.CachedFiles)
            {
                string urlHash = GetUrlHash(cachedFile.Key);
                File.Delete(PathToCache() + urlHash);
            }

            File.Delete(PathToCacheConfig);
            CacheWrapperClass.CachedFiles.Clear();
        }

        public virtual void DownloadToCache(string url, string expireDate = null)
        {
            StartCoroutine(DownloadAndCache(url, expireDate));
        }

        /// <summary>
        /// Returns early if the URL is indexed and its file exists. A failed write is only logged,
        /// and the entry is still added and saved. CreationTimestamp is whole seconds since
        /// 1970-01-01 UTC, cast to int.
        /// </summary>
        protected virtual void AddToCache(string url, byte[] bytes, string expireDate = null)
        {
            if (HasCached(url))
            {
                if (ShowLogs)
                    Debug.LogWarning("[Cache] - File already cached! Not caching again!");
                return;
            }

            string hash = GetUrlHash(url);

            try
            {
                File.WriteAllBytes(PathToCache() + hash, bytes);
            }
            catch(Exception e)
            {
                Debug.LogError("Warning: Error while trying to write to cache in application.persistenPath. Make sure \"Write Access\" in Project Settings is set to \"External\". " + e);
            }

            CacheWrapperClass.CachedFiles.Add(new UrlEntityPair
            {
                Key = url,
                Obj = new CacheEntity
                {
                    Hash = HashData(bytes),
                    ExpireDate = expireDate,
                    FileName = hash,
                    CreationTimestamp = (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds,
                    Url = url
                }
            });

            SaveCache();
        }

        /// <summary>
        /// True only when the entry and its file exist, the stored hash equals the given one and
        /// rehashing the file's bytes still gives it, so a file altered on disk counts as not
        /// cached. The hash must be the lowercase hex produced by HashData.
        /// </summary>
        public virtual bool HasCached(string url, string hash)
        {
            var i = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (i == null)
            {
                return false;
            }

            if (!File.Exists(PathToCache() + i.Obj.FileName))
            {
                return false;
            }

            if (!string.Equals(i.Obj.Hash, hash))
            {
                return false;
            }

            if (ShowLogs)
                Debug.Log("[Cache] - File is cached: " + url);

            byte[] bytes = File.ReadAllBytes(PathToCache() + i.Obj.FileName);

            return string.Equals(hash, HashData(bytes));
        }

        /// <summary>
        /// Checks only the index entry and the file's presence; the content is not verified.
        /// </summary>
        public virtual bool HasCached(string url)
        {
            UrlEntityPair i = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (i == null)
            {
                return false;
            }

            if (!File.Exists(PathToCache() + i.Obj.FileName))
            {
                return false;
            }

            if (ShowLogs)
                Debug.Log("[Cache] - File is cached: " + url);

            return true;
        }

        /// <summary>
        /// Produces the 64-character lowercase hex SHA-256, two digits per byte, e.g. byte 0x0A
        /// becomes "0a".
        /// </summary>
        public virtual string HashData(byte[] bytes)
        {
            var hasher = new System.Security.Cryptography.SHA256Managed();

            string returnValue = string.Empty;
            foreach (byte t in hasher.ComputeHash(bytes))
            {
                returnValue += t.ToString("x2");
            }

            return returnValue;
        }

        /// <summary>
        /// ASCII encoding turns non-ASCII characters into '?', so such strings can hash alike.
        /// </summary>
        public virtual string HashData(string text)
        {
            return HashData(System.Text.Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Leaves instance null and returns false when there is no entry or no file; otherwise it
        /// decodes the file through ObjectFromBytes without checking its hash.
        /// </summary>
        public virtual bool TryGetCachedEntity(string url, out T instance)
        {
            instance = null;
            UrlEntityPair i = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (i == null)
            {
                return false;
            }

            if (!File.Exists(PathToCache() + i.Obj.FileName))
            {
                return false;
            }

            byte[] bytes = File.ReadAllBytes(PathToCache() + i.Obj.FileName);
            instance = ObjectFromBytes(bytes);
            return true;
        }
        #endregion
        
        /// <summary>
        /// The in-memory index; SaveCache serializes it and LoadCache overwrites it.
        /// </summary>
        protected CacheWrapper CacheWrapperClass = new CacheWrapper();
        /// <summary>
        /// Sub-folder name used by every path; stays "Default" until LoadCache sets it.
        /// </summary>
        protected string CacheName = "Default";
    }
}
