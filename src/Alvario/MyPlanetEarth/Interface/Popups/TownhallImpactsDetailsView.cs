/*
 * Scrollable container holding one TownhallImpactsDetailsLayout per category, keyed by each
 * layout's CategoryType. AddCategory and RemoveCategory show or hide a section and refresh the
 * summary totals, and ScrollTo animates the content to a section. GetTotalBNEValue adds up the
 * per-layout totals, which are already 0 for inactive categories.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsDetailsView : TownhallBNEView
    {
        [SerializeField] Transform _content;
        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] List<TownhallImpactsDetailsLayout> _layoutRefs;
        [SerializeField] TownhallImpactsSummaryDisplay _summaryDisplay;

        readonly Dictionary<TownhallImpactsCategoryType, TownhallImpactsDetailsLayout> _layouts = new Dictionary<TownhallImpactsCategoryType, TownhallImpactsDetailsLayout>();

        public void Setup()
        {
            foreach (var layout in _layoutRefs)
            {
                // Dictionary.Add throws on a repeated key, so each category may appear only once
                // in _layoutRefs and Setup can run only once.
                _layouts.Add(layout.CategoryType, layout);
                layout.Setup();
            }
        }

        public void AddCategory(TownhallImpactsCategoryType type)
        {
            // Unknown categories are ignored here, as in RemoveCategory and ScrollTo.
            if (!_layouts.ContainsKey(type))
            {
                return;
            }

            _layouts[type].Show();
            // The refresh runs at once, while the show tween is only starting; the totals follow
            // each layout's active check, not its animation.
            _summaryDisplay.Refresh();
        }

        public void RemoveCategory(TownhallImpactsCategoryType type)
        {
            if (!_layouts.ContainsKey(type))
            {
                return;
            }

            _layouts[type].Hide();
            _summaryDisplay.Refresh();
        }

        public void Update()
        {
            // Rebuilds the layout every frame so animated section heights push the sections below
            // them, then clamps both scroll positions to 0..1 so shrinking content cannot leave
            // the view overscrolled.
            _content.gameObject.RebuildLayout();
            _scrollRect.horizontalNormalizedPosition = Mathf.Clamp(_scrollRect.horizontalNormalizedPosition, 0, 1);
            _scrollRect.verticalNormalizedPosition = Mathf.Clamp(_scrollRect.verticalNormalizedPosition, 0, 1);
        }

        public void ScrollTo(TownhallImpactsCategoryType type)
        {
            if (!_layouts.ContainsKey(type))
            {
                return;
            }

            var itemRect = _layouts[type].GetComponent<RectTransform>();
            RectTransform containerRectTransform = _content.GetComponent<RectTransform>();
            var containerPosition = _scrollRect.GetScrollItemPosition(containerRectTransform, itemRect);
            containerRectTransform.DOAnchorPosY(containerPosition.y, 0.5f).SetEase(Ease.OutQuart);
        }

        public override float GetTotalBNEValue(BNEType type)
        {
            var result = 0f;
            foreach (var layout in _layouts.Values)
            {
                result += layout.GetTotalBNEValue(type);
            }
            return result;
        }
    }
}
