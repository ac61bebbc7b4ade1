/*
 * Base for popup info areas. It holds a description label assigned in the Inspector and gives
 * subclasses read-only access so they can fill it.
 */
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class BaseInfoArea : MonoBehaviour
    {
        #region Inspector Fields
        [Header("BaseInfoArea References")]
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        #endregion

        #region Properties
        protected TextMeshProUGUI DescriptionText => descriptionText;
        #endregion
    }
}
