/*
 * Represents one savegame entry in the list built by SaveFileDisplayer: it shows the save's
 * timestamp, loads the save together with the displayer's scenario when clicked, and offers
 * deletion behind a translated confirmation popup. After a confirmed delete it removes the save
 * through SavegameManager, drops it from the shared SavegameInfos list and asks the displayer to
 * rebuild the whole list.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.SoundEnums;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class SaveFileButton : MonoBehaviour
    {
        [Header("References")] [SerializeField]
        private Button button;

        [SerializeField] private Button deleteButton;
        [SerializeField] private TextMeshProUGUI dateTimeText;

        private SavegameInfo savegameInfo;
        private SaveFileDisplayer _saveFileDisplayer;

        public void Setup(SavegameInfo savegameInfo, SaveFileDisplayer saveFileDisplayer)
        {
            this.savegameInfo = savegameInfo;
            _saveFileDisplayer = saveFileDisplayer;
            dateTimeText.text = savegameInfo.DateTime.ToString();
            // Listeners are added without clearing first, so a second Setup call on the same
            // instance would make each click load or prompt twice.
            button.onClick.AddListener(LoadSavegame);
            deleteButton.onClick.AddListener(HandleDeleteButton);
        }

        /// <summary>
        /// Method to load the selected savegame
        /// </summary>
        private void LoadSavegame()
        {
            SavegameManager.Instance.LoadSavegameOfInfo(savegameInfo);
            LevelManager.Instance.LoadLevel(_saveFileDisplayer.Scenario, false);
            SoundManager.Instance.PlaySound(SoundNames.SelectedLevel, SoundBus.UI);
        }

        /// <summary>
        /// Method to call the delete routine
        /// </summary>
        private void HandleDeleteButton()
        {
            ConfirmationPopupData popupData = new ConfirmationPopupData
            {
                HeaderText = TranslationManager.Instance.GetTranslation("deleteSaveGameHeader"),
                DescriptionText = TranslationManager.Instance.GetTranslation("deleteSaveGameText"),
                OnConfirm = OnConfirmDelete
            };
            
            PopupManager.Instance.ShowPopup<ConfirmationPopup>(popupData);
        }

        /// <summary>
        /// Method to confirm delete savegame
        /// </summary>
        private void OnConfirmDelete()
        {
            SavegameManager.Instance.RemoveSavegame(savegameInfo);
            // Removing the entry from SavegameInfos matters because UpdateUI filters that list, so
            // without this step the deleted save would be recreated as a button.
            SavegameManager.Instance.SavegameInfos.Remove(savegameInfo);

            _saveFileDisplayer.UpdateUI();
        }
    }
}
