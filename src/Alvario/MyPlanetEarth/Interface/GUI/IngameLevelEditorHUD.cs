/*
 * Drives the in-game level editor's on-screen controls. When Start runs, the HUD registers itself
 * as the single instance and wires each editor button, either straight to IngameLevelEditorManager
 * actions or to local handlers that open popups through PopupManager. The Accept methods are
 * public entry points that pass the matching request on to the manager. OnCellsChanged refreshes
 * two counters from a GridEditContext.
 */
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class IngameLevelEditorHUD : MonoBehaviour
    {
        /// <summary>
        /// Set once in Start; read through Instance.
        /// </summary>
        private static IngameLevelEditorHUD instance;
        [Header("References")]
        [SerializeField] private Button spawnRandomForestsButton;
        [SerializeField] private Button spawnForestButton;
        [SerializeField] private Button spawnRandomStonesButton;
        [SerializeField] private Button spawnStonesButton;
        [SerializeField] private Button openScenarioSettingsPopupButton;
        [SerializeField] private Button startTestButton;
        [SerializeField] private Button stopTestButton;
        [SerializeField] private Button exportScenarioButton;
        [SerializeField] private Button publishScenarioButton;
        [SerializeField] private Button importScenarioButton;
        [SerializeField] private Button localImportScenarioButton;
        [SerializeField] private Button localExportScenarioButton;
        [SerializeField] private Button deleteScenarioButton;
        [SerializeField] private Button brushButton;
        [SerializeField] private Button saveDefaultGridButton;

        [SerializeField] private GameObject brushInfo;
        [SerializeField] private TMP_Text deepseaCellCountText;
        [SerializeField] private TMP_Text barrenCellCountText;
        public static IngameLevelEditorHUD Instance => instance;


        #region Setup
        /// <summary>
        /// A second HUD reaching Start while one is registered throws DuplicateSingletonException,
        /// so only the first one wires its buttons.
        /// </summary>
        private void Start()
        {
            if (instance != null)
            {
                throw new DuplicateSingletonException();
            }
            instance = this;
            Setup();
        }
        /// <summary>
        /// Listeners bound to IngameLevelEditorManager.Instance members capture that manager object
        /// here, so the manager must already exist when this HUD's Start runs. brushInfo starts
        /// hidden until ShowBrushInfo is called.
        /// </summary>
        private void Setup()
        {
            spawnRandomForestsButton.onClick.AddListener(IngameLevelEditorManager.Instance.SpawnRandomTrees);
            spawnForestButton.onClick.AddListener(IngameLevelEditorManager.Instance.SpawnNewForestResource);
            spawnRandomStonesButton.onClick.AddListener(IngameLevelEditorManager.Instance.SpawnRandomStones);
            spawnStonesButton.onClick.AddListener(IngameLevelEditorManager.Instance.SpawnNewStoneResource);
            openScenarioSettingsPopupButton.onClick.AddListener(OpenScenarioSettingsPopup);
            exportScenarioButton.onClick.AddListener(ExportScenario);
            publishScenarioButton.onClick.AddListener(PublishScenario);
            importScenarioButton.onClick.AddListener(ImportScenario);
            // The local import button opens the overwrite popup in IMPORT mode rather than calling
            // ImportScenario, which lists configs instead.
            localImportScenarioButton.onClick.AddListener(ShowImportPopup);
            localExportScenarioButton.onClick.AddListener(IngameLevelEditorManager.Instance.ExportLocalScenario);
            deleteScenarioButton.onClick.AddListener(DeleteScenario);
            brushButton.onClick.AddListener(IngameLevelEditorManager.Instance.ToggleBrush);
            saveDefaultGridButton.onClick.AddListener(IngameLevelEditorManager.Instance.SaveDefaultGrid);
            brushInfo.SetActive(false);
        }

        /// <summary>
        /// Passing false hides the brush hint again.
        /// </summary>
        public void ShowBrushInfo(bool value = true)
        {
            brushInfo.SetActive(value);
        }
        #endregion

        #region ScenarioButtons
        private void OpenScenarioSettingsPopup()
        {
            PopupManager.Instance.ShowPopup<IngameLevelEditorPopup>();
        }

        public void DeleteScenario()
        {

        }

        /// <summary>
        /// Export, publish and local import share one popup type and differ only in the
        /// ImportPopupType passed to it.
        /// </summary>
        public void ExportScenario()
        {
            PopupManager.Instance.ShowPopup<ImportSaveOverwritePopup>(ImportPopupType.EXPORT);
        }

        public void PublishScenario()
        {
            PopupManager.Instance.ShowPopup<ImportSaveOverwritePopup>(ImportPopupType.PUBLISH);
        }

        private void ShowImportPopup()
        {
            PopupManager.Instance.ShowPopup<ImportSaveOverwritePopup>(ImportPopupType.IMPORT);
        }

        /// <summary>
        /// Hands every config returned by ScenariosJsonTemplate.GetConfigs to the import popup.
        /// </summary>
        public void ImportScenario()
        {
            PopupManager.Instance.ShowPopup<ImportGamePopup>(ScenariosJsonTemplate.GetConfigs());
        }

        /// <summary>
        /// AcceptExport and AcceptPublish call the same manager method and differ only in its flag:
        /// false for export, true for publish.
        /// </summary>
        public void AcceptExport()
        {
            IngameLevelEditorManager.Instance.ExportScenario(false);
        }

        public void AcceptPublish()
        {
            IngameLevelEditorManager.Instance.ExportScenario(true);
        }

        public void AcceptImport()
        {
            IngameLevelEditorManager.Instance.LocalImportScenario();
        }
        #endregion

        /// <summary>
        /// Both labels are rebuilt from scratch on every call, showing the context's current counts
        /// of DEEPWATER and BARREN cells.
        /// </summary>
        public void OnCellsChanged(GridEditContext context)
        {
            deepseaCellCountText.text = $"Tiefwasser-Zellen: {context.GetPropertyCount(Grids.Cells.CellPropertyType.DEEPWATER)}";
            barrenCellCountText.text = $"Salzstollen-Zellen: {context.GetPropertyCount(Grids.Cells.CellPropertyType.BARREN)}";
        }
    }
}
