using Alvario.Modules.Core;
using Alvario.Modules.Translation;
using Alvario.MyPlanetEarth.Configuration;
using UnityEngine;

namespace Alvario.MyPlanetEarth
{
    // Sets up the game's translation module and gives the game its texts by key.
    public class TranslationManager
    {
        private static TranslationManager instance;
        public static TranslationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TranslationManager();
                }
                return instance;
            }
        }

        private TranslationModule translationModule;

        private TranslationManager()
        {
        }

        // Loads the local or built-in language data at once; registering the module then fetches the newest data from the translation server.
        public void SetupTranslationModule()
        {
            TranslationModule module = new GameObject("TranslationModule").AddComponent<TranslationModule>();
            UnityEngine.Object.DontDestroyOnLoad(module.gameObject);
            module.SetTranslationModule(Config.ApiToken, Config.GameConfigVersion);
            module.LoadLanguageData();
            translationModule = ModuleManager.RegisterModule(module);
        }

        public string GetTranslation(string key, params string[] args)
        {
            if (translationModule == null)
            {
                return key;
            }

            string translation = translationModule.GetTranslation(key);
            return args.Length > 0 ? string.Format(translation, args) : translation;
        }

        public string GetTranslationOrKey(string key)
        {
            if (translationModule != null && translationModule.TryToGetTranslation(key, out string translation))
            {
                return translation;
            }
            return key;
        }
    }
}
