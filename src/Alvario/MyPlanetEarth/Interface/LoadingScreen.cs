/*
 * Drives a loading overlay that persists across scene loads: a progress bar, a percentage label
 * and a category label, fed by progress events from LevelManager and the current savegame.
 * LoadResource fetches the prefab. After it is instantiated, Setup keeps its parent alive across
 * scene loads and subscribes to those events. FinishedLoading hides the bar and category label and
 * unsubscribes, and Hide destroys the whole parent object.
 */
using JaldaVex;
using DG.Tweening;

namespace Alvario.MyPlanetEarth.Interface
{
    using Manager;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Serialization;
    using UnityEngine.UI;
    
    public class LoadingScreen : MonoBehaviour
    {
        #region Attributes 

        [Header( "References" )]
        [SerializeField] private TextMeshProUGUI loadingCategoryText = null;
        [SerializeField] private TextMeshProUGUI loadingPercentageText = null;
        [SerializeField] private Slider loadingBar = null;
        [SerializeField] private Camera screenCamera = null;

        #endregion

        #region Operations

        public static AssetLoadOperation<GameObject> LoadResource () {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/LoadingScreen.prefab");
        }

        public void Setup() {
            // The parent, not this object, is kept alive here and later destroyed in Hide, so this
            // component must sit under a root that owns the whole overlay.
            DontDestroyOnLoad( transform.parent.gameObject );
            // The bar starts on a 0–100 scale for LevelManager progress until a savegame category
            // replaces maxValue.
            loadingBar.maxValue = 100;
            loadingBar.value = 0;
            loadingCategoryText.text = TranslationManager.Instance.GetTranslation("Map_loadingscreen");
            LevelManager.Instance.OnLoadingProgressChanged += UpdateSlider;
            
            // Without a current savegame, only LevelManager progress reaches the bar and nothing
            // subscribes FinishedLoading.
            if ( SavegameManager.Instance.CurrentSavegame != null ){
                SavegameManager.Instance.CurrentSavegame.OnLoadingProgress += UpdateSlider;
                SavegameManager.Instance.CurrentSavegame.OnNewLoadingCategory += NewLoadingCategory;
                SavegameManager.Instance.CurrentSavegame.OnLoadingFinished += FinishedLoading;               
            }
        }

        #endregion

        #region Methods

        private void NewLoadingCategory(string name, int maxValue)
        {
            // Each category has its own translation key, so name "Buildings" reads
            // "Buildings_loadingscreen", and the bar is reset to that category's maxValue.
            loadingCategoryText.text = TranslationManager.Instance.GetTranslation(name + "_loadingscreen");
            loadingBar.maxValue = maxValue;
            loadingBar.value = 0;
            loadingPercentageText.text = MakeLoadingPercentageText();
        }

        /// <summary>
        /// The float and int overloads let one handler name subscribe to events of either type. The
        /// value is in units of the bar's current maxValue.
        /// </summary>
        public void UpdateSlider( float value ) {
            loadingBar.value = value;
            loadingPercentageText.text = MakeLoadingPercentageText();
        }

        public void UpdateSlider( int value ) {
            loadingBar.value = value;
            loadingPercentageText.text = MakeLoadingPercentageText();
        }

        public void ZoomIn() {
            // Tweens the overlay camera's orthographic size to 30 over 2 seconds with cubic in-out
            // easing.
            screenCamera.DOOrthoSize(30, 2).SetEase(Ease.InOutCubic);
        }

        public void Hide() {
            Destroy( transform.parent.gameObject );
        }

        private string MakeLoadingPercentageText() {
            // Gives the bar's position as a share of its current range, rounded and clamped to
            // 0–100: value 37 of maxValue 50 gives 74%.
            return Mathf.Clamp(Mathf.RoundToInt(loadingBar.value/loadingBar.maxValue * 100),0,100).ToString()  + "%";
        }

        private void FinishedLoading()
        {
            // Only the bar and category label are hidden; the percentage text stays visible and
            // the overlay remains until Hide.
            loadingBar.gameObject.SetActive( false );
            loadingCategoryText.gameObject.SetActive( false );
            // Removes the same handlers Setup added so the hidden widgets stop receiving updates.
            LevelManager.Instance.OnLoadingProgressChanged -= UpdateSlider;
            
            if ( SavegameManager.Instance.CurrentSavegame != null ){
                SavegameManager.Instance.CurrentSavegame.OnLoadingProgress -= UpdateSlider;
                SavegameManager.Instance.CurrentSavegame.OnNewLoadingCategory -= NewLoadingCategory;
                SavegameManager.Instance.CurrentSavegame.OnLoadingFinished -= FinishedLoading;               
            }
        }

        #endregion
    }
}
