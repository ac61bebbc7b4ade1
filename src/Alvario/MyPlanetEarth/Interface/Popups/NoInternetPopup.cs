/*
 * Shows a no-internet message. Its header and description are filled from two translation keys
 * each time the popup is set up.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class NoInternetPopup : BasePopup
    {
        [Header("NoInternetPopup References")]
        [SerializeField] private TextMeshProUGUI header = default;
        [SerializeField] private TextMeshProUGUI description = default;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            this.header.text = TranslationManager.Instance.GetTranslation("NoInternetConnection");
            this.description.text = TranslationManager.Instance.GetTranslation("NoInternetConnection_text");
        }
    }
}
