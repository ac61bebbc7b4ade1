/*
 * An abstract menu base that builds a settings screen from four toggles, each showing or hiding
 * its own content object and playing a UI category sound, plus four footer buttons that open
 * external pages. Setup adds every listener and subscribes panel resizing to graphic-settings
 * changes, and Hide removes them all before handing over to the base menu. The two calls are meant
 * to alternate: calling Setup again without Hide in between would stack duplicate listeners. The
 * panel is kept at most 16:9 wide.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    public abstract class BaseSettingsMenu : BaseMenu
    {
        [Header("BaseSettingsMenu References")]
        [SerializeField]
        protected Button leftButton;
        [SerializeField]
        protected Button rightButton;
        [SerializeField]
        private RectTransform panel;

        // toggle group for settings
        [SerializeField]
        private Toggle settingsToggle;
        [SerializeField]
        private SettingsDisplayer settingsDisplayer;

        // toggle group for Help
        [SerializeField]
        private Toggle questionsToggle;
        [SerializeField]
        private GameObject questionsDisplayer;

        // toggle group for Learning Videos
        [SerializeField]
        private Toggle learningVideosToggle;
        [SerializeField]
        private GameObject learningVideosDisplayer;

        // toggle group for Credits
        [SerializeField]
        private Toggle creditsToggle;
        [SerializeField]
        private GameObject creditsDisplayer;

        [Header("Footer")]
        [SerializeField]
        private Button imprintButton;
        [SerializeField]
        private Button termsButton;
        [SerializeField]
        private Button privacyButton;
        [SerializeField]
        private Button supportButton;

        public override void Setup()
        {
            // The panel is sized before anything else so it already has the right width on the
            // first frame; later resizes come through the subscription at the end of Setup.
            SetPanelWidth();

            settingsDisplayer.Setup();

            // Each toggle gets two listeners: one passes its on/off value to SetActiveState, and
            // the other passes the same value to the category sound.
            settingsToggle.onValueChanged.AddListener(x => SetActiveState(settingsDisplayer.gameObject, x));
            settingsToggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);

            questionsToggle.onValueChanged.AddListener(x => SetActiveState(questionsDisplayer, x));
            questionsToggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);

            learningVideosToggle.onValueChanged.AddListener(x => SetActiveState(learningVideosDisplayer, x));
            learningVideosToggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);

            creditsToggle.onValueChanged.AddListener(x => SetActiveState(creditsDisplayer, x));
            creditsToggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);

            imprintButton.onClick.AddListener(() => { Application.OpenURL("https://de.gamepublisher.example/imprint"); });
            // Footer clicks have no toggle state, so the sound is always called with false.
            imprintButton.onClick.AddListener(() => SoundManager.Instance.PlayUICategorySound(false));

            termsButton.onClick.AddListener(() => { Application.OpenURL("https://de.gamepublisher.example/terms"); });
            termsButton.onClick.AddListener(() => SoundManager.Instance.PlayUICategorySound(false));

            privacyButton.onClick.AddListener(() => { Application.OpenURL("https://de.gamepublisher.example/privacy"); });
            privacyButton.onClick.AddListener(() => SoundManager.Instance.PlayUICategorySound(false));

            supportButton.onClick.AddListener(() => { Application.OpenURL("https://support.gamepublisher.example/de/"); });
            supportButton.onClick.AddListener(() => SoundManager.Instance.PlayUICategorySound(false));

            SettingsManager.Instance.OnGraphicSettingsChanged += SetPanelWidth;
        }

        public override void Hide(bool dontAddToHistory = false)
        {
            // RemoveAllListeners clears only listeners added from script, so the ones added in
            // Setup go away and a later Setup starts clean.
            settingsToggle.onValueChanged.RemoveAllListeners();
            questionsToggle.onValueChanged.RemoveAllListeners();
            learningVideosToggle.onValueChanged.RemoveAllListeners();
            creditsToggle.onValueChanged.RemoveAllListeners();
            imprintButton.onClick.RemoveAllListeners();
            termsButton.onClick.RemoveAllListeners();
            privacyButton.onClick.RemoveAllListeners();
            supportButton.onClick.RemoveAllListeners();
            SettingsManager.Instance.OnGraphicSettingsChanged -= SetPanelWidth;
            base.Hide(dontAddToHistory);
        }

        public void SetPanelWidth(SettingsManager.GraphicSettings graphicSettings = null)
        {
            // Resetting sizeDelta first makes rect report the size given by the anchors alone, so
            // the ratio test below does not depend on an earlier adjustment. For example, with
            // anchors giving 2400x900, 9*2400 = 21600 > 16*900 = 14400, so sizeDelta.x becomes
            // 1600 - 2400 = -800 and the width shrinks to 1600. The graphicSettings argument is
            // unused; it exists only to match the event.
            panel.sizeDelta = Vector2.zero;

            if(9 * panel.rect.width > 16 * panel.rect.height)
            {
                panel.sizeDelta = new Vector2((16 / 9f) * panel.rect.height - panel.rect.width, panel.sizeDelta.y);
            }
            else
            {
                panel.sizeDelta = new Vector2(0, panel.sizeDelta.y);
            }
        }

        private void SetActiveState(GameObject displayerObject, bool b)
        {
            displayerObject.SetActive(b);                        
        }
    }
}
