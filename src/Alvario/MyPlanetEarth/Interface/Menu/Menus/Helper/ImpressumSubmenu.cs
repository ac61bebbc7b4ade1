using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class ImpressumSubmenu : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;

        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        public void Setup()
        {
            text.text = TranslationManager.Instance.GetTranslation("impressum");
        }
    }
}
