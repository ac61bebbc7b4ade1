/*
 * Shows a message given as the first argument, with an OK button that hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class InfoPopup : BasePopup
    {
        #region References

        [Header("InfoPopup References")]
        [SerializeField] private Button okButton = null;
        [SerializeField] private TMPro.TextMeshProUGUI infoText = null;

        #endregion
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            infoText.text = GetArgument<string>(arguments,0);

            // Cleared before binding so repeated showings keep a single Hide handler.
            okButton.onClick.RemoveAllListeners();
            okButton.onClick.AddListener(Hide);
        }
    }
}
