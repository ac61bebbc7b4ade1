/*
 * Fills one selectable list row from either a savegame or a scenario. Each Setup overload sets the
 * name label, stores a numeric id and can hide the delete toggle. The button flips the selection
 * toggle and, when one is assigned, the delete toggle. LoadResource starts loading this row's
 * prefab.
 */
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class SavegameDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TextMeshProUGUI savegameNameText;
        [SerializeField]
        private TextMeshProUGUI savegameIDText;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Toggle deleteToggle;
        [SerializeField]
        private Button button;

        /// <summary>
        /// Only one of these is assigned, depending on which Setup overload ran.
        /// </summary>
        private SavegameInfo savegameInfo;
        private ScenariosJsonTemplate scenario;

        private int saveGameId;

        #region Properties
        public Toggle Toggle => toggle;
        public SavegameInfo SavegameInfo => savegameInfo;
        public Toggle DeleteToggle { get => deleteToggle; set => deleteToggle = value; }
        public int SaveGameId { get => saveGameId; set => saveGameId = value; }
        public ScenariosJsonTemplate Scenario { get => scenario; set => scenario = value; }
        public TextMeshProUGUI SavegameIDText { get => savegameIDText; }
        #endregion

        public static AssetLoadOperation<GameObject> LoadResource() =>
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SavegameDisplayer.prefab");

        public void Setup(SavegameInfo savegameInfo, bool deactivateDeleteToggle)
        {
            this.savegameInfo = savegameInfo;
            SavegameIDText.gameObject.SetActive(false);
            // The savegame name must be an integer string, for example "12" gives id 12; any other
            // text makes int.Parse throw.
            saveGameId = int.Parse(savegameInfo.SavegameName);
            // Passing false leaves the toggle in its current state; it never reactivates the
            // toggle.
            if (deactivateDeleteToggle)
            {
                deleteToggle.gameObject.SetActive(false);
            }
            // Removing the listener before adding it keeps exactly one SetupToggles listener when
            // a row is set up again.
            button.onClick.RemoveListener(SetupToggles);
            button.onClick.AddListener(SetupToggles);
            if (string.IsNullOrEmpty(savegameInfo.Name))
            {
                // The timestamp uses day.month.year hours:minutes, and a fixed placeholder
                // replaces the missing name.
                savegameNameText.text = savegameInfo.DateTime.ToString("dd.MM.yyyy HH:mm") + " Kein Name!";
            }
            else
            {
                savegameNameText.text = savegameInfo.DateTime.ToString("dd.MM.yyyy HH:mm") + " " + savegameInfo.Name;
            }
        }

        /// <summary>
        /// Scenario rows hide the delete toggle unless the caller passes false.
        /// </summary>
        public void Setup(ScenariosJsonTemplate scenario, bool deactivateDeleteToggle = true)
        {
            this.scenario = scenario;
            button.onClick.RemoveListener(SetupToggles);
            button.onClick.AddListener(SetupToggles);
            saveGameId = scenario.Id;
            // This writes the ID label but leaves it in its current active state.
            SavegameIDText.text = saveGameId.ToString();
            if (deactivateDeleteToggle)
            {
                deleteToggle.gameObject.SetActive(false);
            }
            savegameNameText.text = scenario.Name;
        }

        public void SetupToggles()
        {
            toggle.isOn = !toggle.isOn;
            // Only the delete toggle is null-checked here; the selection toggle is always flipped.
            if (deleteToggle != null)
            {
                deleteToggle.isOn = !deleteToggle.isOn;
            }
        }
    }
}
