/*
 * Fills one environment-impact row: the name, the value followed by " km²", and up to three eco
 * icons. The sign and size of ecologyImpact decide which sprite the icons use and how many show.
 * The sprite loads asynchronously, so the icons are shown or hidden only when that load completes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class EnvironmentImpactDisplayer : MonoBehaviour
    {
        #region References

        [Header("References")]
        [SerializeField] private TextMeshProUGUI impactNameText = null;
        [SerializeField] private TextMeshProUGUI impactValueText = null;
        [SerializeField] private Transform impactIconsParent = null;

        #endregion

        public void Setup(string impactName, string impactValue, float ecologyImpact)
        {
            impactNameText.text = impactName;
            impactValueText.text = impactValue + " km²";
            string iconName = "Icn_Eco_plus";
            // Zero and positive impacts keep the plus icon; only a negative impact switches to
            // minus.
            if (ecologyImpact < 0)
            {
                iconName = "Icn_Eco_minus";
            }

            ResourceManager.Instance.LoadRessource<Sprite>
                ("FX/" + iconName + ".png").OnDone +=
                sprite =>
                {
                    // The count is ceil(clamp(|impact| / 0.7, 0, 3)). For -1.0 that is ceil(1.43)
                    // = 2 icons, any magnitude above 1.4 gives 3, and 0 gives none.
                    int numberOfIcons = Mathf.CeilToInt(Mathf.Clamp(Mathf.Abs(ecologyImpact) / 0.7f, 0, 3));
                    for (int i = 0; i < impactIconsParent.childCount; i++)
                    {
                        // Children past the count are deactivated, so a reused row with a smaller
                        // impact hides leftover icons from an earlier call.
                        if (i < numberOfIcons)
                        {
                            impactIconsParent.GetChild(i).gameObject.SetActive(true);
                            impactIconsParent.GetChild(i).GetComponent<Image>().overrideSprite = sprite.Asset;
                        }
                        else
                        {
                            impactIconsParent.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                };
        } 
    }
}
