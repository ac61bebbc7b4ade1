/*
 * Fills a horizontal strip with upgrade icons built from education programs, building upgrades,
 * global upgrades or requirement lists. Each source item is wrapped in an UpgradeViewData and
 * handed to a freshly instantiated icon prefab in link mode. Adding any icon hides the info text,
 * and ClearUpgrades empties the strip and brings the info text back according to ShowInfoText.
 * Setup is meant to run after the icons are in place: it measures the rebuilt content against the
 * viewport and then either hooks the scroll arrows or stretches the content to the viewport width.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeBar : MonoBehaviour
    {
        [SerializeField]
        protected Transform _content;

        [SerializeField]
        protected RectTransform _viewport;

        [SerializeField]
        protected ScrollRect _scrollRect;

        [SerializeField]
        protected LayoutElement _contentLayoutElement;

        [SerializeField]
        protected GameObject _upgradeIconPrefab;

        [SerializeField]
        protected GameObject _leftArrow;

        [SerializeField]
        protected GameObject _rightArrow;

        [SerializeField]
        protected TMP_Text _infoText;

        /// <summary>
        /// Only ClearUpgrades reads this flag, so with the default of true a cleared bar shows its
        /// info text.
        /// </summary>
        private bool _showInfoText = true;
        public bool ShowInfoText
        {
            get => _showInfoText;
            set => _showInfoText = value;
        }


        public void AddEducationPrograms(List<EducationProgramTemplate> templates)
        {
            foreach (var template in templates)
            {
                AddUpgradeIcon(new UpgradeViewData(template));
            }
        }

        public void AddUpgrades(Building building)
        {
            foreach (var template in UpgradesTemplate.GetBuildingUpgrades(building.Template))
            {
                AddUpgradeIcon(new UpgradeViewData(building, template));
            }
        }

        public void AddGlobalUpgrades(List<GlobalUpgradesTemplate> templates)
        {
            foreach (var template in templates)
            {
                AddUpgradeIcon(new UpgradeViewData(template));
            }
        }

        public void AddRequirements(UpgradeViewData upgrade)
        {
            upgrade.RequiredUpgrades.ForEach(x => AddUpgradeIcon(x));
        }

        public void AddRequirements(BuildingsTemplate template)
        {
            if (template == null)
            {
                return;
            }

            // If no technology is required, nothing is added and the info text keeps whatever
            // visibility it already had.
            var requirements = TechnologiesTemplate.GetRequiredTechnologies(template);
            if (!requirements.Any())
            {
                return;
            }

            requirements.ForEach(technology => AddUpgradeIcon(new UpgradeViewData(technology)));
        }

        /// <summary>
        /// The scroll decision uses the content width at the moment of the call, so icons added
        /// after Setup do not change it.
        /// </summary>
        public virtual void Setup()
        {
            if (IsScrollable())
            {
                _scrollRect.onValueChanged.AddListener(HandleScroll);
            }
            else
            {
                // Short content is widened to fill the viewport; for example, 300-wide content in
                // a 500-wide viewport gets a minWidth of 500.
                _contentLayoutElement.minWidth = _viewport.rect.width;
            }
        }

        public void SetInfoText(string key)
        {
            _infoText.text = TranslationManager.Instance.GetTranslation(key);
        }

        public void ClearUpgrades()
        {
            UIUtility.ClearContent(_content);
            _infoText.gameObject.SetActive(_showInfoText);
        }

        private bool IsScrollable()
        {
            // The layout is rebuilt first so that the content rect includes the icons just
            // instantiated; without this the measured width could be stale.
            UIUtility.RebuildLayout(_contentLayoutElement.gameObject);
            float contentWidth = _contentLayoutElement.GetComponent<RectTransform>().rect.width;
            return contentWidth > _viewport.rect.width;
        }

        private void AddUpgradeIcon(UpgradeViewData data)
        {
            Instantiate(_upgradeIconPrefab, _content)
               .GetComponent<UpgradeIcon>()
               .Setup(data, UpgradeIcon.InteractionType.LINK_UPGRADE);
            // Every added icon hides the info text, so that text only ever serves as the
            // empty-strip message.
            _infoText.gameObject.SetActive(false);
        }

        private void HandleScroll(Vector2 position)
        {
            // The normalized position runs from 0 at the left edge to 1 at the right, with a 5%
            // margin at each end. At 0.5 both arrows show; at 0.02 only the right arrow shows. The
            // arrows change only when a scroll event arrives.
            float scrollPosition = _scrollRect.horizontalNormalizedPosition;
            _leftArrow.SetActive(scrollPosition > 0.05f);
            _rightArrow.SetActive(scrollPosition < 0.95f);
        }
    }
}
