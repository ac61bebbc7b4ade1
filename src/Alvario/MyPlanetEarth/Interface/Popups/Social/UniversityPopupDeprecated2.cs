/*
 * Shows technology upgrades grouped by category, with one toggle per category. Setup wires the
 * toggles, hides any whose category has no configs, and turns on the first one. Turning a toggle
 * on rebuilds the content area with an UpgradeView for that category. FindAndSelectTechnology
 * rebuilds the view for a template's category, highlights that template, and marks the matching
 * toggle on. The view's resource loads asynchronously, so content appears only when loading
 * finishes.
 */
using System;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;
using UpgradeView = Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades.UpgradeView;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    public class UniversityPopupDeprecated2 : BasePopup
    {
        [SerializeField] private GameObject _contentLayout;
        [SerializeField] private ToggleGroup _toggleGroup;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            SetupToggleGroup();
        }
        
        public void FindAndSelectTechnology(TechnologiesTemplate template)
        {
            SetupCategory(template.Category, x => { x.HighlightUpgrade(template); });
            // Toggle indices start at 0 and categories at 1, so category 3 maps to toggle 2.
            UIUtility.DisplayToggleOn(_toggleGroup, template.Category - 1);
        }

        private void SetupToggleGroup()
        {
            var toggles = UIUtility.GetToggles(_toggleGroup);
            for (var i = 0; i < toggles.Count; i++)
            {
                // Declared inside the loop so each listener captures its own category number.
                var currentCategory = i + 1;
                var toggle = toggles[i];

                if (!TechnologiesTemplate.GetConfigsByCategory(currentCategory).Any())
                {
                    toggle.gameObject.SetActive(false);
                    continue;
                }

                toggle.onValueChanged.AddListener(x => { OnToggleValueChanged(x, currentCategory); });
                toggle.onValueChanged.AddListener(x => SoundManager.Instance.PlayUICategorySound(x));
            }

            UIUtility.SetToggleOn(_toggleGroup, 0);
        }

        private void OnToggleValueChanged(bool value, int index)
        {
            // A ToggleGroup also reports the deselected toggle with false, so only the newly
            // selected one rebuilds content.
            if (value)
            {
                SetupCategory(index);
            }
        }

        private void SetupCategory(int category, Action<UpgradeView> callback = null)
        {

            UpgradeView.LoadResource().OnDone += x =>
            {
                // Clearing first leaves only one UpgradeView in the layout after each load
                // completes.
                UIUtility.ClearContent(_contentLayout);

                var view = Instantiate(x.Asset, _contentLayout.transform).GetComponent<UpgradeView>();
                var templates = TechnologiesTemplate.GetConfigsByCategory(category);

                view.Setup(templates);

                // Runs after Setup, so a highlight applies to a view that already holds its
                // templates.
                callback?.Invoke(view);
            };
        }
    }
}
