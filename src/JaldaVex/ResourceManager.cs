/*
 * Lazily created singleton over Unity Addressables that loads single assets, batches, labelled
 * sets and scenes, caching loaded objects in a dictionary keyed by their address's hash code.
 * Initialize starts a chain: Addressables setup, then locations labelled preload, then a coroutine
 * that loads them, stores Texture2D results as Sprites and raises progress and end events. Loads
 * check the cache before Addressables and report back through callbacks or operation objects
 * finished by LoadingDone. With timebasedCacheClearing on, a once-per-second coroutine drops
 * entries past secondsUntilRemovedFromCache and releases those not loaded by label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.AddressableAssets;

namespace JaldaVex
{
    public class ResourceManager : MonoBehaviour
    {
        private static ResourceManager instance;
        public static ResourceManager Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                // Reuses a ResourceManager already active in the loaded scenes before creating a
                // new GameObject for one.
                instance = FindObjectOfType<ResourceManager>();

                if (instance == null)
                {
                    instance = new GameObject("ResourceManager").AddComponent<ResourceManager>();
                }

                return instance;
            }
        }

        [Header("Attributes")]
        [SerializeField] private bool allowCaching = true;
        /// <summary>
        /// Also gates caching. Single loads and non-sprite batch loads are stored only while this
        /// is on, whereas preload, label and texture-sprite results are stored whenever
        /// allowCaching is on.
        /// </summary>
        [SerializeField] private bool timebasedCacheClearing;
        [SerializeField] private bool includePreloadedAssetsinTimebasedCacheClearing;
        /// <summary>
        /// In the sweep this is compared with Time.realtimeSinceStartup. With 30, an entry whose
        /// LastUsedTime is 70 goes on the first sweep after second 100.
        /// </summary>
        [SerializeField] private int secondsUntilRemovedFromCache = 30;

        /// <summary>
        /// Use int (HashCode using GetHashCode()) as Key Dictionary (Faster than using string (Path of Resource))
        /// </summary>
        private Dictionary<int, AssetCacheData> cachedAssets = new Dictionary<int, AssetCacheData>();

        /// <summary>
        /// Carries PercentComplete of the preload batch in the 0..1 range once per frame, whereas
        /// LoadScene's callback scales to 0..100.
        /// </summary>
        public event Action<float> OnPreloadProgressUpdate;
        public event Action OnInitializeStarted;
        public event Action<bool> OnInitializeEnded;
        public event Action OnFinishedPreload;

        /// <summary>
        /// Initialize Addressables and preload assets using their 'preload' label
        /// </summary>
        public void Initialize()
        {
            OnInitializeStarted?.Invoke();
            try
            {
                // The catch covers only exceptions thrown synchronously by the InitializeAsync
                // call. The completion handler goes on to preload without looking at the handle's
                // status.
                Addressables.InitializeAsync().Completed += a =>
                {
                    PreloadAssetLocations();

                    if (timebasedCacheClearing)
                    {
                        // StartCacheClearTimer keeps this to a single running sweep.
                        StartCacheClearTimer();
                    }
                };
            }
            catch (Exception)
            {
                OnInitializeEnded?.Invoke(false);
            }
        }

        /// <summary>
        /// Collects all asset locations which have the 'preload' label
        /// </summary>
        private void PreloadAssetLocations()
        {
            List<IResourceLocation> preloadLocations = new List<IResourceLocation>();
            Addressables.LoadResourceLocationsAsync("preload").Completed += locationLoadingOperation =>
            {
                preloadLocations = new List<IResourceLocation>(locationLoadingOperation.Result);
                // A coroutine is used so that PreloadAssets can poll progress once per frame.
                StartCoroutine(PreloadAssets(preloadLocations));
            };
        }

        /// <summary>
        /// Preload and cache assets from their given locations
        /// </summary>
        private IEnumerator PreloadAssets(List<IResourceLocation> preloadLocations)
        {
            var operation = Addressables.LoadAssetsAsync<UnityEngine.Object>(preloadLocations);
            operation.Completed += assetLoadingOperation =>
            {
                // Results come back in preloadLocations order, so index i pairs each asset with
                // its location's PrimaryKey. A later load whose address string equals that key
                // hits this entry.
                for (int i = 0; i < preloadLocations.Count; i++)
                {
                    // This is an exact type match, so only a plain Texture2D becomes a full-size
                    // Sprite with a centred pivot, and the cache holds the Sprite.
                    if (assetLoadingOperation.Result[i].GetType() == typeof(Texture2D))
                    {
                        Texture2D texture = (Texture2D)assetLoadingOperation.Result[i];
                        Sprite _sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        ManageCaching(preloadLocations[i].PrimaryKey.GetHashCode(), _sprite, includePreloadedAssetsinTimebasedCacheClearing, true);
                    }
                    else
                    {
                        ManageCaching(preloadLocations[i].PrimaryKey.GetHashCode(), assetLoadingOperation.Result[i], includePreloadedAssetsinTimebasedCacheClearing, true);
                    }
                }
                OnInitializeEnded?.Invoke(true);
            };

            // Progress is raised after each frame's yield, and OnFinishedPreload follows once
            // IsDone turns true.
            while (operation.IsDone == false)
            {
                yield return null;
                OnPreloadProgressUpdate?.Invoke(operation.PercentComplete);
                Debug.Log("AssetPreloading: " + operation.PercentComplete);
            }
            OnFinishedPreload?.Invoke();
        }

        [Obsolete("This Method is obsolete or should only be used if you don't need any extra parameters for the loaded asset")]
        public void LoadRessource<T>(Action<T> OnDoneCallback, string path) where T : UnityEngine.Object
        {
            var pathHash = path.GetHashCode();
            // A cache hit calls back before this method returns. A miss calls back from the
            // Addressables completion and caches only while timebasedCacheClearing is on.
            if (allowCaching && cachedAssets.ContainsKey(pathHash))
            {
                OnDoneCallback?.Invoke((T)cachedAssets[pathHash].Asset);
                return;
            }

            var operation = Addressables.LoadAssetAsync<T>(path);
            operation.Completed += a =>
            {
                if (operation.Result == null)
                {
                    // A missing asset still calls back, with null.
                    OnDoneCallback?.Invoke(null);
                    return;
                }

                if(timebasedCacheClearing)
                {
                    ManageCaching(pathHash, operation.Result, true, false);
                }

                OnDoneCallback?.Invoke(operation.Result);
            };
        }

        public AssetLoadOperation<T> LoadRessource<T>(string path) where T : UnityEngine.Object
        {
            try
            {
                var pathHash = path.GetHashCode();
                AssetLoadOperation<T> op = new AssetLoadOperation<T>();
                if (allowCaching && cachedAssets.ContainsKey(pathHash))
                {
                    // The cast throws if the cached object is not a T, for example a preloaded
                    // texture stored as a Sprite but requested as Texture2D. The catch below then
                    // returns an operation with a null Asset.
                    op.Asset = (T)cachedAssets[pathHash].Asset;
                    // LoadingDone is deferred to end of frame so that handlers the caller attaches
                    // to the returned op are in place when it fires.
                    StartCoroutine(LoadingProcessDelayedOnDoneCall(op));
                    return op;
                }

                var operation = Addressables.LoadAssetAsync<T>(path);
                operation.Completed += a =>
                {
                    if (operation.Result == null)
                    {
                        op.Asset = null;
                    }
                    else
                    {
                        op.Asset = operation.Result;
                        if(timebasedCacheClearing)
                        {
                            ManageCaching(pathHash, operation.Result, true, false);
                        }
                    }
                    op.LoadingDone();
                    op = null;
                };
                return op;
            }
            catch (Exception e)
            {

                Debug.LogError("An Error occured at loading Type:" + typeof(T).Name + " '" + path + "': " + e.Message);

                AssetLoadOperation<T> op = new AssetLoadOperation<T>();
                op.Asset = null;
                // Errors finish the same way as cache hits, with a null Asset delivered at end of
                // frame.
                StartCoroutine(LoadingProcessDelayedOnDoneCall(op));
                return op;
            }
        }

        public MultipleAssetLoadOperation LoadMultipleResources(bool loadTexture2DasSprite, params string[] paths)
        {
            MultipleAssetLoadOperation op = new MultipleAssetLoadOperation(paths.Length);
            try
            {
                //Fastest way to get the target Index for each path
                var indexHelper = new Dictionary<string, int>();
                var remainingPaths = paths.ToList();

                for (int i = 0; i < paths.Length; i++)
                {
                    int pathHash = paths[i].GetHashCode();
                    // Add throws ArgumentException when a path appears twice. The catch then
                    // finishes the operation at end of frame with only the slots filled so far.
                    indexHelper.Add(paths[i], i);
                    if (allowCaching && cachedAssets.ContainsKey(pathHash))
                    {
                        // Cache hits fill their slot at once and leave remainingPaths, so only
                        // misses go to Addressables.
                        op.Assets[i] = cachedAssets[pathHash].Asset;
                        remainingPaths.Remove(paths[i]);
                        op.LoadedAsset();
                    }
                }

                //All cashed
                if (Mathf.RoundToInt(op.CurrentLoadingPercent) == 100)
                {
                    // A rounded CurrentLoadingPercent of 100 is taken to mean every slot is
                    // accounted for. When all slots came from cache, completion waits for end of
                    // frame like a single cached load.
                    StartCoroutine(LoadingMultipleProcessDelayedOnDoneCall(op));
                    return op;
                }

                for (int i = 0; i < remainingPaths.Count; i++)
                {
                    var pathHash = remainingPaths[i].GetHashCode();
                    // The slot is found by path so results land in the caller's order.
                    // currentIndex is declared inside the loop, so each handler captures its own
                    // value.
                    int currentIndex = indexHelper[remainingPaths[i]];
                    var operation = Addressables.LoadAssetAsync<UnityEngine.Object>(remainingPaths[i]);
                    operation.Completed += a =>
                    {
                        if (operation.Result == null)
                        {
                            op.Assets[currentIndex] = null;
                        }
                        else if (loadTexture2DasSprite && operation.Result.GetType() == typeof(Texture2D))
                        {
                            Texture2D texture = (Texture2D)operation.Result;
                            Sprite _sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            op.Assets[currentIndex] = _sprite;
                            // Texture sprites are cached regardless of timebasedCacheClearing,
                            // while other assets are cached only when it is on.
                            ManageCaching(pathHash, _sprite, true, false);

                        }
                        else
                        {
                            op.Assets[currentIndex] = operation.Result;
                            if(timebasedCacheClearing)
                            {
                                ManageCaching(pathHash, operation.Result, true, false);
                            }
                        }
                        op.LoadedAsset();
                        // Handlers may finish in any order, and whichever one brings the
                        // percentage to 100 completes the operation.
                        if (Mathf.RoundToInt(op.CurrentLoadingPercent) == 100)
                        {
                            op.LoadingDone();
                            op = null;
                        }
                    };
                }
                return op;
            }
            catch (Exception)
            {
                StartCoroutine(LoadingMultipleProcessDelayedOnDoneCall(op));
                return op;
            }
          
        }

        public void LoadLabelAssetsWithType<T>(string labelName, Action<List<T>> callback) where T : UnityEngine.Object
        {
            try
            {
                List<IResourceLocation> locations = new List<IResourceLocation>();
          
                Addressables.LoadResourceLocationsAsync(labelName).Completed += operation =>
                {
                    locations = new List<IResourceLocation>(operation.Result);
                    // ResourceType must equal T exactly, so subclasses and other types under the
                    // label are skipped.
                    var matchingLocations = locations.Where(x => x.ResourceType == typeof(T)).ToList();
                    Addressables.LoadAssetsAsync<T>(matchingLocations, null).Completed += objects =>
                    {
                        for (int i = 0; i < objects.Result.Count; i++)
                        {
                           // Objects pair with matchingLocations by index and are cached as
                           // label-loaded, so the sweep never calls Addressables.Release on them.
                           ManageCaching(matchingLocations[i].PrimaryKey.GetHashCode(), objects.Result[i], true, true);
                        }
                        // The callback gets a new list, so changing it leaves the operation's
                        // result alone.
                        callback?.Invoke(new List<T>(objects.Result));
                    };
                };
            }
            catch (Exception e)
            {
                Debug.LogError("An Error occured at loading '" + labelName + "':" + e.Message);
            }

        }


        private Coroutine cacheClearTimerCoroutine;

        private void StartCacheClearTimer()
        {
            // The null check keeps one sweep at most, and StopCacheClearTimer clears the field so
            // the sweep can be started again.
            if (cacheClearTimerCoroutine == null)
            {
                cacheClearTimerCoroutine = StartCoroutine(CacheClearTimer());
            }
        }

        private void StopCacheClearTimer()
        {
            if (cacheClearTimerCoroutine != null)
            {
                StopCoroutine(cacheClearTimerCoroutine);
                cacheClearTimerCoroutine = null;
            }
        }

        private IEnumerator CacheClearTimer()
        {
            var wait = new WaitForSeconds(1);
            var removeKeys = new List<int>();
            while (true)
            {
                // Each pass snapshots the time-based entries and collects expired keys, meaning
                // those whose LastUsedTime is more than secondsUntilRemovedFromCache behind
                // realtimeSinceStartup, then removes them from cachedAssets in a second loop.
                var timebasedAssets = cachedAssets.Where(x => x.Value.TimeBasedCached).ToDictionary(x => x.Key, x => x.Value);
                removeKeys = new List<int>();
                foreach (var cacheItem in timebasedAssets)
                {
                    //Timeout Reached?
                    if (cacheItem.Value.LastUsedTime < Time.realtimeSinceStartup - secondsUntilRemovedFromCache)
                    {
                        removeKeys.Add(cacheItem.Key);
                        Debug.Log("Timeout CacheRelease: " + cacheItem.Value.Asset.name);
                        if (!cacheItem.Value.LoadedByLabel)
                        {
                            // Label-loaded assets leave the cache without Release.
                            Addressables.Release(cacheItem.Value.Asset);
                        }
                    }
                }
                foreach (var cachekey in removeKeys)
                {
                    cachedAssets.Remove(cachekey);
                }
                yield return wait;
            }
        }

        private void ManageCaching(int pathHash, UnityEngine.Object result, bool timebasedCaching, bool labelLoaded)
        {
            if (allowCaching == false)
            {
                return;
            }
            if (cachedAssets.ContainsKey(pathHash))
            {
                // Re-caching a key replaces its entry with a fresh time. The time is truncated to
                // whole seconds, so caching at 12.9 passes 12 and the entry can expire up to a
                // second early.
                cachedAssets[pathHash] = new AssetCacheData(result, (int)Time.realtimeSinceStartup, true, labelLoaded);
            }
            else
            {
                cachedAssets.Add(pathHash, new AssetCacheData(result, (int)Time.realtimeSinceStartup, true, labelLoaded));
            }
        }

        public void UnloadCache()
        {
            // Clears the locators and forgets every cached entry without calling
            // Addressables.Release on them.
            Addressables.ClearResourceLocators();
            cachedAssets.Clear();
        }

        public void LoadScene(string path,
            Action<float> progressCallback = null,
            Action<SceneInstance> doneCallback = null,
            LoadSceneMode loadSceneMode = LoadSceneMode.Single,
            bool activateOnLoad = true,
            int priority = 100)
        {
            var operation = Addressables.LoadSceneAsync(path, loadSceneMode, activateOnLoad, priority);
            if (progressCallback != null)
            {
                // Progress is polled only when a callback is given, but the done callback is
                // attached either way.
                StartCoroutine(SceneLoadingCoroutine(operation, progressCallback));
            }
            operation.Completed += a =>
            {
                doneCallback?.Invoke(operation.Result);
            };
        }

        private IEnumerator SceneLoadingCoroutine(AsyncOperationHandle<SceneInstance> operation, Action<float> progressCallback)
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            // The do-while reports at least once, scaled to 0..100, waiting for end of frame
            // between reports. The loop exits as soon as IsDone is true, so a final 100 may never
            // be reported.
            do
            {
                progressCallback?.Invoke(operation.PercentComplete * 100);
                yield return wait;
            }
            while (operation.IsDone == false);
        }

        private IEnumerator LoadingProcessDelayedOnDoneCall<T>(AssetLoadOperation<T> operation)
        {
            yield return new WaitForEndOfFrame();
            operation.LoadingDone();
        }

        private IEnumerator LoadingMultipleProcessDelayedOnDoneCall(MultipleAssetLoadOperation operation)
        {
            yield return new WaitForEndOfFrame();
            operation.LoadingDone();
        }
    }
}
