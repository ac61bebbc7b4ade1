/*
 * Pause overlay during a scenario. Setup hides the HUD, starts a pulsing pause label, pauses
 * processes and the input mode, and wires the two buttons. Hide undoes each of these steps and
 * removes the listeners so the next Setup starts clean.
 */
using DG.Tweening;
using TMPro;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    public class ScenarioSettingsMenu : BaseSettingsMenu
    {
        [Header("ScenarioSettingsMenu Attributes")] 
        [SerializeField] private TextMeshProUGUI pauseText;
        [SerializeField] private CanvasGroup canvasGroup;

        private Tweener pulseTween;

        public override void Setup()
        {
            if (GUI.HUD.Instance != null)
            {
                GUI.HUD.Instance.Hide();
            }

            canvasGroup.interactable = true;
            pauseText.transform.localScale = Vector3.one;
            // The old tween is killed and the scale reset, so reopening the menu neither stacks
            // loops nor starts from a mid-pulse size.
            pulseTween?.Kill();
            // The label scales from 1 to 1.4 over 0.5 s and back, looping forever; SetUpdate(true)
            // runs it on unscaled time, so it keeps animating independently of Time.timeScale.
            pulseTween = pauseText.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);

            ProcessManager.Instance.Pause();
            InputModeManager.Instance.PauseCurrentMode();

            leftButton.onClick.AddListener(BackToPlanetMenu);
            rightButton.onClick.AddListener(HandleHideButton);

            base.Setup();
        }

        public override void Hide(bool dontAddToHistory = false)
        {
            if (GUI.HUD.Instance != null)
            {
                GUI.HUD.Instance.Show();
            }

            ProcessManager.Instance.Unpause();
            InputModeManager.Instance.UnpauseCurrentMode();

            // Removing these pairs with the AddListener calls in Setup; without it, each reopening
            // would add another handler.
            leftButton.onClick.RemoveAllListeners();
            rightButton.onClick.RemoveAllListeners();
            base.Hide(dontAddToHistory);
        }

        private void HandleHideButton()
        {
            Hide();
            SoundManager.Instance.PlayUIButtonReturn();
        }

        private void BackToPlanetMenu()
        {
            // SetPanelWidth is detached from graphic settings changes before leaving the level.
            SettingsManager.Instance.OnGraphicSettingsChanged -= SetPanelWidth;
            canvasGroup.interactable = false;
            LevelManager.Instance.BackToPlanetMenu();
        }
    }
}
