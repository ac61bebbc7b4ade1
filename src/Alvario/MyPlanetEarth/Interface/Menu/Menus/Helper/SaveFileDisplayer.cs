/*
 * Lists the savegames of one scenario as buttons, newest first, and shows a placeholder text when
 * that scenario has none. Setup stores the scenario and builds the list. SaveFileButton reads
 * Scenario back when loading a save and calls UpdateUI after a delete, so the list is rebuilt from
 * SavegameManager's current SavegameInfos each time.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class SaveFileDisplayer : UIAnimationObject
    {
        [Header("SaveFileDisplayer References")] [SerializeField]
        private Transform saveFilesParent;
        [SerializeField] private TextMeshProUGUI noMissionText;

        [Header("SaveFileDisplayer Prefabs")] [SerializeField]
        private SaveFileButton saveFileButtonPrefab;

        public ScenariosJsonTemplate Scenario { get; private set; }
        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        /// <param name="scenario">Defines the parent Object</param>
        public void Setup(ScenariosJsonTemplate scenario)
        {
            Scenario = scenario;

            UpdateUI();
        }

        /// <summary>
        /// Method to update the ui for the savegame inputs
        /// </summary>
        public void UpdateUI()
        {
            // Existing buttons are cleared first so that a rebuild after a delete replaces the
            // entries instead of appending to them.
            UIUtility.ClearContent(saveFilesParent);

            // Only saves whose ScenarioId matches this scenario are kept, sorted by DateTime
            // descending, so a save made at 10:00 is listed above one made at 09:00 on the same
            // day.
            List<Savegame.SavegameInfo> savegameInfos = SavegameManager.Instance.SavegameInfos
                .FindAll(x => x.ScenarioId == Scenario.Id)
                .OrderByDescending(y => y.DateTime)
                .ToList();

            foreach (Savegame.SavegameInfo savegameInfo in savegameInfos)
            {
                SaveFileButton saveFileButton = Instantiate(saveFileButtonPrefab, saveFilesParent);
                saveFileButton.Setup(savegameInfo, this);
            }

            noMissionText.gameObject.SetActive(!savegameInfos.Any());
        }
    }
}
