/*
 * A building popup that titles itself with the translated name of its building's template and lets
 * derived popups raise start and stop production events for outside listeners. The displayer area
 * and the info area are exposed so subclasses and callers can fill them with item displayers and
 * building details.
 */
using System;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction
{
    public class ProcessBuildingPopup : BuildingPopupDeprecated
    {
        [Header("ProcessBuildingPopup References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private Transform displayerArea;
        [SerializeField] private BaseInfoArea infoArea;
        protected Transform DisplayerArea => displayerArea;

        public event Action<StorableTemplate> OnStartProduceItem;
        public event Action OnStopProduceItem;


        /// <summary>
        /// GetComponent runs on every access, so this returns null when the displayer area carries
        /// no LayoutGroup.
        /// </summary>
        public LayoutGroup Content => displayerArea.GetComponent<LayoutGroup>();
        public BaseInfoArea InfoArea => infoArea;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            // Runs after base.Setup, and the template name is used as a translation key rather
            // than shown directly.
            headerText.text = TranslationManager.Instance.GetTranslation(building.Template.Name);
        }

        /// <summary>
        /// The template argument is not passed on, so stop listeners receive no item, unlike the
        /// start event.
        /// </summary>
        protected void StopProductionCall(StorableTemplate template) { OnStopProduceItem?.Invoke(); }
        protected void StartProductionCall(StorableTemplate template) { OnStartProduceItem?.Invoke(template); }
    }
}
