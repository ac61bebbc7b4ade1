/*
 * Shows one resource's effect on one of three areas (ecology, economy, social). Setup translates
 * the resource name into the label, looks up the resource's area, and then loads a plus or minus
 * icon and tints the background with that area's colour. The object is hidden when no resource is
 * given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class BNERessourceView : MonoBehaviour
    {
        [Header("References")]
        public Image background;
        public Image icon;
        public TextMeshProUGUI text;

        public void Setup(string resource, string effect)
        {
            if (HasResource(resource))
            {
                var bneConfig = BNERessourcesTemplate.GetConfigByResourceName(resource);
                if (bneConfig != null)
                {
                    text.text = TranslationManager.Instance.GetTranslation(resource);
                    SetupBNE(bneConfig.BNE, effect);
                }
            }

            // Visibility depends only on the resource string, so a resource with no matching
            // config stays visible with whatever label and icon it had before.
            gameObject.SetActive(HasResource(resource));
        }

        bool HasResource(string resource)
        {
            // Null, empty and the literal "0" all count as no resource.
            return !string.IsNullOrEmpty(resource) && resource != "0";
        }

        void SetupBNE(string bne, string effect)
        {
            // The area name is matched case-insensitively. A name outside these cases leaves the
            // icon and colour unchanged.
            switch (bne.ToLower())
            {
                case "ecology":
                    IconLoader.LoadIcon((IsEffectPositive(effect)) ? "IcnEcology_Plus" : "IcnEcology_Minus", icon);
                    background.color = Colors.GetEcologyColor(1);
                    break;
                case "economy":
                    IconLoader.LoadIcon((IsEffectPositive(effect)) ? "IcnEconomy_Plus" : "IcnEconomy_Minus", icon);
                    background.color = Colors.GetEconomyColor(1);
                    break;
                case "social":
                    IconLoader.LoadIcon((IsEffectPositive(effect)) ? "IcnSocial_Plus" : "IcnSocial_Minus", icon);
                    background.color = Colors.GetSocialColor(1);
                    break;
            }
        }

        bool IsEffectPositive(string effect)
        {
            // Only "positive", in any case, picks the plus icon; every other effect picks minus.
            return effect.ToLower() == "positive";
        }
    }
}
