/*
 * Shows one stored item as a row of icon, translated name and count. The item must not be null,
 * because its name is read for the translation key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer
{
    public class StorageItemDisplayer : MonoBehaviour
    {
        [Header("StorageItemDisplayer References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI countText;

        public void Setup(StorableTemplate item, int count)
        {
            IconLoader.LoadItemIcon(item, icon);
            nameText.text = TranslationManager.Instance.GetTranslation(item.Name);
            // The count appears as the plain integer, with no formatting or limit.
            countText.text = count.ToString();
        }
    }
}
