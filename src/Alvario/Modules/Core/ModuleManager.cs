/*
 * Keeps one instance per module type in a static registry and drives each module's lifecycle.
 * Registration calls OnRegister, OnFinishLoading calls OnGameInitialized on each module, and
 * unregistering calls Dispose. Entries are keyed by the generic type argument T, not the
 * instance's runtime type, so a module must be fetched with the same T it was registered under.
 * MonoBehaviour modules are reused from the scene or attached to a root object named MODULES.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alvario.Modules.Core
{
    public static class ModuleManager
    {
        public static bool IsDevMode { get; set; }
        private static readonly Dictionary<Type, IModule> Modules = new Dictionary<Type, IModule>();

        public static T RegisterModule<T>(T module) where T : IModule
        {
            try
            {
                // Add throws on a duplicate key; the exception is logged and the module is
                // returned without being registered. If OnRegister throws, the entry stays in the
                // registry.
                Modules.Add(typeof(T), module);
                module.OnRegister();
            }
            catch (Exception e)
            {
                Debug.LogWarning("Module cannot be registered! " + e);
            }

            return module;
        }

        public static T RegisterModule<T>() where T : IModule
        {
            var type = typeof(T);

            if (Modules.ContainsKey(type))
            {
				Debug.LogWarning("[Modules] - Module " + type.Name + " already registered!");
                return (T) Modules[type];
            }

            if (type.IsSubclassOf(typeof(MonoBehaviour)))
            {
                // An instance already in the scene is adopted instead of creating a second one.
                var fm = UnityEngine.Object.FindObjectOfType(type);

                if (fm != null)
                {
                    var m = ((MonoBehaviour)fm).GetComponent<T>();
                    Modules.Add(typeof(T), m);
                    m.OnRegister();
                    return m;
                }

                var activeScene = SceneManager.GetActiveScene();
                // If the active scene isn't loaded yet, this falls back to a global name search.
                var modulesParent = !activeScene.isLoaded ? GameObject.Find("MODULES") : activeScene.GetRootGameObjects()
                    .FirstOrDefault(g => g.name == "MODULES");

                if (modulesParent == null)
                    modulesParent = new GameObject("MODULES");

                var module = (IModule)modulesParent.AddComponent(type);
                Modules.Add(typeof(T), module);
                module.OnRegister();
                return (T)module;
            }

            // This requires a public parameterless constructor.
            var m2 = Activator.CreateInstance<T>();
            Modules.Add(typeof(T), m2);
            m2.OnRegister();
            return m2;
        }

        public static T GetModule<T>() where T : IModule
        {
            try
            {
                // Yields null when T is not registered, for reference-type modules.
                Modules.TryGetValue(typeof(T), out var module);
                return (T)module;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void UnregisterModule<T>() where T : IModule
        {
            if (Modules.TryGetValue(typeof(T), out var module))
            {
                module.Dispose();
                Modules.Remove(typeof(T));
            }
        }

        public static void UnregisterAllModules()
        {
            // Keys are copied first so entries can be removed while looping.
            var types = Modules.Keys.ToArray();
            
            for (var i = types.Length - 1; i >= 0; i--)
            {
                Modules[types[i]].Dispose();
                Modules.Remove(types[i]);
            }

            Modules.Clear();
        }

        public static void OnFinishLoading()
        {
            foreach (var module in Modules)
            {
                module.Value.OnGameInitialized();
            }
        }
    }
}
