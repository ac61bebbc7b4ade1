/*
 * Popup for an atomic trash deposit built on BuildingPopupDeprecated. After the base setup, it
 * casts the inherited building to AtomicTrashDepony, sets the header text and shows the inherited
 * detail info.
 */
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using TMPro;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Manager;


namespace Alvario.MyPlanetEarth.Interface.Popups.Recycling
{
    public class AtomicDeponyPopupDeprecated : BuildingPopupDeprecated
    {
        [Header("AtomicDeponyPopup References")]
        [SerializeField] TextMeshProUGUI header = default;
        [SerializeField] TextMeshProUGUI fillAmounText = default;
        [SerializeField] Slider fillAmountSlider = default;
        [SerializeField] TextMeshProUGUI atomicGroundText = default;
        [SerializeField] TextMeshProUGUI producedTonsText = default;

        [Header("AtomicDeponyPopup Runtimevalues")]
        [SerializeField] AtomicTrashDepony target = default;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            header.text = TranslationManager.Instance.GetTranslation("AtomicTrashDepony");
            // The cast throws InvalidCastException if the popup was opened for any other building
            // type.
            target = (AtomicTrashDepony)building;
            header.text = target.Template.Name;
            ShowDetailInfo();
        }

        /// <summary>
        /// Adds nothing of its own; category loading stays with the base class.
        /// </summary>
        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);
        }
    }
}
