/*
 * Shows one storable item as a row: its icon, its name translated through TranslationManager, and
 * its sell price followed by an inline sprite tag.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class SimpleProductViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _productIcon;
        [SerializeField] private TMP_Text _productName;
        [SerializeField] private TMP_Text _value;
        
        public void Setup(StorableTemplate item)
        {
            IconLoader.LoadItemIcon(item, _productIcon);
            _productName.text = TranslationManager.Instance.GetTranslation(item.Name);
            _value.text = item.GetSellPrice() + " <sprite index=0>";
        }
    }
}
