/*
 * Specializes ProduceableInfoArea for resource displayers. Setup hands the displayer and the
 * produced flag to the base class, and ItemDisplayer returns the stored displayer cast to
 * ResourceDisplayer.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ResourceInfoArea : ProduceableInfoArea
    {
        [Header("ResourceInfoArea Attributes")]
        [SerializeField]
        private Color inactiveColor;
        
        [Header("ResourceInfoArea References")]
        [SerializeField]
        private Toggle intensivToggle;
        [SerializeField]
        private Toggle extensivToggle;
        [SerializeField]
        private Image intensivIcon;
        [SerializeField]
        private Image extensivIcon;
        [SerializeField]
        private TextMeshProUGUI intensivText;
        [SerializeField]
        private TextMeshProUGUI extensivText;
        
        private ResourceBuildingPopup popup;

        public new ItemDisplayer.ResourceDisplayer ItemDisplayer
        {
            // Explicit cast: a displayer of another type throws InvalidCastException when read,
            // while null passes through.
            get { return (ItemDisplayer.ResourceDisplayer)base.ItemDisplayer; }
        }

        protected virtual void OnDestroy()
        {
            
        }

        /// <summary>
        /// The displayer passed here must be a ResourceDisplayer for ItemDisplayer to be readable.
        /// </summary>
        public override void Setup(BaseItemDisplayer resourceDisplayer, bool isProduced)
        {
            base.Setup(resourceDisplayer, isProduced);
        }
        
        private void SetIntensivExtensiv(UpgradesTemplate template = null)
        {
            
        }

        private void SetupTimer(Process process)
        {
        
        }

        protected override void ProductionStarted(StorableTemplate template)
        {
           
        }

        protected override void ProductionStoped(StorableTemplate template)
        {
            
        }
    }
}
