using UnityEngine;
using Alvario.Modules.Core;

namespace Alvario.Modules.ConfigModule.Example
{
    public class Example : MonoBehaviour
    {
        private IConfigModule _configModule;
        void Awake()
        {
            _configModule = ModuleManager.RegisterModule<ConfigModule>();
            _configModule.ApiToken = "You get this from backend guys";
            _configModule.DevelopMode = true;
            _configModule.ShowDebugLogs = true;
            _configModule.ConfigDownloadHandler += ConfigDownloadHandler;
            _configModule.SetSerializer(new Alvario.MyPlanetEarth.Configuration.NewtonsoftSerializer());
            
            _configModule.DownloadAll();
        }

        /// <summary>
        /// Called when our config module finished downloading our config files.
        /// </summary>
        /// <param name="sender">Should be the calling module.</param>
        /// <param name="configServerHandlerArgs">Contains information on the download success.</param>
        private void ConfigDownloadHandler(object sender, ConfigServerHandlerArgs configServerHandlerArgs)
        {
            if (!configServerHandlerArgs.Success)
            {
                Debug.LogError("Could not download config: " + configServerHandlerArgs.Reasons);
                LoadConfigFromResources();
                return;
            }

            LoadConfig();
        }

        private void LoadConfig()
        {
            // We need to load the data from a config file. We have to request the file type, BUT using an object
            // allows us to have multiple files with the same type as long as the ids differ. Also, we have to specify
            // the id of our config (cars and coworkers currently cannot work with the same file, even if ids would allow
            // to do it!)
            _configModule.LoadConfigFromFile<CoworkerTemplate>("Coworkers", 0);
            _configModule.LoadConfigFromFile<CarTemplate>("Cars", 1);
            StartGame();
        }

        private void LoadConfigFromResources()
        {
            _configModule.LoadConfigFromResources<CoworkerTemplate>("Coworkers", 0);
            _configModule.LoadConfigFromResources<CarTemplate>("Cars", 1);
            StartGame();
        }

        void StartGame()
        {
            Debug.Log("Hello World!");

            var cars = _configModule.GetSheet<CarTemplate>(1);
            foreach (var carsConfigItem in cars.ConfigItems)
            {
                Debug.Log(carsConfigItem);
            }
            
            
            // Access a specific config item by config file id and config id
            var coworker = _configModule.GetConfig<CoworkerTemplate>(0, 42);
            Debug.Log("Coworker with id 42: " + coworker);
        }
    }
}
