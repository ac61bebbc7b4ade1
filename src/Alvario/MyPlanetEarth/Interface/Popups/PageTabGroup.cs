/*
 * Collects the PageTab components below it, sets each one up with the arguments given to Setup,
 * and opens the default tab. Every way of selecting a tab goes through OnTabSelected: a click, an
 * index, a page type or a tab instance. OnTabSelected records the current tab, recolours all tabs
 * and rebuilds the page in the content area from the stored arguments. Setup must run first,
 * because the select methods and UpdateUI rely on the tab list, arguments and current tab that it
 * fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class PageTabGroup : MonoBehaviour
    {
        [SerializeField] private int _defaultTabIndex;
        [SerializeField] private Transform _content;
        [SerializeField] private Color _activeColor;
        [SerializeField] private Color _inactiveColor;

        private PageTab _currentTab;

        private List<PageTab> _tabs = new List<PageTab>();
        public List<PageTab> Tabs
        {
            get => _tabs;
        }
        /// <summary>
        /// Saved in Setup and passed to every page shown, so each rebuild gets the same arguments.
        /// </summary>
        private object[] _arguments;

        public void Setup(params object[] arguments)
        {
            _arguments = arguments;
            // The list is rebuilt from the current children on every Setup.
            FindPageTabs();
            if (!_tabs.Any())
            {
                return;
            }
            // For example, with three tabs and a default index of 5, the index becomes 0 and the
            // first tab opens.
            if (_defaultTabIndex >= _tabs.Count)
            {
                _defaultTabIndex = 0;
            }
            foreach (var tab in _tabs)
            {
                // Tabs may deactivate themselves during their setup, but they stay in the list,
                // which was built before this loop.
                tab.Setup(this, _arguments);
            }
            OnTabSelected(_tabs[_defaultTabIndex]);
        }

        public void OnTabSelected(PageTab tab)
        {
            _currentTab = tab;
            SetTabColors();
            _currentTab.ShowPage(_content, _arguments);
        }

        public void SelectTab(int index)
        {
            if (!_tabs.Any())
            {
                return;
            }
            // An out-of-range index falls back to the first tab; for example, index 4 with three
            // tabs opens tab 0.
            if (index >= _tabs.Count)
            {
                index = 0;
            }
            OnTabSelected(_tabs[index]);
        }

        public void SelectTab<T>(Action<T> callback = null) where T : PopupContentPage
        {
            if (!_tabs.Any())
            {
                return;
            }
            foreach (var tab in _tabs)
            {
                // The first tab whose prefab is a T wins, and the callback receives the page just
                // spawned by OnTabSelected. If no tab matches, nothing happens.
                if (tab.HasPage<T>())
                {
                    OnTabSelected(tab);
                    callback?.Invoke(tab.GetPage<T>());
                    return;
                }
            }
        }

        public void SelectTab<T>(PageTab tab, Action<T> callback = null) where T : PopupContentPage
        {
            if (!_tabs.Any())
            {
                return;
            }
            // A tab that is not in this group is ignored, and the callback is not called.
            if (_tabs.Contains(tab))
            {
                OnTabSelected(tab);
                callback?.Invoke(tab.GetPage<T>());
            }
        }

        public void UpdateUI()
        {
            // Rebuilds the current page from scratch with the stored arguments.
            _currentTab.ShowPage(_content, _arguments);
        }

        private void SetTabColors()
        {
            foreach (var tab in _tabs)
            {
                tab.SetColor(tab == _currentTab ? _activeColor : _inactiveColor);
            }
        }

        private void FindPageTabs()
        {
            // GetComponentsInChildren also searches this object itself, and without
            // includeInactive it skips tabs on inactive objects.
            _tabs = new List<PageTab>(GetComponentsInChildren<PageTab>());
        }
    }
}
