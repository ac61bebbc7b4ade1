/*
 * Shows the developer console as a Unity overlay that survives scene loads. Awake resolves the UI
 * components from the serialized object references and hides the panel, and Setup must then hand
 * over a DeveloperConsole whose log event drives UpdateLogUI. Update polls F3 to show or hide the
 * panel, Return to submit, and the Up and Down arrows to walk the console's input history. Showing
 * the panel pauses the current input mode and hiding it resumes that mode, but only when an
 * InputModule is registered. Each log change replaces the whole text and scrolls to the bottom
 * once the frame has ended.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.Modules.Core;
using Alvario.Modules.Input;

namespace Alvario.MyPlanetEarth.Console
{
    public class ConsoleUI : MonoBehaviour
    {
        /// <summary>
        /// Reads and writes the TMP field directly, so it only works after Awake has resolved
        /// _input.
        /// </summary>
        public string InputFieldText
        {
            get { return _input.text; }
            set { _input.text = value; }
        }

        [SerializeField]
        private GameObject _contentRef = default;
        [SerializeField]
        private GameObject _scrollRectRef = default;
        [SerializeField]
        private GameObject _closeButtonRef = default;
        [SerializeField]
        private GameObject _logTextRef = default;
        [SerializeField]
        private GameObject _inputRef = default;

        private Button _closeButton;
        private TMP_Text _logText;
        private ScrollRect _scrollRect;
        private TMP_InputField _input;

        private DeveloperConsole _console;

        #region Unity Lifecycle
        private void Awake()
        {
            // The panel starts hidden; only _contentRef is deactivated, so this component keeps
            // running Update and can still catch F3.
            DontDestroyOnLoad(gameObject);
            _contentRef.SetActive(false);

            _closeButton = _closeButtonRef.GetComponent<Button>();
            // The close button goes through the same Toggle as F3, so the input mode is resumed
            // either way.
            _closeButton.onClick.AddListener(() => Toggle());

            _logText = _logTextRef.GetComponent<TMP_Text>();
            _input = _inputRef.GetComponent<TMP_InputField>();
            _scrollRect = _scrollRectRef.GetComponent<ScrollRect>();
        }

        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.F3))
                Toggle();

            if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
                SubmitInput();

            if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow))
                SetPreviousInput();

            if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow))
                SetNextInput();
        }

        private void OnDestroy()
        {
            // Detaches the handler added in Setup so the console stops calling into a destroyed
            // UI.
            _console.OnLogChanged -= UpdateLogUI;
        }
        #endregion

        public void Toggle()
        {
            // toggleState is the visibility after the toggle: true means opening, which pauses the
            // current input mode, and false means closing, which resumes it.
            bool toggleState = !_contentRef.activeSelf;
            if (ModuleManager.GetModule<InputModule>() != null)
            {
                if (!toggleState)
                    ModuleManager.GetModule<InputModule>().ContinueCurrentMode();
                else
                    ModuleManager.GetModule<InputModule>().PauseCurrentMode();
            }

            _contentRef.SetActive(toggleState);
            _input.ActivateInputField();
        }

        public void SubmitInput()
        {
            // Blank input is ignored, so pressing Return on an empty field executes nothing and
            // keeps the field as it is.
            if (string.IsNullOrEmpty(InputFieldText)) return;

            _console.Execute(InputFieldText);
            // Clearing and refocusing lets the next command be typed without clicking back into
            // the field.
            InputFieldText = "";
            _input.ActivateInputField();
        }

        public void SetPreviousInput()
        {
            var stackInput = _console.InputStack.GetPreviousInput();
            // A null or empty history entry leaves the current text in place, but the caret is
            // still moved to the end of whatever text is there.
            if (!string.IsNullOrEmpty(stackInput)) InputFieldText = stackInput;
            _input.caretPosition = InputFieldText.Length;
        }

        public void SetNextInput()
        {
            var stackInput = _console.InputStack.GetNextInput();
            if (!string.IsNullOrEmpty(stackInput)) InputFieldText = stackInput;
            _input.caretPosition = InputFieldText.Length;
        }

        /// <summary>
        /// Must run before any key is handled or any log arrives, because every other method uses
        /// _console.
        /// </summary>
        public void Setup(DeveloperConsole console)
        {
            _console = console;
            _console.OnLogChanged += UpdateLogUI;
        }

        private void UpdateLogUI(string log)
        {
            _logText.text = log;
            // A normalized vertical position of 0 is the bottom of the scroll view, so the newest
            // log lines come into view.
            StartCoroutine(ApplyVerticalScrollPosition(0));
        }

        IEnumerator ApplyVerticalScrollPosition(float verticalPosition)
        {
            // Waiting for the end of the frame lets the new text be laid out first, and the forced
            // rebuild then applies the scroll position at once.
            yield return new WaitForEndOfFrame();
            _scrollRect.verticalNormalizedPosition = verticalPosition;
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.transform as RectTransform);
        }
    }
}
