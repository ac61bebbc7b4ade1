/*
 * Shows a pause dialog that halts the process manager while it is open and resumes it on Hide.
 * Setup pauses processes, starts an endless pulsing header and a horizontal unfold tween that both
 * run on unscaled time, and rebinds the three buttons, each paired with a click sound. Update
 * keeps the current input mode unpaused whenever exactly one popup is active. Leaving for the
 * planet menu saves, runs exit handling and loads that scene before hiding.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class PausePopup : BasePopup
    {
        [Header("PausePopup References")]
        [SerializeField] private TextMeshProUGUI headerText = default;
        [SerializeField] private Button continueButton = default;
        [SerializeField] private Button optionsButton = default;
        [SerializeField] private Button mainMenuButton = default;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);


            ProcessManager.Instance.Pause();
            // A loop count of -1 with Yoyo scales the header between its size and 1.5 and back
            // without end.
            this.headerText.transform.DOScale(1.5f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            // Processes stay paused, but the current input mode is unpaused right away.
            InputModeManager.Instance.UnpauseCurrentMode();
            this.transform.localScale = new Vector3(0, 1, 1);
            this.transform.DOScaleX(1, 0.3f).SetUpdate(true);

            // Listeners are cleared before adding, so reopening the popup does not bind each
            // action twice.
            continueButton.onClick.RemoveAllListeners();
            continueButton.onClick.AddListener(this.Hide);
            continueButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            optionsButton.onClick.RemoveAllListeners();
            optionsButton.onClick.AddListener(this.OpenOptionsPopup);
            optionsButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            mainMenuButton.onClick.RemoveAllListeners();
            mainMenuButton.onClick.AddListener(this.BackToPlanetMenu);
            mainMenuButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
        }

        private void Update()
        {
            // This runs every frame. For example, after the options popup opened from here closes
            // and one popup remains, a paused input mode is resumed.
            if(PopupManager.Instance.ActivePopups.Count == 1 && InputModeManager.Instance.CurrentInputMode.Paused)
            {
                InputModeManager.Instance.UnpauseCurrentMode();
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Calls base.Hide first, then resumes the processes paused in Setup. BackToPlanetMenu
            // also ends by calling this.
            ProcessManager.Instance.Unpause();
        }

        private void OpenOptionsPopup()
        {
            PopupManager.Instance.ShowPopup<OptionsPopup>(true);
        }

        private void BackToPlanetMenu()
        {
            // Saves before exit handling and before clearing processes, then blocks further saves
            // through AllowSave before the planet menu scene is loaded.
            SavegameManager.Instance.Save(true);
            GameManager.Instance.OnExitGame();
            ProcessManager.Instance.ClearProcesses();
            SavegameManager.Instance.AllowSave = false;
            ResourceManager.Instance.LoadScene("PlanetMenu");
            Hide();
        }
    }
}
