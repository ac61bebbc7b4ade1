/*
 * Builds debug cheat buttons once the configuration has loaded. It fetches resource and product
 * templates, loads a button prefab, and adds one button per chosen template under the HUD's
 * "CheatButtons" child. Each click adds 10 of that template to GlobalStorage. Resources named
 * "Vegetables" or "Fruits" are skipped, and only the products "Meat" and "Wool" get buttons.
 */
using System.Collections.Generic;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Manager
{
    public class DeveloperManager : MonoBehaviour
    {
        // > Singleton
        private static DeveloperManager instance;
        public static DeveloperManager Instance => instance;
        [Header("DeveloperManager Runtimevalues")]
        [SerializeField] private List<ResourceTemplate> resources = new List<ResourceTemplate>();
        [SerializeField] private List<ProductsTemplate> products = new List<ProductsTemplate>();
        private void Start()
        {
            if (Config.Instance.IsLoaded)
            {
                OnConfigsLoaded();
            }
            else
            {
                // Removing the handler before adding it keeps OnConfigsLoaded from being
                // subscribed twice.
                Config.Instance.OnConfigsLoaded -= OnConfigsLoaded;
                Config.Instance.OnConfigsLoaded += OnConfigsLoaded;
            }
        }

        private void OnConfigsLoaded()
        {
            // Replaces any list set in the inspector with the templates from the config, using the
            // ids 7 and 8 as given.
            resources = Config.Instance.GetConfigs<ResourceTemplate>(7);
            products = Config.Instance.GetConfigs<ProductsTemplate>(8);
            Setup();
        }

        private void Setup()
        {
            // Buttons are created only when the asynchronous prefab load reports done; x.Asset is
            // the loaded prefab.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/CheatButton.prefab").OnDone += x =>
            {
                Transform parent = HUD.Instance.transform.Find("CheatButtons");
                for (int i = 0; i < resources.Count; i++)
                {
                    // Copying into a loop-local variable gives each click lambda its own template
                    // instead of a shared loop value.
                    ResourceTemplate template = resources[i];

                    if (template.Name == "Vegetables" || template.Name == "Fruits")
                        continue;

                    Button button = Instantiate(x.Asset).GetComponent<Button>();
                    button.GetComponentInChildren<TextMeshProUGUI>().text = "Add " + template.Name + " x10";
                    // Clears runtime listeners so a click runs only the storage add below.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        GlobalStorage.Instance.AddToStorage(template, 10);
                    });
                    button.transform.SetParent(parent);
                    // SetParent keeps world transform by default, which can distort local scale
                    // under a scaled parent; resetting it keeps buttons at prefab size.
                    button.transform.localScale = Vector3.one;
                }

                for (int i = 0; i < products.Count; i++)
                {
                    ProductsTemplate template = products[i];

                    if (template.Name != "Meat" && template.Name != "Wool")
                        continue;

                    Button button = Instantiate(x.Asset).GetComponent<Button>();
                    button.GetComponentInChildren<TextMeshProUGUI>().text = "Add " + template.Name + " x10";
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        GlobalStorage.Instance.AddToStorage(template, 10);
                    });
                    button.transform.SetParent(parent);
                    button.transform.localScale = Vector3.one;
                }
            };
        }
    }
}
