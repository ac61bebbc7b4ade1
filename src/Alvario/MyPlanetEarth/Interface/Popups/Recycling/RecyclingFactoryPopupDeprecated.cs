/*
 * Popup for a recycling factory. It runs the base popup setup with the opening arguments, then
 * sets a translated header and shows the inherited detail info.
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
    public class RecyclingFactoryPopupDeprecated : BuildingPopupDeprecated
    {
        [Header("RecyclingFactoryPopup References")]
        [SerializeField] TextMeshProUGUI header = default;
        [SerializeField] TextMeshProUGUI fillAmounText = default;
        [SerializeField] Slider fillAmountSlider = default;
        [SerializeField] TextMeshProUGUI recycledTrashText = default;
        [SerializeField] TextMeshProUGUI producedItemsText = default;

        protected override void Setup(params object[] arguments)
        {
            // The base setup runs first, so whatever it prepares from the arguments is in place
            // before the details are shown.
            base.Setup(arguments);

            header.text = TranslationManager.Instance.GetTranslation("RecyclingFactory");
            ShowDetailInfo();
        }
    }
}
