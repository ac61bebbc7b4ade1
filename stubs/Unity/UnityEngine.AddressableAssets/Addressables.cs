// Stand-in for UnityEngine.AddressableAssets.Addressables: assets are stand-ins built from the key (see PrefabStandIn), labels name the keys that Addressables/labels.json lists, scenes come from SceneManager; all finish on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static AsyncOperationHandle<T> Later<T>(Func<T> load)
        {
            var operation = new Operation<T>();
            operation.FinishNextFrame(load);
            return new AsyncOperationHandle<T>(operation);
        }

        public static AsyncOperationHandle<ResourceLocators.IResourceLocator> InitializeAsync() => Later<ResourceLocators.IResourceLocator>(() => null);

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => Later(() => (TObject)(object)PrefabStandIn.Load(key.ToString(), typeof(TObject)));

        private static Dictionary<string, List<string>> labels;

        // The catalog's labels: each names the keys of the assets that carry it.
        private static IList<IResourceLocation> Locations(object label)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Addressables", "labels.json");
            labels ??= File.Exists(file) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(File.ReadAllText(file)) : new Dictionary<string, List<string>>();
            return labels.TryGetValue(label.ToString(), out List<string> keys) ? keys.Select(k => (IResourceLocation)new ResourceLocation(k)).ToList() : new List<IResourceLocation>();
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key) => Later(() => Locations(key));

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IList<IResourceLocation> locations, Action<TObject> callback = null)
        {
            return Later<IList<TObject>>(() =>
            {
                var assets = locations.Select(location => (TObject)(object)PrefabStandIn.Load(location.PrimaryKey, typeof(TObject))).ToList();
                assets.ForEach(asset => callback?.Invoke(asset));
                return assets;
            });
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            return Later<IList<TObject>>(() =>
            {
                var assets = Locations(key).Select(location => (TObject)(object)PrefabStandIn.Load(location.PrimaryKey, typeof(TObject))).ToList();
                assets.ForEach(asset => callback?.Invoke(asset));
                return assets;
            });
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode, bool activateOnLoad, int priority)
        {
            var operation = new Operation<SceneInstance>();
            AsyncOperation loading = SceneManager.LoadSceneAsync(key.ToString(), loadMode);
            // The scene wakes at this frame's start; Addressables sees it done a frame later, after its objects had their Start.
            loading.completed += _ => DueOperations.Due.Add(() => operation.FinishNextFrame(() => new SceneInstance { Scene = SceneManager.GetActiveScene() }));
            return new AsyncOperationHandle<SceneInstance>(operation);
        }

        public static void Release<TObject>(TObject obj)
        {
        }

        public static void ClearResourceLocators()
        {
        }

        private sealed class ResourceLocation : IResourceLocation
        {
            public ResourceLocation(string key)
            {
                PrimaryKey = key;
            }

            public string PrimaryKey { get; }

            public Type ResourceType => PrefabStandIn.Load(PrimaryKey, typeof(Object)).GetType();
        }
    }
}
