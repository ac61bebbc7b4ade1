/*
 * One row in the townhall impacts list, set up either for a placed building or for an environment
 * impact type. Both Setup overloads fill the icons and name, pick the category icon, store an
 * Impact and write its ecology, social and economy values into three texts. The owning layout
 * later sums these stored Impact values for its totals. Highlight flashes the name, category icon
 * and count to yellow and back.
 */
using DG.Tweening;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsDetailsEntry : MonoBehaviour
    {
        [SerializeField] Image _typeIcon;
        [SerializeField] TMP_Text _name;
        [SerializeField] TMP_Text _count;
        [SerializeField] UpgradeCountDisplay _upgradeCountDisplay;
        [SerializeField] Image _categoryIcon;

        [SerializeField] TMP_Text _ecologyImpact;
        [SerializeField] TMP_Text _socialImpact;
        [SerializeField] TMP_Text _economyImpact;

        public TownhallImpactsCategoryType CategoryType { get; private set; }
        public Building Building { get; private set; }
        /// <summary>
        /// Set by both Setup overloads and read by TownhallImpactsDetailsLayout.GetTotalBNEValue
        /// when it builds category totals.
        /// </summary>
        public Impact Impact { get; set; }

        public void Setup(TownhallImpactsCategoryType categoryType, Building building)
        {
            CategoryType = categoryType;
            Building = building;

            _upgradeCountDisplay.Setup(building);
            IconLoader.LoadBuildingIcon(building.Template, _typeIcon);
            // Building rows hide the count text and show the upgrade counter; the environment
            // overload does the reverse.
            _count.gameObject.SetActive(false);
            _name.text = TranslationManager.Instance.GetTranslation(building.Template.Name);

            CategoryType.LoadIcon(_categoryIcon);

            // Built from the three BuildingsTemplate upgraded-impact lookups for this building,
            // passed in economy, ecology, social order.
            Impact = new Impact(BuildingsTemplate.GetUpgradedImpactEconomy(building), BuildingsTemplate.GetUpgradedImpactEcology(building), BuildingsTemplate.GetUpgradedImpactSocial(building));
            UIUtility.SetBNEText(Impact.ecology, _ecologyImpact);
            UIUtility.SetBNEText(Impact.social, _socialImpact);
            UIUtility.SetBNEText(Impact.economy, _economyImpact);
        }

        public void Setup(EnvironmentImpactType environmentImpactType)
        {
            environmentImpactType.LoadIcon(_typeIcon);
            // The 0.7 scale and the 120-unit name shift are applied relative to the current
            // values, so a second call on the same row compounds them.
            _typeIcon.rectTransform.localScale *= 0.7f;
            // Environment rows never set Building, so it stays null for them.
            CategoryType = TownhallImpactsCategoryType.ENVIRONMENT;
            _upgradeCountDisplay.gameObject.SetActive(false);
            _count.gameObject.SetActive(true);
            _count.text = environmentImpactType.GetFormatValue();
            _name.text = environmentImpactType.GetTranslation();
            _name.rectTransform.position += Vector3.right * 120f;

            CategoryType.LoadIcon(_categoryIcon);

            Impact = environmentImpactType.GetImpact();

            UIUtility.SetBNEText(Impact.ecology, _ecologyImpact);
            UIUtility.SetBNEText(Impact.social, _socialImpact);
            UIUtility.SetBNEText(Impact.economy, _economyImpact);
        }

        public void Highlight()
        {
            var tweenSequence = DOTween.Sequence();
            tweenSequence.Append(_name.DOColor(Color.yellow, 0.5f).SetEase(Ease.OutCubic));
            tweenSequence.Append(_name.DOColor(Color.white, 0.5f).SetEase(Ease.InCubic));

            var tweenSequenceCategoryIcon = DOTween.Sequence();
            tweenSequenceCategoryIcon.Append(_categoryIcon.DOColor(Color.yellow, 0.5f).SetEase(Ease.OutCubic));
            tweenSequenceCategoryIcon.Append(_categoryIcon.DOColor(Color.white, 0.5f).SetEase(Ease.InCubic));

            var tweenSequenceCount = DOTween.Sequence();
            tweenSequenceCount.Append(_count.DOColor(Color.yellow, 0.5f).SetEase(Ease.OutCubic));
            tweenSequenceCount.Append(_count.DOColor(Color.white, 0.5f).SetEase(Ease.InCubic));

            // The three two-step sequences are all inserted at time 0, so they run in parallel and
            // the whole flash lasts one second: 0.5 s to yellow, 0.5 s back to white.
            var mainSequence = DOTween.Sequence();
            mainSequence.Insert(0, tweenSequence);
            mainSequence.Insert(0, tweenSequenceCategoryIcon);
            mainSequence.Insert(0, tweenSequenceCount);
            mainSequence.Play();
        }
    }
}
