/*
 * One collapsible section of the townhall impacts list for a single category. Setup creates the
 * rows once, either one per environment impact type or one per distinct building of the category
 * sorted by template name, then records the laid-out height. Show and Hide animate the height and
 * alpha between that recorded height and zero, killing any running tween first. GetTotalBNEValue
 * sums the rows' stored impacts, but only while the category is active in
 * TownhallImpactsCategories.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsDetailsLayout : MonoBehaviour
    {
        [SerializeField] TownhallImpactsCategoryType _type;

        [SerializeField]
        TownhallImpactsDetailsEntry _entryPrefab;

        [SerializeField]
        RectTransform _rectTransform;

        [SerializeField]
        CanvasGroup _canvasGroup;

        [SerializeField]
        TownhallImpactsCategories _categories;

        /// <summary>
        /// Current show or hide tween, kept so the next call can kill it before starting and two
        /// animations never fight over the size.
        /// </summary>
        Sequence _tweenSequence;

        /// <summary>
        /// Section height after Setup's layout pass; Show animates back to this value.
        /// </summary>
        float _fixedSizeDeltaY;

        List<TownhallImpactsDetailsEntry> _entries = new List<TownhallImpactsDetailsEntry>();

        public TownhallImpactsCategoryType CategoryType { get { return _type; } }

        public void Setup()
        {
            if (_type == TownhallImpactsCategoryType.ENVIRONMENT)
            {
                AddEnvironmentEntries();
            }
            else
            {
                AddBuildingEntries(_type);
            }

            // Forces a layout pass so sizeDelta.y already includes the newly instantiated rows
            // when it is read.
            Canvas.ForceUpdateCanvases();
            _fixedSizeDeltaY = _rectTransform.sizeDelta.y;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (_tweenSequence != null)
            {
                _tweenSequence.Kill();
            }

            _tweenSequence = DOTween.Sequence();
            // Both tweens start at time 0: the height runs for 0.5 s and the fade for 0.3 s.
            _tweenSequence.Insert(0, _rectTransform.DOSizeDelta(new Vector2(_rectTransform.sizeDelta.x, _fixedSizeDeltaY), 0.5f).SetEase(Ease.OutQuart));
            _tweenSequence.Insert(0, _canvasGroup.DOFade(1f, 0.3f).SetEase(Ease.OutQuart));
            _tweenSequence.OnComplete(() =>
            {
                _entries.ForEach(x => x.Highlight());
                // The ContentSizeFitter is enabled only after the expand finishes, and Hide
                // disables it first, so it does not override the animated height.
                GetComponent<ContentSizeFitter>().enabled = true;
            });
            _tweenSequence.Play();
        }

        public void Hide()
        {
            GetComponent<ContentSizeFitter>().enabled = false;

            if (_tweenSequence != null)
            {
                _tweenSequence.Kill();
            }

            _tweenSequence = DOTween.Sequence();
            _tweenSequence.Insert(0, _rectTransform.DOSizeDelta(new Vector2(_rectTransform.sizeDelta.x, 0), 0.5f).SetEase(Ease.OutQuart));
            _tweenSequence.Insert(0, _canvasGroup.DOFade(0f, 0.15f).SetEase(Ease.OutQuart));
            _tweenSequence.OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

            _tweenSequence.Play();
        }

        public float GetTotalBNEValue(BNEType type)
        {
            // An inactive category adds 0 to every total, whatever rows it holds.
            if (!_categories.IsCategoryActive(_type))
            {
                return 0;
            }

            float result = 0;
            switch (type)
            {
                case BNEType.ECOLOGY:
                    // Sums over all rows: rows with ecology 2, -1 and 0.5 give 1.5.
                    _entries.ForEach(x => result += x.Impact.ecology);
                    break;
                case BNEType.SOCIAL:
                    _entries.ForEach(x => result += x.Impact.social);
                    break;
                case BNEType.ECONOMY:
                    _entries.ForEach(x => result += x.Impact.economy);
                    break;
            }
            return result;
        }

        void AddEnvironmentEntries()
        {
            // One row per value of the EnvironmentImpactType enum, in the enum's value order;
            // these rows are not sorted.
            foreach (EnvironmentImpactType type in System.Enum.GetValues(typeof(EnvironmentImpactType)))
            {
                TownhallImpactsDetailsEntry entry = Instantiate(_entryPrefab, transform);
                entry.Setup(type);
                _entries.Add(entry);
            }
        }

        void AddBuildingEntries(TownhallImpactsCategoryType type)
        {
            List<Building> buildings = type.GetBuildings();
            // A null or empty list leaves the section without rows, and Sort is skipped.
            if (buildings.IsNullOrEmpty())
            {
                return;
            }

            foreach (var building in buildings)
            {
                // Skips a building that already has a row, so one instance never gets two rows.
                if (!ContainsEntry(building))
                {
                    TownhallImpactsDetailsEntry entry = Instantiate(_entryPrefab, transform);
                    entry.Setup(type, building);
                    _entries.Add(entry);
                }
            }
            Sort();
        }

        bool ContainsEntry(Building building)
        {
            foreach (var entry in _entries)
            {
                if (entry.Building == building)
                {
                    return true;
                }
            }
            return false;
        }

        void Sort()
        {
            // Sorts by the template's Name key, not by the translated text; SetSiblingIndex then
            // reorders the row objects to match the list.
            _entries = _entries.OrderBy(x => x.Building.Template.Name).ToList();
            for (int i = 0; i < _entries.Count; i++)
            {
                _entries[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
