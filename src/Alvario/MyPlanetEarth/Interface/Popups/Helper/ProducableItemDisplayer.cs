/*
 * Extends the item displayer with a selection graphic and a producing marker, and exposes the
 * popup as a ProcessBuildingPopup. The selection methods only toggle their graphic. The producing
 * pair also keeps the Producing flag and raises its events.
 */
using System;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ProducableItemDisplayer : BaseItemDisplayer
    {
        [Header("ProducableItemDisplayer References")]
        [SerializeField]
        private GameObject producingMarker;

        [SerializeField]
        private GameObject selectedGraphic;

        [SerializeField]
        private bool producing;

        public event Action<ProducableItemDisplayer> OnMarkedProducing;
        public event Action<ProducableItemDisplayer> OnUnmarkedProducing;
        
        public new Popups.ResourceAndProduction.ProcessBuildingPopup Popup
        {
            // Explicit cast: a popup of another type throws InvalidCastException when read, while
            // null passes through.
            get { return (ResourceAndProduction.ProcessBuildingPopup)base.Popup; }
        }

        public bool Producing
        {
            get { return producing; }
        }

        public override void Setup(Configuration.Templates.StorableTemplate template, BasePopup popup)
        {
            base.Setup(template, popup);
        }

        /// <summary>
        /// Toggles only the graphic and leaves the base Selected flag unchanged.
        /// </summary>
        public virtual void MarkSelected()
        {
            selectedGraphic.gameObject.SetActive(true);
        }

        public virtual void UnmarkSelected()
        {
            selectedGraphic.gameObject.SetActive(false);
        }

        /// <summary>
        /// Raises OnMarkedProducing on every call, even when the item is already producing.
        /// </summary>
        public virtual void MarkProducing()
        {
            producingMarker.SetActive(true);
            producing = true;
            OnMarkedProducing?.Invoke(this);
        }

        public virtual void UnmarkProducing()
        {
            producingMarker.SetActive(false);
            producing = false;
            OnUnmarkedProducing?.Invoke(this);
        }
    }
}
