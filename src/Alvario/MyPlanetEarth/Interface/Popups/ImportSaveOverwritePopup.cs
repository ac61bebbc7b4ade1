/*
 * Confirms one of three level-editor actions, chosen by the ImportPopupType passed first: publish,
 * export or import. Setup hides the scenario detail labels, fills the texts through the matching
 * SetupText method, subscribes the matching HUD handler to OnAccept and rebinds both buttons.
 * Publish and export set uploadingConfig, so accepting shows a wait message, locks the buttons and
 * keeps the popup open until the level editor manager reports the upload finished; FinishedUpload
 * then reloads Config and hides it. Import invokes OnAccept and hides at once.
 */
using System;
using System.Linq;
using TMPro;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ImportSaveOverwritePopup : BasePopup
    {
        #region References

        [Header("ImportSaveOverwritePopup References")]
        [SerializeField] private Button acceptButton = null;
        [SerializeField] private Button cancelButton = null;
        [SerializeField] private TextMeshProUGUI headerText = null;
        [SerializeField] private TextMeshProUGUI acceptText = null;
        [SerializeField] private TextMeshProUGUI bodyText = null;
        [SerializeField] private TextMeshProUGUI ScenarioHeader = null;
        [SerializeField] private TextMeshProUGUI ScenarioIdText = null;
        [SerializeField] private TextMeshProUGUI ScenarioIdHeaderText = null;
        [SerializeField] private TextMeshProUGUI ScenarioNameText = null;
        [SerializeField] private TextMeshProUGUI ScenarioNameHeaderText = null;

        #endregion

        #region Variables

        /// <summary>
        /// True for publish and export, false for import; CheckAccept uses it to choose between
        /// waiting for the upload and closing at once.
        /// </summary>
        private bool uploadingConfig;
        public event Action OnAccept;

        #endregion

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            // Each showing starts with the detail labels hidden; only the overwrite texts turn
            // them back on.
            ScenarioHeader.gameObject.SetActive(false);
            ScenarioIdText.gameObject.SetActive(false);
            ScenarioIdHeaderText.gameObject.SetActive(false);
            ScenarioNameText.gameObject.SetActive(false);
            ScenarioNameHeaderText.gameObject.SetActive(false);

            ImportPopupType popupType = GetArgument<ImportPopupType>(arguments, 0);
            switch (popupType) {
                case ImportPopupType.PUBLISH:
                    // Whether the current scenario already exists in the config decides between
                    // the overwrite wording and the first-save wording.
                    SetupTextPublishOverwriteText(IngameLevelEditorManager.Instance.CurrentScenarioExistsInConfig());
                    OnAccept += IngameLevelEditorHUD.Instance.AcceptPublish;
                    break;
                case ImportPopupType.EXPORT:
                    SetupTextSaveOverwriteText(IngameLevelEditorManager.Instance.CurrentScenarioExistsInConfig());
                    OnAccept += IngameLevelEditorHUD.Instance.AcceptExport;
                    break;
                case ImportPopupType.IMPORT:
                    SetupTextImportFileText();
                    OnAccept += IngameLevelEditorHUD.Instance.AcceptImport;
                    break;
            }
            
            // Listeners are cleared before binding so a repeated Setup leaves one handler per
            // button.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(CheckAccept);
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => { Hide(); });
        }

        public void SetupTextImportFileText()
        {
            uploadingConfig = false;
            headerText.text = "Bestehende Daten verwerfen?";
            bodyText.text = "Durch das Importieren neuer Daten werden alle bestehenden Änderungen verworfen!";
            acceptText.text = "Importieren";
        }

        /// <summary>
        /// When hasScenario is true, shows the config entry that will be replaced, the one whose Id
        /// equals the editor scenario's Id, with its Id and name; otherwise it only asks to confirm
        /// saving, with an empty body.
        /// </summary>
        public void SetupTextSaveOverwriteText(bool hasScenario)
        {
            uploadingConfig = true;
            if (hasScenario) {
                ScenarioHeader.gameObject.SetActive(true);
                ScenarioIdText.gameObject.SetActive(true);
                ScenarioIdHeaderText.gameObject.SetActive(true);
                ScenarioNameText.gameObject.SetActive(true);
                ScenarioNameHeaderText.gameObject.SetActive(true);
                
                var test = ScenariosJsonTemplate.GetConfigs().Where(x => x.Id == IngameLevelEditorManager.Instance.ScenarioData.Id).FirstOrDefault();
                
                headerText.text = "Szenario wirklich überschreiben?";
                bodyText.text = "Durch das Speichern wird das Szenario in der Config mit der selben ID unwiderruflich überschrieben!";
                acceptText.text = "Überschreiben";
                ScenarioIdText.text = test.Id.ToString();
                ScenarioNameText.text = test.Name;
            } else {
                headerText.text = "Szenario wirklich speichern?";
                bodyText.text = "";
                acceptText.text = "Speichern";
            }
        }
        
        /// <summary>
        /// Same layout as the save text, but the body notes that publishing also lists the scenario
        /// in the scenario menu, with or without an existing entry.
        /// </summary>
        public void SetupTextPublishOverwriteText(bool hasScenario)
        {
            uploadingConfig = true;
            if (hasScenario) {
                ScenarioHeader.gameObject.SetActive(true);
                ScenarioIdText.gameObject.SetActive(true);
                ScenarioIdHeaderText.gameObject.SetActive(true);
                ScenarioNameText.gameObject.SetActive(true);
                ScenarioNameHeaderText.gameObject.SetActive(true);
                
                var test = ScenariosJsonTemplate.GetConfigs().Where(x => x.Id == IngameLevelEditorManager.Instance.ScenarioData.Id).FirstOrDefault();

                headerText.text = "Szenario wirklich veröffentlichen?";
                bodyText.text = "Durch das Veröffentlichen wird das Szenario in der Config mit der selben ID überschrieben und im Szenariomenü angezeigt!";
                acceptText.text = "Veröffentlichen";
                ScenarioIdText.text = test.Id.ToString();
                ScenarioNameText.text = test.Name;
            } else {
                headerText.text = "Szenario wirklich veröffentlichen?";
                bodyText.text = "Durch das Veröffentlichen wird das Szenario im Szenariomenü angezeigt!";
                acceptText.text = "Veröffentlichen";
            }
        }

        private void CheckAccept()
        {
            if (uploadingConfig) {
                ScenarioIdText.gameObject.SetActive(false);
                ScenarioIdHeaderText.gameObject.SetActive(false);
                ScenarioNameText.gameObject.SetActive(false);
                ScenarioNameHeaderText.gameObject.SetActive(false);
                // Only the header stays visible during the upload, reused as the wait message.
                ScenarioHeader.gameObject.SetActive(true);
                
                ScenarioHeader.text = "Szenario wird hochgeladen. Bitte kurz warten ...";

                // Removing before adding keeps a single FinishedUpload subscription across
                // repeated accepts.
                IngameLevelEditorManager.Instance.OnFinishedUploadingScenario -= FinishedUpload;
                IngameLevelEditorManager.Instance.OnFinishedUploadingScenario += FinishedUpload;
                
                // Subscribing before invoking OnAccept means the finish event is caught even if
                // the handler completes the upload before returning.
                OnAccept?.Invoke();
                // Locking every button, the close button included, keeps the popup open and stops
                // the action from being sent again until the upload ends.
                acceptButton.interactable = false;
                cancelButton.interactable = false;
                CloseButton.interactable = false;
            } else {
                OnAccept?.Invoke();
                Hide();
            }
        }
        
        private void FinishedUpload()
        {
            // Unsubscribes first so later uploads raised by the manager no longer call this popup,
            // then reloads Config before hiding.
            IngameLevelEditorManager.Instance.OnFinishedUploadingScenario -= FinishedUpload;
            Config.Instance.Reload();
            Hide();
        }
    }
}
