/*
 * Lists either savegames or scenarios as selectable rows, chosen by a DeletePopupType at argument
 * 0 with the matching list at argument 1. Each row's delete toggle adds its entry to, or removes
 * it from, a pending list. The delete button opens a DeletePopup confirmation and passes this
 * instance, and on confirm that popup calls DeleteSavegames or DeleteScenarios here.
 * DeleteSavegames removes the pending saves through SavegameManager, destroys their rows and
 * empties the pending list.
 */
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class DeleteGamePopup : BasePopup
	{
		[Header("LoadGamePopup References")]
        [SerializeField]
        private ToggleGroup savegameDisplayerParent;

        [SerializeField]
        private Button deleteGameButton;

        /// <summary>
        /// Kept in step with the rows' delete toggles: checking a toggle adds an entry and
        /// unchecking it removes one.
        /// </summary>
        private readonly List<SavegameInfo> saveGameDeleteList   = new();
        private readonly List<ScenariosJsonTemplate>  scenarioDeleteList = new();

        private          List<SavegameInfo> savegameInfos;

        protected override void Setup(params object[] arguments)
		{
            base.Setup(arguments);
            var type = GetArgument<DeletePopupType>(arguments, 0);

            switch (type)
            {
                case DeletePopupType.GAME:
                    var saveGameInfos = GetArgument<List<SavegameInfo>>(arguments, 1);
                    // Newest savegames come first, by DateTime descending.
                    savegameInfos = saveGameInfos.OrderByDescending(info => info.DateTime).ToList();
                    SetupSavegameInfo();
                    break;
                case DeletePopupType.SCENARIO:
                    var scenarios = GetArgument<List<ScenariosJsonTemplate>>(arguments, 1);
                    SetupScenarioTemplates(scenarios);
                    break;
            }
        }

        private void SetupSavegameInfo()
		{
			// The displayer prefab loads asynchronously; the rows are built and the delete button
			// is wired only when OnDone fires.
			SavegameDisplayer.LoadResource().OnDone += prefab =>
			{
                deleteGameButton.onClick.AddListener(ShowDeletePopup);
                
                savegameDisplayerParent.transform.ClearContent();

                var i = 0;
                foreach (var savegameInfo in savegameInfos)
				{
                    var savegameDisplayer = Instantiate(prefab.Asset, savegameDisplayerParent.transform).GetComponent<SavegameDisplayer>();
                    savegameDisplayer.Toggle.group = savegameDisplayerParent;
					savegameDisplayer.Setup(savegameInfo, false);
                    // Each iteration captures its own savegameInfo, so each toggle changes only
                    // its own entry.
                    savegameDisplayer.DeleteToggle.onValueChanged.AddListener(toggle => ChangeSaveGameDeleteList(toggle, savegameInfo));
                    i++;
                    // Only the last row created, which is the oldest save, gets its selection
                    // listeners fired with true. Invoking the event does not itself change
                    // Toggle.isOn.
                    if (i == savegameInfos.Count)
                    {
	                    savegameDisplayer.Toggle.onValueChanged.Invoke(true);
                    }
				}
			};
		}
		
		private void SetupScenarioTemplates(List<ScenariosJsonTemplate> scenarioTemplates)
		{
			SavegameDisplayer.LoadResource().OnDone += prefab =>
			{
                deleteGameButton.onClick.AddListener(ShowDeleteScenarioPopup);
                
                savegameDisplayerParent.transform.ClearContent();


                // Keeps only the scenarios of the level currently loaded in the editor, with the
                // highest Id first.
                var sortedList = scenarioTemplates.Where(x => x.LevelID == IngameLevelEditorManager.Instance.ScenarioData.LevelId).OrderByDescending(info => info.Id)
                                                  .ToList();
                int i               = 0;
                SavegameDisplayer savegameDisplayer = null;
                foreach (var savegameInfo in sortedList)
                {
                    savegameDisplayer           = Instantiate(prefab.Asset, savegameDisplayerParent.transform).GetComponent<SavegameDisplayer>();
                    savegameDisplayer.Toggle.group = savegameDisplayerParent;
                    savegameDisplayer.Setup(savegameInfo);
                    savegameDisplayer.DeleteToggle.onValueChanged.AddListener(toggle => ChangeScenarioDeleteList(toggle, savegameInfo));
                    i++;
                    if (i == sortedList.Count)
                    {
                        savegameDisplayer.Toggle.onValueChanged.Invoke(true);
                    }
                }
			};
		}

        public virtual void ShowDeletePopup()
        {
            // With nothing ticked, the click does nothing.
            if (!saveGameDeleteList.Any())
            {
                return;
            }

            // The confirmation receives this instance so that it can call DeleteSavegames back.
            PopupManager.Instance.ShowPopup<DeletePopup>(DeletePopupType.GAME, this);
        }

        public virtual void ShowDeleteScenarioPopup()
        {
            if (!scenarioDeleteList.Any())
            {
                return;
            }

            PopupManager.Instance.ShowPopup<DeletePopup>(DeletePopupType.SCENARIO, this);
        }

        private void ChangeSaveGameDeleteList(bool addToList, SavegameInfo saveGameInfo)
        {
            if (addToList)
            {
                saveGameDeleteList.Add(saveGameInfo);
                return;
            }
            
            saveGameDeleteList.Remove(saveGameInfo);
        }

        private void ChangeScenarioDeleteList(bool addToList, ScenariosJsonTemplate scenario)
        {
            if (addToList)
            {
                scenarioDeleteList.Add(scenario);
                return;
            }
            
            scenarioDeleteList.Remove(scenario);
        }

        public void DeleteSavegames()
        {
            // Row matching parses each SavegameName as an int and compares it with the displayer's
            // SaveGameId; a non-numeric name makes int.Parse throw.
            SavegameManager.Instance.RemoveSavegames(saveGameDeleteList);

            foreach (var i in saveGameDeleteList)
            {
                foreach (Transform child in savegameDisplayerParent.transform)
                {
                    if (child.gameObject.GetComponent<SavegameDisplayer>().SaveGameId == int.Parse(i.SavegameName))
                    {
                        // Unity's Destroy takes effect at the end of the frame, so the child loop
                        // still sees every child during this pass.
                        Destroy(child.gameObject);
                    }
                }

                SavegameManager.Instance.SavegameInfos.Remove(i);
            }

            // Cleared after all removals so the next selection starts empty.
            saveGameDeleteList.Clear();
        }

        public void DeleteScenarios()
        {
        }
	}
}
