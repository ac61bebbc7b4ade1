/*
 * Lets the player pick a saved scenario of the level open in the level editor and passes it to the
 * editor's BuildScenario. Setup filters the given scenarios and, once a row prefab loads, builds
 * one toggle per scenario in a shared ToggleGroup; toggles update the selection, and the continue
 * button hands it to OnAccept and hides the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ImportGamePopup : BasePopup
    {
        #region References

        [Header("LoadGamePopup References")]
        [SerializeField] private TMPro.TextMeshProUGUI savegameIDTextHeader = null;
        [SerializeField] private TMPro.TextMeshProUGUI savegameNameHeader = null;
        [SerializeField] private ToggleGroup savegameDisplayerParent = null;
        [SerializeField] private Button continueButton = null;

        #endregion

        #region Variables

        /// <summary>
        /// Holds the shown scenarios in row order, so a row index picks its entry.
        /// </summary>
        private List<ScenariosJsonTemplate> scenarios = new List<ScenariosJsonTemplate>();
        private ScenariosJsonTemplate currentSelectedScenario;
        public Action<ScenariosJsonTemplate> OnAccept;
        
        #endregion
        
        public override void Show(params object[] arguments)
        {
            base.Show(arguments);
            continueButton.onClick.AddListener(LoadSavegame);
        }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            
            OnAccept += IngameLevelEditorManager.Instance.BuildScenario;
            
            var argumentList = GetArgument<List<ScenariosJsonTemplate>>(arguments,0);
            // Keeps only scenarios of the editor's current level, highest Id first: Ids 3, 7, 5
            // become 7, 5, 3.
            scenarios = argumentList.OrderByDescending(scenario => scenario.Id).Where(scenario => scenario.LevelID == IngameLevelEditorManager.Instance.ScenarioData.LevelId).ToList();
            
            foreach (Transform child in savegameDisplayerParent.transform) {
                Destroy(child.gameObject);
            }
            
            // Rows are built in the load callback, once the prefab is available.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SavegameDisplayer.prefab").OnDone += x =>
            {
                var tmp = 0;
                SavegameDisplayer displayer = null;
                foreach (var savegame in scenarios) {
                    // tmp lives outside the loop, so each listener needs its own copy of the row
                    // index.
                    var tmpCounter = tmp;
                    displayer = Instantiate(x.Asset).GetComponent<SavegameDisplayer>();
                    displayer.transform.SetParent(savegameDisplayerParent.transform);
                    displayer.transform.localScale = Vector3.one;
                    displayer.Toggle.group = savegameDisplayerParent;
                    displayer.Setup(savegame,true);
                    displayer.Toggle.onValueChanged.AddListener(value =>
                    {
                        ChangedSelection(tmpCounter,value);
                    });
                    tmp++;
                    // After the last row is built, firing its listener preselects that scenario,
                    // Id 3 in the example; an empty list builds no rows and selects nothing.
                    if (tmp == scenarios.Count) {
                        displayer.Toggle.onValueChanged.Invoke(true);
                    }
                }
            };
        }

        private void ChangedSelection(int index, bool value)
        {
            // Skips the false event a toggle raises when the group turns it off.
            if (!value) {
                return;
            }
            currentSelectedScenario = scenarios[index];
        }

        private void LoadSavegame()
        {
            OnAccept?.Invoke(currentSelectedScenario);
            Hide();
        }
    }
}
