/*
 * Shows one scenario as a task entry. Setup stores the scenario, shows its translated description
 * and binds the button, and pressing the button starts a new game in that scenario.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class TaskDisplayer : UIAnimationObject
    {
        [Header("TaskDisplayer References")]
        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private Button button;

        private ScenariosJsonTemplate scenario;

        public void Setup(ScenariosJsonTemplate scenario)
        {
            // Setup has to run before the button is pressed, because StartNewSavegame reads this
            // stored scenario.
            this.scenario = scenario;
            // The key is the scenario name plus a suffix, so a Name of Forest looks up
            // Forest_scenariodescription.
            descriptionText.text = TranslationManager.Instance.GetTranslation(
                scenario.Name + "_scenariodescription"
            );
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(StartNewSavegame);
        }

        public void StartNewSavegame()
        {
            // Any current savegame is unloaded first, then the scenario's level is loaded. The
            // selection sound plays after the load call returns.
            SavegameManager.Instance.UnloadSaveGame();
            LevelManager.Instance.LoadLevel(scenario, true);

            SoundManager.Instance.PlaySound(
                SoundNames.SelectedLevel,
                SoundBus.UI,
                PitchStates.None,
                VolumeVariation.None
            );
        }
    }
}
