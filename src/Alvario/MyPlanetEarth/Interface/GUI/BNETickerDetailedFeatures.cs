/*
 * Drives the detailed view of the BNE ticker. It selects one sample, shows it in the details and
 * difference views, labels its minute, and moves a selection frame and background over its column.
 * Setup must run first: it prepares the unit labels, selects a starting sample and wires both
 * arrow buttons to Scroll. Scroll allows only one scroll coroutine to run at a time. While the
 * ticker is detailed, the arrows are shown or hidden each frame according to the scroll position.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interface.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class BNETickerDetailedFeatures : MonoBehaviour
    {
        /// <summary>
        /// Divided by the sample count in Scroll to get the size of one arrow press in normalised
        /// scroll units.
        /// </summary>
        private const float SCROLL_STEP_DURATION = 10f;

        [SerializeField] private BNETicker _bneTicker;
        [SerializeField] private TownhallGraphDetailsView _detailsView;
        [SerializeField] private TownhallGraphDifference _bneDifference;
        [SerializeField] private TMP_Text _currentSampleText;
        [SerializeField] private Image _selectionFrame;
        [SerializeField] private Image _selectionBackground;
        [SerializeField] private BNETickerUnits _units;
        [SerializeField] private Button _leftScrollButton;
        [SerializeField] private Button _rightScrollButton;

        /// <summary>
        /// -1 means nothing is selected, and UpdateSelectionFrame does nothing until a sample is
        /// chosen.
        /// </summary>
        private int _currentSample = -1;
        /// <summary>
        /// Kept so that a new scroll or CancelScroll can stop a step that is still running.
        /// </summary>
        private Coroutine _scrollCoroutine;

        public void Setup()
        {
            _units.Setup();
            
            SelectInitialSample();
            UpdateCurrentMinuteText();
            _leftScrollButton.onClick.AddListener((() => Scroll(false)));
            _rightScrollButton.onClick.AddListener((() => Scroll(true)));
        }

        public void UpdateUI()
        {
            UpdateSelectionFrame();
            _units.UpdateUI();
        }

        public void Update()
        {
            if (!_bneTicker.Detailed) return;
            CheckScrollArrows();
        }

        public void SelectInitialSample()
        {
            // Starts five samples from the end, clamped to 0: with 12 samples index 7 is selected,
            // and with 3 samples index 0.
            int initialSample = Mathf.Max(_bneTicker.Sampler.SampledData.Count - 5, 0);
            SelectSample(initialSample);
        }

        public void SelectSample(int sampleIndex)
        {
            var sample = _bneTicker.Sampler.GetSample(sampleIndex);
            // An index the sampler can't resolve leaves the previous selection and all views
            // unchanged.
            if (sample == null) return;
            _currentSample = sampleIndex;
            _detailsView.DisplaySample(sample);
            _bneDifference.Display(sample);
            UpdateCurrentMinuteText();
            UpdateSelectionFrame();
            _units.HandleSelection(_currentSample);
        }

        private void UpdateCurrentMinuteText()
        {
            // The index is zero-based and is shown as a one-based minute, so sample 7 reads as
            // minute 8.
            _currentSampleText.text = TranslationManager.Instance.GetTranslation("GraphDetailsMinute", (_currentSample + 1).ToString());
        }

        private void UpdateSelectionFrame()
        {
            if (_currentSample < 0) return;
            var rectPos = SnapToSample(_selectionFrame.rectTransform, _currentSample, _bneTicker);
            _selectionFrame.rectTransform.localPosition = rectPos;
            _selectionFrame.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _bneTicker.UnitSize.x);

            _selectionBackground.rectTransform.localPosition = rectPos;
            _selectionBackground.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _bneTicker.UnitSize.x);
        }

        /// <summary>
        /// Also used by BNETickerUnits so labels and the frame line up. x is (index +
        /// InitialUnitOffset) * unit width plus half the vertical margin, and y and z are kept. For
        /// example, index 4, offset 1, width 20 and margin 10 give 5 * 20 + 5 = 105.
        /// </summary>
        public static Vector3 SnapToSample(RectTransform rectTransform, int sampleIndex, BNETicker bneTicker)
        {
            return new Vector3((sampleIndex + bneTicker.InitialUnitOffset) * bneTicker.UnitSize.x + BNETicker.VERTICAL_MARGIN / 2f,
                               rectTransform.localPosition.y, rectTransform.localPosition.z);
        }

        private void Scroll(bool right = true)
        {
            // Also keeps the division below from running with zero samples.
            if (_bneTicker.Sampler.SampleCount <= 0) return;
            
            // Stops any unfinished step so two coroutines never move the ticker at once.
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
            }

            // For example, 50 samples give 1/50 * 10 = 0.2 to the right or -0.2 to the left.
            float step = 1f / _bneTicker.Sampler.SampleCount * SCROLL_STEP_DURATION * (right ? 1f : -1f);
            
            _scrollCoroutine = StartCoroutine(_bneTicker.ApplyHorizontalScrollStep(step));
        }

        private void CheckScrollArrows()
        {
            // The margin is one sample's share of the range. With 20 samples it is 0.05, so the
            // left arrow shows above 0.05 and the right arrow below 0.95. Under five samples both
            // arrows are hidden.
            float smallOffsetScrollPosition = 1f / _bneTicker.Sampler.SampleCount * 1f;
            _leftScrollButton.gameObject.SetActive(_bneTicker.Sampler.SampleCount >= 5 &&
                                                   _bneTicker.ScrollPosition > smallOffsetScrollPosition);
            _rightScrollButton.gameObject.SetActive(_bneTicker.Sampler.SampleCount >= 5 &&
                                                    _bneTicker.ScrollPosition < 1f - smallOffsetScrollPosition);
        }

        public void CancelScroll()
        {
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
            }
        }
    }
}
