/*
 * A minimal townhall row with a name and a value: LoadResource returns the pending prefab load,
 * and Setup writes both strings as given.
 */
using TMPro;
using UnityEngine;
using JaldaVex;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class StatisticDisplayer : MonoBehaviour
    {
        #region References
        
        [Header("StatisticDisplayer References")]
        [SerializeField] private TextMeshProUGUI nameText = null;
        [SerializeField] private TextMeshProUGUI valueText = null;
        
        #endregion

        #region InternStatic

        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/Townhall/StatisticDisplayer.prefab");
        }

        #endregion

        /// <summary>
        /// Neither string is translated or formatted here, so any translation or number formatting
        /// has to happen before this call.
        /// </summary>
        public void Setup(string name, string value)
        {
            nameText.text = name;
            valueText.text = value;
        }
    }
}
