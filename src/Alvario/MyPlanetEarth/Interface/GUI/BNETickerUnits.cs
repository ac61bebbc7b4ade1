/*
 * Adds a minute label under every fifth sample of the ticker and colours the label of the selected
 * sample. Labels are stored by sample index and placed with
 * BNETickerDetailedFeatures.SnapToSample.
 */
using System.Collections.Generic;
using TMPro;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class BNETickerUnits : MonoBehaviour
    {
        [SerializeField] private BNETicker _bneTicker;
        [SerializeField] private Transform _content;
        [SerializeField] private TMP_Text _unitPrefab;
        [SerializeField] private Color _defaultColor;
        [SerializeField] private Color _highlightColor;
        
        /// <summary>
        /// Keys are sample indices 4, 9, 14 and so on, the last sample of each group of five.
        /// </summary>
        private readonly Dictionary<int, TMP_Text> _units = new();
        private int _highlightedSample = -1;
        
        public void Setup()
        {
            _content.ClearContent();
            // Cleared along with the content so that UpdateUI recreates every label instead of
            // skipping keys left from before.
            _units.Clear();
            UpdateUI();
        }

        public void UpdateUI()
        {
            // Only labels missing from the dictionary are created, so repeated calls add new ones
            // and keep the old. For example, 23 samples give 4 labels at indices 4, 9, 14 and 19,
            // reading 5', 10', 15' and 20'.
            int neededUnits = _bneTicker.Sampler.SampleCount / 5;
            for (int unitsAdded = 1; unitsAdded <= neededUnits; unitsAdded++)
            {
                int sampleIndex = unitsAdded * 5 - 1;
                if (_units.ContainsKey(sampleIndex)) continue;
                TMP_Text unit = Instantiate(_unitPrefab, _content);
                unit.text = (sampleIndex + 1) + "'";
                var unitPosition = BNETickerDetailedFeatures.SnapToSample(unit.rectTransform, sampleIndex, _bneTicker);
                unit.rectTransform.localPosition = unitPosition;
                unit.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _bneTicker.UnitSize.x);
                _units.Add(sampleIndex, unit);
            }
        }

        public void HandleSelection(int sampleIndex)
        {
            if (_highlightedSample > 0 && _units.ContainsKey(_highlightedSample))
            {
                _units[_highlightedSample].color = _defaultColor;
            }

            if (sampleIndex > 0 && _units.ContainsKey(sampleIndex))
            {
                _units[sampleIndex].color = _highlightColor;
            }

            // Stored even when the sample has no label, so the next call still knows which label
            // to reset.
            _highlightedSample = sampleIndex;
        }
    }
}
