/*
 * Draws a scrolling line chart of three sampled values (ecology, economy, social) over game time
 * on a UI grid. Setup sizes the grid from the rect dimensions. Initialize then starts the sampler,
 * builds one BNETickerCache per value type and subscribes to game and toggle events. Each record
 * the sampler adds triggers UpdateUI, which widens the grid and redraws the lines and dot markers
 * from the caches. The caches read start time, unit size and height back from the ticker, so Setup
 * must finish sizing before any cache is queried. BNETickerPointerEvents turns a click's x
 * position into a sample index for detailed mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class BNETicker : MonoBehaviour
    {
        /// <summary>
        /// Public because BNETickerCache adds it to every point's y, matching the margin given to
        /// the grid.
        /// </summary>
        public const float VERTICAL_MARGIN = 10f;
        private const int VERTICAL_CELLS = 6;
        /// <summary>
        /// Used both as the marker size and as the amount taken off the grid height, so plotted
        /// values span the grid height minus one marker.
        /// </summary>
        private const float DOT_SCALE = 20f;

        /// <summary>
        /// Columns visible in the viewport at once; the grid is never drawn narrower than this.
        /// </summary>
        [SerializeField] private int _horizontalCells = 20;
        /// <summary>
        /// Empty columns placed before the first sample; cached x values and click-to-sample
        /// mapping both shift by this many unit widths.
        /// </summary>
        [SerializeField] private int _initialUnitOffset = 2;
        [SerializeField] private int _sampleInterval = 15;
        
        [Header("Customizable Properties")]
        [SerializeField] private bool _detailed;

        [Header("References")]
        [SerializeField] private UIGridRenderer _gridRenderer;
        [SerializeField] private UIGraphRenderer _ecologyLineRenderer;
        [SerializeField] private UIGraphRenderer _economyLineRenderer;
        [SerializeField] private UIGraphRenderer _socialLineRenderer;
        [SerializeField] private UIQuadRenderer _ecologyQuadRenderer;
        [SerializeField] private UIQuadRenderer _economyQuadRenderer;
        [SerializeField] private UIQuadRenderer _socialQuadRenderer;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private BNETrendDisplay _ecologyTrendDisplay;
        [SerializeField] private BNETrendDisplay _economyTrendDisplay;
        [SerializeField] private BNETrendDisplay _socialTrendDisplay;
        [SerializeField] private Toggle _ecologyIconToggle;
        [SerializeField] private Toggle _economyIconToggle;
        [SerializeField] private Toggle _socialIconToggle;
        [SerializeField] private BNETickerDetailedFeatures _detailedTicker;

        private BNETickerCache _ecologyDataCache;
        private BNETickerCache _economyDataCache;
        private BNETickerCache _socialDataCache;

        /// <summary>
        /// Stays -1 until Initialize runs, and stays -1 when Initialize returns early in the
        /// editor.
        /// </summary>
        public int StartTime { get; private set; } = -1;
        public float Height { get; private set; }
        public Vector2 UnitSize { get; private set; }
        public int Columns { get; private set; } = 0;
        public int InitialUnitOffset
        {
            get => _initialUnitOffset;
        }
        public bool Detailed
        {
            get => _detailed;
        }
        public float ScrollPosition
        {
            get => _scrollRect.horizontalNormalizedPosition;
        }
        public BNEDataSampler Sampler { get; private set; } = new();

        public void Setup()
        {
            _ecologyIconToggle.GetComponent<Image>().color = Colors.GetEcologyColor();
            _economyIconToggle.GetComponent<Image>().color = Colors.GetEconomyColor();
            _socialIconToggle.GetComponent<Image>().color = Colors.GetSocialColor();
            
            // Example: a 140 high grid rect gives Height 120; an 800 wide viewport with 20 cells
            // gives UnitSize (40, 20).
            Height = _gridRenderer.rectTransform.rect.height - DOT_SCALE;
            UnitSize = new Vector2(_scrollRect.viewport.rect.width / _horizontalCells, Height / VERTICAL_CELLS);
            _gridRenderer.CellSize = UnitSize;
            _gridRenderer.Margin = VERTICAL_MARGIN;
            // The grid only receives raycasts in detailed mode.
            _gridRenderer.raycastTarget = _detailed;
            
            Sampler.SampleInterval = _sampleInterval;
            
            // Must run after UnitSize and Height are set, because the caches created inside
            // convert records using them.
            Initialize();
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added leaves a C# event unchanged, so this is
            // harmless when Initialize returned early.
            GameManager.Instance.DataRecorder.OnRecordAdded -= Sampler.ProcessDataRecords;
            Sampler.OnRecordAdded -= UpdateUI;
            
            if (GameManager.Instance.ImpactLoopProcess != null)
            {
                GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange -= _ecologyTrendDisplay.UpdateUI;
                GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange -= _economyTrendDisplay.UpdateUI;
                GameManager.Instance.ImpactLoopProcess.OnSocialTickChange -= _socialTrendDisplay.UpdateUI;
			}
        }

        private void Initialize()
        {
            // Returns before creating caches or subscribing to anything.
            if (IngameLevelEditorManager.Instance.InEditor) return;
            
            StartTime = Sampler.Initialize();
            _ecologyDataCache = new BNETickerCache(BNEType.ECOLOGY, this);
            _economyDataCache = new BNETickerCache(BNEType.ECONOMY, this);
            _socialDataCache = new BNETickerCache(BNEType.SOCIAL, this);

            GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange += _ecologyTrendDisplay.UpdateUI;
            GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange += _economyTrendDisplay.UpdateUI;
            GameManager.Instance.ImpactLoopProcess.OnSocialTickChange += _socialTrendDisplay.UpdateUI;

            _ecologyIconToggle.onValueChanged.AddListener(x => ToggleGraph(_ecologyLineRenderer, _ecologyIconToggle, x));
            _economyIconToggle.onValueChanged.AddListener(x => ToggleGraph(_economyLineRenderer, _economyIconToggle, x));
            _socialIconToggle.onValueChanged.AddListener(x => ToggleGraph(_socialLineRenderer, _socialIconToggle, x));

            _ecologyQuadRenderer.Size = Vector2.one * DOT_SCALE;
            _economyQuadRenderer.Size = Vector2.one * DOT_SCALE;
            _socialQuadRenderer.Size = Vector2.one * DOT_SCALE;

            if (_detailed)
            {
                _detailedTicker.Setup();
            }

            // Subscribes first and then draws once, so records already sampled appear without
            // waiting for the next one.
            Sampler.OnRecordAdded += UpdateUI;
            UpdateUI();

            // Detailed mode jumps straight to the right end; otherwise a coroutine eases toward
            // it.
            if (_detailed)
            {
                _scrollRect.horizontalNormalizedPosition = 1f;
                return;
            }
            
            StartCoroutine(ApplyHorizontalScrollPosition(1f));
        }

        public void UpdateUI(DataRecord dataRecord = null)
        {
            // Example: 10 samples with offset 2 give 12 columns, but the grid still draws at least
            // _horizontalCells columns so the viewport is filled.
            Columns = Sampler.SampledData.Count + Mathf.Max(_initialUnitOffset, 0);
            _gridRenderer.GridSize = new Vector2Int(Mathf.Max(Columns, _horizontalCells), VERTICAL_CELLS);
            _gridRenderer.Draw();
            
            _ecologyLineRenderer.Data = _ecologyDataCache.GetData();
            _economyLineRenderer.Data = _economyDataCache.GetData();
            _socialLineRenderer.Data = _socialDataCache.GetData();
            
            _ecologyLineRenderer.Draw();
            _economyLineRenderer.Draw();
            _socialLineRenderer.Draw();
            
            // Each marker sits on its series' first point, or at the origin while the series is
            // empty.
            _ecologyQuadRenderer.Position = _ecologyDataCache.GetFirst();
            _economyQuadRenderer.Position = _economyDataCache.GetFirst();
            _socialQuadRenderer.Position = _socialDataCache.GetFirst();
            
            _ecologyQuadRenderer.Draw();
            _economyQuadRenderer.Draw();
            _socialQuadRenderer.Draw();
            
            // Forces layout to reflect the redrawn grid before the detailed ticker updates.
            Canvas.ForceUpdateCanvases();
            
            if (_detailed)
            {
                _detailedTicker.UpdateUI();
            }
        }

        /// <summary>
        /// Switched off, a series is dimmed to half alpha and a 2 wide line rather than hidden;
        /// switched on, it returns to full alpha and width 5.
        /// </summary>
        private void ToggleGraph(UIGraphRenderer lineRenderer, Toggle toggle, bool value)
        {
            var color = toggle.image.color;
            toggle.image.color = new Color(color.r, color.g, color.b, value ? 1f : 0.5f);

            lineRenderer.Opacity = value ? 1f : 0.5f;
            lineRenderer.Thickness = value ? 5f : 2f;
            lineRenderer.Draw();
        }

        /// <summary>
        /// Never ends on its own: each end of frame it eases the scroll toward the target, so the
        /// view keeps drifting right as the content grows.
        /// </summary>
        private IEnumerator ApplyHorizontalScrollPosition(float horizontalPosition)
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();

            while (true)
            {
                yield return wait;
                if (Mathf.Abs(horizontalPosition - _scrollRect.horizontalNormalizedPosition) > 0.0001f)
                {
                    // Lerp factor is deltaTime times (3 plus the gap, at least 0.3). Example: gap
                    // 0.5 at deltaTime 0.016 gives about 0.056, so about 5.6% of the gap closes
                    // that frame.
                    float duration = 3f + Mathf.Max(Mathf.Abs(horizontalPosition - _scrollRect.horizontalNormalizedPosition), 0.3f);
                    _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition, horizontalPosition, Time.deltaTime * duration);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.transform as RectTransform);
                }
            }
        }

        /// <summary>
        /// Scrolls by step once and ends; the target is clamped, so from 0.8 a step of 0.5 aims at
        /// 1.
        /// </summary>
        public IEnumerator ApplyHorizontalScrollStep(float step)
        {
            WaitForEndOfFrame         wait               = new WaitForEndOfFrame();
            float                     horizontalPosition = Mathf.Clamp(_scrollRect.horizontalNormalizedPosition + step, 0f, 1f);
            while (true)
            {
                // Checked before yielding, so a step that changes nothing finishes without waiting
                // a frame.
                if (Mathf.Abs(horizontalPosition - _scrollRect.horizontalNormalizedPosition) < 0.0001f) break;
                yield return wait;
                // The minimum of 2.3 gives a rate factor of at least 5.3, faster than the follow
                // coroutine.
                float duration = 3f + Mathf.Max(Mathf.Abs(horizontalPosition - _scrollRect.horizontalNormalizedPosition), 2.3f);
                _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition,
                                                                      horizontalPosition, Time.deltaTime * duration);
                LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.transform as RectTransform);
            }
        }
    }

    public class BNETickerPointerEvents : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        [SerializeField] private BNETicker _bneTicker;
        [SerializeField] private BNETickerDetailedFeatures _bneTickerDetailedFeatures;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_bneTicker.Detailed) return;
            // Example: a click at local x 130 with unit width 40 lands in column 3; offset 2 gives
            // sample 1. Clicks inside the offset columns give negative indices, which are passed
            // on unchanged.
            int sampleIndex = (int) (UIUtility.GetLocalClickPosition(this, eventData).x / _bneTicker.UnitSize.x) - _bneTicker.InitialUnitOffset;
            _bneTickerDetailedFeatures.SelectSample(sampleIndex);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Any press stops a scroll started by the detailed features before the click is
            // handled.
            _bneTickerDetailedFeatures.CancelScroll();
        }
    }

    /// <summary>
    /// Turns one value type of the sampler's records into chart points, reading its scale from the
    /// owning ticker each time.
    /// </summary>
    public class BNETickerCache
    {
        private readonly BNEType _type;
        private readonly float _maxValue;
        private readonly BNETicker _bneTicker;
        
        private Dictionary<int, DataRecord> SampledData => _bneTicker.Sampler.SampledData;
        private int SampleInterval => _bneTicker.Sampler.SampleInterval;
        private int StartTime => _bneTicker.StartTime;
        private Vector2 UnitSize => _bneTicker.UnitSize;
        private float Height => _bneTicker.Height;

        /// <summary>
        /// Only grows; each point is computed once and reused, so a later change to UnitSize or
        /// Height leaves existing points as they are.
        /// </summary>
        private readonly List<Vector2> _data = new();

        public BNETickerCache(BNEType type, BNETicker bneTicker)
        {
            _type = type;
            _maxValue = type.GetMaxValue();
            _bneTicker = bneTicker;
        }

        public List<Vector2> GetData()
        {
            // Starts at the count already converted, so each call appends only records sampled
            // since the previous call.
            for (int i = _data.Count; i < SampledData.Count; i++)
            {
                var dataRecord = SampledData.Values.ToList()[i];
                // Example: timestamp 75, start 0, interval 15, unit width 40 gives x 200, then
                // offset 2 adds 80 for 280; a value of 50 out of max 100 with Height 120 gives y
                // 10 + 60 = 70.
                float x = (dataRecord.TimeStamp - StartTime) / (float) SampleInterval * UnitSize.x;
                float y = BNETicker.VERTICAL_MARGIN + dataRecord.GetValue(_type) / _maxValue * Height;
                ApplyOffset(ref x);
                _data.Add(new Vector2(x, y));
            }

            return _data;
        }

        public Vector2 GetFirst()
        {
            var data = GetData();
            // An empty series yields Vector2.zero.
            return data.Any() ? data[0] : Vector2.zero;
        }

        private void ApplyOffset(ref float x)
        {
            x += UnitSize.x * _bneTicker.InitialUnitOffset;
        }
    }
}
