/*
 * Displays one item icon slot: a null template hides the icon, any other template has its icon
 * loaded into the image through IconLoader.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingFactoryHistoryViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _itemIcon;
        

        public void Setup(StorableTemplate item = null)
        {
            _itemIcon.gameObject.SetActive(item != null);
            if (item != null)
            {
                IconLoader.LoadItemIcon(item,_itemIcon);   
            }
        }
    }
}
