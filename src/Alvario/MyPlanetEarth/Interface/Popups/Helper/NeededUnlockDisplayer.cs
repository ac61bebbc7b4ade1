/*
 * Shows one prerequisite in a popup as an icon and a caption. The technology overload shows that
 * technology's icon and translated name, and tints the icon red while the technology is still
 * locked. The parameterless overload shows a funds icon that is always red, with no caption. Icons
 * arrive through load callbacks, so the caption is set first and the icon appears later.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class NeededUnlockDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI text;

        public void Setup(TechnologiesTemplate technologiesTemplate)
        {
            IconLoader.LoadTechnologyIcon(technologiesTemplate).OnDone += (sprite) =>
            {
                // Unity's overloaded null check also catches an Image that was destroyed before
                // the load finished.
                if (icon != null)
                {
                    icon.overrideSprite = sprite.Asset;
                    if (!GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(technologiesTemplate.Id))
                    {
                        icon.color = Color.red;
                    }
                }
            };
            // The key is the template name plus "_technology", so a template named "Solar" looks
            // up "Solar_technology".
            text.text = TranslationManager.Instance.GetTranslation($"{technologiesTemplate.Name}_technology");
        }

        public void Setup()
        {
            IconLoader.LoadIcon("IcnFunds").OnDone += (sprite) =>
            {
                if (icon == null)
                    return;

                icon.overrideSprite = sprite.Asset;
                icon.color = Color.red;
            };
            // Clearing the caption stops text from an earlier technology Setup on this row from
            // staying visible.
            text.text = "";
        }
    }
}
