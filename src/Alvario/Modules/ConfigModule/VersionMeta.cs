/*
 * Serializable version metadata whose snake_case fields map to JSON keys by name, plus a cache
 * that stores each entry as UTF-8 JSON bytes. VersionMetaCache encodes an instance in AddToCache
 * and decodes it in ObjectFromBytes, so both directions go through JsonUtility. Its
 * DownloadAndCache throws NotImplementedException.
 */
using System;
using Alvario.Cache;
using UnityEngine;

namespace Alvario.Modules.ConfigModule
{
    [Serializable]
    public class VersionMeta
    {
        [SerializeField] public string id;
        [SerializeField] public string version;
        [SerializeField] public bool active;
        [SerializeField] public bool released;
        /// <summary>
        /// The nested modification objects keep the date as a string beside its timezone fields;
        /// nothing here parses them.
        /// </summary>
        [SerializeField] public LastTranslationModification last_translation_modification;
        [SerializeField] public LastConfigModification last_config_modification;
        /// <summary>
        /// Although it has no SerializeField attribute, this field is public and its element type
        /// is serializable, so JsonUtility still includes it in the cached JSON.
        /// </summary>
        public CachedFile[] LocalFiles;
        
        [Serializable]
        public class LastTranslationModification
        {
            [SerializeField] public string date;
            [SerializeField] public int timezone_type;
            [SerializeField] public string timezone;
        }
        
        [Serializable]
        public class LastConfigModification
        {
            [SerializeField] public string date;
            [SerializeField] public int timezone_type;
            [SerializeField] public string timezone;
        }
    }

    public class VersionMetaCache : AbstractCache<VersionMeta>
    {
        public override event Action<string, VersionMeta> EventFileDownloaded;

        public override void AddToCache(string url, VersionMeta instance, string expireDate = null)
        {
            var enc = new System.Text.UTF8Encoding();
            // Round-trips with ObjectFromBytes: this side runs ToJson and then UTF-8 encoding, and
            // that side runs UTF-8 decoding and then FromJson.
            string meta = JsonUtility.ToJson(instance);
            byte[] data = enc.GetBytes(meta);
            // Hands the encoded bytes and the expiry to the byte-array AddToCache overload.
            AddToCache(url, data, expireDate);
        }

        protected override System.Collections.IEnumerator DownloadAndCache(string url, string expireDate = null)
        {
            throw new System.NotImplementedException();
        }

        public override VersionMeta ObjectFromBytes(byte[] bytes)
        {
            string json = new System.Text.UTF8Encoding().GetString(bytes);
            return JsonUtility.FromJson<VersionMeta>(json);
        }
    }
}
