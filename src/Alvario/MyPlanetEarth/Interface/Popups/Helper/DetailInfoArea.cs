/*
 * Fills a building's detail panel from its template: up to three resource rows, three goal icons
 * and the impact diagrams. Each resource row is cleared and hidden first. It is shown only if its
 * resource name matches a BNERessourcesTemplate from the GetConfigs call with 29. Its icon and
 * background colour then come from that template's BNE category and the row's effect. Goal icons
 * are found by id among the SDGTemplate configs from the call with 30. Icons load asynchronously,
 * so rows and icons become visible when their loads finish, which can be after Setup returns.
 */
using System.Linq;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class DetailInfoArea : MonoBehaviour
    {
        #region Inspector Fields
        [Header("DetailInfoArea References")]
        [SerializeField]
        private DiagramDisplayerArea diagramDisplayerArea;
        [SerializeField]
        private BNERessourceView ressource1;
        [SerializeField]
        private BNERessourceView ressource2;
        [SerializeField]
        private BNERessourceView ressource3;
        [SerializeField]
        private Image SDG1;
        [SerializeField]
        private Image SDG2;
        [SerializeField]
        private Image SDG3;
        #endregion

        #region Methods
        public void Setup(Building building)
        {
            BuildingsTemplate template = building.Template;
            // Rows are matched by position: Ressource1 and Effect1 fill ressource1, and so on.
            LoadInformation(template.Ressource1, template.Effect1, ressource1.text, ressource1.icon, ressource1.background);
            LoadInformation(template.Ressource2, template.Effect2, ressource2.text, ressource2.icon, ressource2.background);
            LoadInformation(template.Ressource3, template.Effect3, ressource3.text, ressource3.icon, ressource3.background);

            SetupSDG(template.SDG1, SDG1);
            SetupSDG(template.SDG2, SDG2);
            SetupSDG(template.SDG3, SDG3);

            diagramDisplayerArea.Setup(building);
        }

        private void LoadInformation(string ressource, string effect, TextMeshProUGUI ressourceText, Image icon, Image background)
        {
            ressourceText.text = "";
            // Hiding the icon's parent resets the row. An empty, "0" or unknown resource, or an
            // unmatched BNE and effect pair, therefore leaves the row hidden.
            icon.transform.parent.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(ressource) && !(ressource == "0"))
            {
                // Both sides are lowercased, so "Water" matches "water". Only the first match is
                // used.
                var template = Config.Instance.GetConfigs<BNERessourcesTemplate>(29).Where(x => x.Ressource.ToLower() == ressource.ToLower()).FirstOrDefault();
                if (template != null)
                {
                    ressourceText.text = TranslationManager.Instance.GetTranslation(ressource);
                    SetupBNE(icon, background, template.BNE, effect);
                }
            }
        }

        private void SetupSDG(int ID, Image icon)
        {

            // When no template has this id, the image is not touched and keeps its previous active
            // state and sprite.
            var template = Config.Instance.GetConfigs<SDGTemplate>(30).Where(x => x.Id == ID).FirstOrDefault();
            if (template != null)
            {
                // The image is activated inside the load callback, so it stays as it was until the
                // sprite arrives.
                IconLoader.LoadSDG(template.Name).OnDone += (icn) =>
                {
                    icon.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
            }
        }

        private void SetupBNE(Image icon, Image background, string BNE, string effect)
        {
            Color32 colorEcology = Colors.GetEcologyColor(1);
            Color32 colorEconomy = Colors.GetEconomyColor(1);
            Color32 colorSocial = Colors.GetSocialColor(1);

            // At most one of the six category and effect pairs can match, compared
            // case-insensitively. The background colour is set immediately, while the sprite and
            // the row's visibility wait for the icon load. Any other pair sets nothing.
            if (BNE.ToLower() == "ecology" && effect.ToLower() == "positive")
            {
                IconLoader.LoadIcon("IcnEcology_Plus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorEcology;
            }
            if (BNE.ToLower() == "ecology" && effect.ToLower() == "negative")
            {
                IconLoader.LoadIcon("IcnEcology_Minus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorEcology;
            }
            if (BNE.ToLower() == "economy" && effect.ToLower() == "positive")
            {
                IconLoader.LoadIcon("IcnEconomy_Plus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorEconomy;
            }
            if (BNE.ToLower() == "economy" && effect.ToLower() == "negative")
            {
                IconLoader.LoadIcon("IcnEconomy_Minus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorEconomy;
            }
            if (BNE.ToLower() == "social" && effect.ToLower() == "positive")
            {
                IconLoader.LoadIcon("IcnSocial_Plus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorSocial;
            }
            if (BNE.ToLower() == "social" && effect.ToLower() == "negative")
            {
                IconLoader.LoadIcon("IcnSocial_Minus").OnDone += (icn) =>
                {
                    icon.transform.parent.gameObject.SetActive(true);
                    icon.sprite = icn.Asset;
                };
                background.color = colorSocial;
            }
        }
        #endregion
    }
}
