using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    /// <summary>
    /// Controls the in-game popup informing users their app version is deprecated and they need to update.
    /// </summary>
    public class InvalidVersionPopup : BasePopup
    {
        #region Unity methods
        /// <summary>
        /// Setup the popup.
        /// </summary>
        private void Start()
        {
            Setup();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Setup this popup.
        /// </summary>
        /// <param name="arguments"></param>
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
        }
        #endregion
    }
}
