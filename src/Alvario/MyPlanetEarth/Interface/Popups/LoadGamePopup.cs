/*
 * Lists savegames newest first in a popup so the player can load one or, when allowed, delete one.
 * Setup reads the savegame list and a deletable flag from the arguments, clears old rows, then
 * loads a row prefab asynchronously and creates one toggle per savegame in a shared toggle group.
 * Each toggle reports its list index to ChangedSelection, which stores the chosen info; the
 * continue and delete buttons both act on that stored selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class LoadGamePopup : BasePopup
    {
        [Header("LoadGamePopup References")]
        [SerializeField] private ToggleGroup savegameDisplayerParent;
        [SerializeField] private Button continueButton = default;
        [SerializeField] private Button deleteSavegameButton = default;

        /// <summary>
        /// Set only by toggle callbacks and read by LoadSavegame and DeleteSavegame.
        /// </summary>
        private SavegameInfo currentSelectedSavegame;
        /// <summary>
        /// Toggle callbacks index into this sorted list, so its order must match the order the rows
        /// are created in.
        /// </summary>
        private List<SavegameInfo> savegameInfos;

        public override void Show(params object[] arguments)
        {
            base.Show(arguments);

            continueButton.onClick.AddListener(LoadSavegame);
        }

        protected override void Setup(params object[] arguments)
        {
            var savegameInfos = GetArgument<List<SavegameInfo>>(arguments, 0);
            var deletable = GetArgument<bool>(arguments, 1);
            // Sorting by DateTime descending puts the newest save at index 0: saves from Monday
            // and Wednesday become [Wednesday, Monday].
            this.savegameInfos = savegameInfos.OrderByDescending(info => info.DateTime).ToList();

            // Removes rows left from an earlier Setup so reopening the popup does not duplicate
            // entries.
            foreach (Transform element in this.savegameDisplayerParent.transform)
            {
                Destroy(element.gameObject);
            }

            if (deletable)
            {
                deleteSavegameButton.gameObject.SetActive(true);
                // Clearing first keeps repeated Setup calls from attaching DeleteSavegame more
                // than once per click.
                deleteSavegameButton.onClick.RemoveAllListeners();
                deleteSavegameButton.onClick.AddListener(DeleteSavegame);
            }
            else
            {
                deleteSavegameButton.gameObject.SetActive(false);
            }

            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SavegameDisplayer.prefab").OnDone += delegate (AssetLoadOperation<GameObject> prefabAssetLoadOperation)
            {
                int counter = 0;
                SavegameDisplayer displayer = null;
                foreach (var savegameInfo in this.savegameInfos)
                {
                    // A per-iteration copy, so each lambda captures its own index instead of the
                    // final counter value.
                    int tmpCounter = counter;
                    displayer = Instantiate(prefabAssetLoadOperation.Asset).GetComponent<SavegameDisplayer>();
                    displayer.transform.SetParent(this.savegameDisplayerParent.transform);
                    // Resets the scale after SetParent, which by default keeps world scale and can
                    // leave the row scaled by the parent.
                    displayer.transform.localScale = Vector3.one;
                    displayer.Toggle.group = this.savegameDisplayerParent;
                    displayer.Setup(savegameInfo, true);
                    displayer.Toggle.onValueChanged.AddListener((value) => { this.ChangedSelection(tmpCounter, value); });
                    counter++;
                    // The newest savegame (the list is newest first) is the one to continue until the player picks another.
                    if (tmpCounter == 0)
                    {
                        displayer.Toggle.onValueChanged.Invoke(true);
                    }
                }
            };
        }

        private void ChangedSelection(int index, bool value)
        {
            // The toggle group also fires false for the deselected toggle, and ignoring it keeps
            // that event from changing the selection.
            if (!value)
            { return; }

            currentSelectedSavegame = savegameInfos[index];
        }

        private void LoadSavegame()
        {
            SavegameManager.Instance.LoadSavegameOfInfo(currentSelectedSavegame);
            LevelManager.Instance.LoadLevel(ScenariosJsonTemplate.GetConfigs().Find(x => x.Id == currentSelectedSavegame.ScenarioId), false);
            this.Hide();
        }

        private void DeleteSavegame()
        {
            SavegameManager.Instance.RemoveSavegame(currentSelectedSavegame);
            foreach (Transform child in savegameDisplayerParent.transform)
            {
                // Rows are matched by comparing SaveGameId with SavegameName parsed as an integer,
                // so int.Parse throws if the name is not numeric.
                if (child.gameObject.GetComponent<SavegameDisplayer>().SaveGameId == int.Parse(currentSelectedSavegame.SavegameName))
                {
                    Destroy(child.gameObject);
                }
            }
            SavegameManager.Instance.SavegameInfos.Remove(this.currentSelectedSavegame);
        }
    }
}
