/*
 * Opens a scene list for the in-game level editor. Setup loads the SceneDisplayer resource, and
 * when loading finishes it binds the back button, clears the layout group and places one displayer
 * there. Clicking that displayer asks the editor manager to load a scene.
 */
using JaldaVex;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{ 
    public class EditorSceneSelectionMenu : BaseMenu
    {
        [SerializeField]
        private List<SceneDisplayerSetting> sceneDisplayerSettings = new List<SceneDisplayerSetting>();

        [System.Serializable]
        public struct SceneDisplayerSetting
        {
            public string sceneName;
            public string sceneSize;
        }

        [Header("References")]
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Transform parentLayoutGroup;

        public override void Setup()
        {
            SceneDisplayer.LoadResource().OnDone += (x) => 
            {
                // Listeners and content are cleared inside the callback, so running Setup again
                // replaces the button binding and the single displayer instead of adding more.
                backButton.onClick.RemoveAllListeners();
                backButton.onClick.AddListener(() => MenuManager.Instance.StepBack());

                parentLayoutGroup.ClearContent();

                var obj = Instantiate(x.Asset, parentLayoutGroup);
                var sDisplayer = obj.GetComponent<SceneDisplayer>();
                sDisplayer.Setup("2", "90x90");
                sDisplayer.OnClicked += SceneSelected;
            };
        }

        private void SceneSelected(string sceneName)
        {
            IngameLevelEditorManager.Instance.LoadSceneForEditor();
        }
    }
}
