/*
 * Caches Texture2D images by downloading them with UnityWebRequestTexture, encoding them to JPG or
 * PNG bytes for the shared byte store and decoding cached bytes back into textures, all under a
 * Textures sub-folder.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Cache
{
    public class TextureCache : AbstractCache<Texture2D>
    {
        public override event Action<string, Texture2D> EventFileDownloaded;
        
        protected override string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/Textures/" + CacheName + "/";
        }
        
        public override void AddToCache(string url, Texture2D instance, string expireDate = null)
        {
            // The last three characters count as the extension only for URLs longer than four
            // characters, e.g. ".../a.jpg" gives "jpg"; the comparison is case-sensitive, so "JPG"
            // falls through to PNG.
            string extension = url.Length > 4 ? url.Substring(url.Length - 3, 3) : string.Empty;

            byte[] bytes;
            // JPG is used only for jpg URLs whose texture is ARGB32 or RGB24; every other case is
            // encoded as PNG.
            if (string.Equals(extension, "jpg") &&
                    (instance.format == TextureFormat.ARGB32 || instance.format == TextureFormat.RGB24))
            {
                bytes = instance.EncodeToJPG();
            }
            else
            {
                bytes = instance.EncodeToPNG();
            }

            AddToCache(url, bytes, expireDate);
        }

        protected override IEnumerator DownloadAndCache(string url, string expireDate = null)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url, false);

            yield return www.Send();

            // Only network errors are checked; the texture is cached before the event fires, so
            // handlers already see it in the cache.
            if (!www.isNetworkError)
            {
                Texture2D tex = ((DownloadHandlerTexture) www.downloadHandler).texture;

                AddToCache(url, tex, expireDate);

                EventFileDownloaded?.Invoke(url, tex);
            }
        }

        public override Texture2D ObjectFromBytes(byte[] bytes)
        {
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(bytes);
            tex.Apply(false);
            return tex;
        }
    }
}
