using System;
using JaldaVex;
using Alvario.MyPlanetEarth.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class SceneDisplayer : MonoBehaviour
    {
        public event Action<string> OnClicked;

        [Header("References")] [SerializeField]
        private Button button;

        [SerializeField] private TextMeshProUGUI gridSizeText;
        [Header("Runtimevalues")] 
        [SerializeField] private string sceneName;
        
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance
                .LoadRessource<GameObject>(
                    "Interface/Menus/Helper/SceneDisplayer.prefab");
        }

        /// <summary>
        /// Sets up the SceneDisplayer with the Setting elements
        /// </summary>
        /// <param name="sceneName">Sets the elementName to display in the TMP_Text object</param>
        /// <param name="gridSize">Sets the elementText to display in the TMP_Text object</param>
        public void Setup(string sceneName, string gridSize)
        {
            this.sceneName = sceneName;
            gridSizeText.text = gridSize;
            button.onClick.AddListener(HandleButtonClick);
        }

        /// <summary>
        /// Handels when the Button clicks
        /// </summary>
        private void HandleButtonClick()
        {
            if (GameManager.Instance.CurrentScenario != null)
                return;
            
            OnClicked?.Invoke(sceneName);
        }
    }
}
