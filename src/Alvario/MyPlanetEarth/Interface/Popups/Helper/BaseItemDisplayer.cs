/*
 * Displays one storable item as a clickable entry in a popup. Setup stores the template and the
 * owning popup, shows the translated name and the icon, and wires the background button. A click
 * first raises OnSelected with this displayer. If the entry was unselected when Setup ran, the
 * click then also sets the selected flag. Setup is virtual so derived displayers can extend it.
 */
using System;
using Alvario.MyPlanetEarth.Configuration.Templates;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class BaseItemDisplayer : MonoBehaviour
    {
        [Header("BaseItemDisplayer References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private Button background;
        [SerializeField]
        private Sprite selectedBackground;
        
        [Header("BaseItemDisplayer Runtimevalues")]
        [SerializeField]
        private StorableTemplate template;
        [SerializeField]
        private BasePopup popup;
        [SerializeField]
        private bool selected;

        public StorableTemplate Template
        {
            get { return template; }
        }

        public BasePopup Popup
        {
            get { return popup; }
        }

        public bool Selected
        {
            get { return selected; }
        }

        public Button Background
        {
            get { return background; }
        }

        public event Action<BaseItemDisplayer> OnSelected;
        
        public virtual void Setup(StorableTemplate template, BasePopup popup)
        {
            this.template = template;
            this.popup = popup;

            nameText.text = TranslationManager.Instance.GetTranslation(template.Name);
            // Only runtime listeners are cleared, so calling Setup again on a reused entry does
            // not stack click handlers.
            this.Background.onClick.RemoveAllListeners();
            this.Background.onClick.AddListener(() => OnSelected?.Invoke(this));
            // This is checked once, during Setup, so an entry that is already selected gets no
            // handler that sets the flag.
            if (!selected) 
            {
                this.Background.onClick.AddListener(() => selected = true);
            }
            
            IconLoader.LoadItemIcon(Template, icon);
        }
    }
}
