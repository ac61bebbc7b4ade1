/*
 * Shows a fill bar and status text for the trash pool a recycling building feeds: fuel trash for a
 * TrashBurnFactory, nuclear trash for an AtomicTrashDepony, and disposed trash for any other
 * building. Setup picks that type, sets the translated header and the slider range, then
 * subscribes to the matching GameValues amount and capacity events. Amount changes animate the
 * slider through UpdateUI. Capacity changes rebuild the range through SetupSlider, which then
 * calls UpdateUI. OnDestroy removes the handlers of all three types, which covers whichever type
 * was subscribed.
 */
using DG.Tweening;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static System.String;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TrashCapacityView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _headerText;
        [SerializeField] private TMP_Text _statusText;
        [SerializeField] private Slider _slider;

        private RecyclingBuilding _recyclingBuilding;
        /// <summary>
        /// Chosen once in Setup; RegisterEvents and every getter switch on it.
        /// </summary>
        private TrashType _trashType;

        private enum TrashType
        {
            DISPOSED,
            FUEL,
            NUCLEAR
        }

        public void Setup(RecyclingBuilding recyclingBuilding)
        {
            _recyclingBuilding = recyclingBuilding;
            _trashType = GetTrashType(_recyclingBuilding);
            _headerText.text =
                TranslationManager.Instance.GetTranslation($"{recyclingBuilding.Template.Name}_TrashCapacityView");

            SetupSlider();
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            var gameValues = GameManager.Instance.GameValues;
            switch (_trashType)
            {
                case TrashType.DISPOSED:
                    gameValues.DisposedTrash.OnValueChanged += UpdateUI;
                    gameValues.DisposedTrashCapacity.OnValueChanged += SetupSlider;
                    break;
                case TrashType.FUEL:
                    gameValues.FuelTrash.OnValueChanged += UpdateUI;
                    gameValues.FuelTrashCapacity.OnValueChanged += SetupSlider;
                    break;
                case TrashType.NUCLEAR:
                    gameValues.NuclearTrash.OnValueChanged += UpdateUI;
                    gameValues.NuclearTrashCapacity.OnValueChanged += SetupSlider;
                    break;
            }
        }

        /// <summary>
        /// Removing a handler that was never added does nothing, so unsubscribing all three pairs
        /// needs no record of the chosen type.
        /// </summary>
        private void OnDestroy()
        {
            var gameValues = GameManager.Instance.GameValues;
            gameValues.DisposedTrash.OnValueChanged -= UpdateUI;
            gameValues.DisposedTrashCapacity.OnValueChanged -= SetupSlider;
            gameValues.FuelTrash.OnValueChanged -= UpdateUI;
            gameValues.FuelTrashCapacity.OnValueChanged -= SetupSlider;
            gameValues.NuclearTrash.OnValueChanged -= UpdateUI;
            gameValues.NuclearTrashCapacity.OnValueChanged -= SetupSlider;
        }

        private void UpdateUI(float trash = 0f)
        {
            _statusText.text = MakeStatusText();
            // DOTween animates the slider to the current amount over 0.2 seconds with a cubic
            // ease-out instead of jumping there.
            _slider.DOValue(GetCurrentTrash(), 0.2f).SetEase(Ease.OutCubic);
        }

        private void SetupSlider(float trash = 0f)
        {
            // The range is set before the value because a Unity Slider clamps its value to the
            // current min and max.
            _slider.minValue = 0f;
            _slider.maxValue = GetTrashCapacity();
            _slider.value = GetCurrentTrash();

            UpdateUI();
        }

        private string MakeStatusText()
        {
            // The 0 format rounds to whole numbers; e.g. 12.6 of 50 reads "13 / 50" followed by
            // the unit.
            return $"{GetCurrentTrash():0}" + " / " + $"{GetTrashCapacity():0}" + " " + GetTrashUnit();
        }

        private TrashType GetTrashType(RecyclingBuilding recyclingBuilding)
        {
            // The type checks run in order, so a building that matches neither falls back to
            // DISPOSED.
            if (recyclingBuilding is TrashBurnFactory)
            {
                return TrashType.FUEL;
            }

            if (recyclingBuilding is AtomicTrashDepony)
            {
                return TrashType.NUCLEAR;
            }

            return TrashType.DISPOSED;
        }

        private string GetTrashUnit()
        {
            // Nuclear trash has its own unit text; the other two types share trashUnit.
            if (_trashType == TrashType.NUCLEAR)
            {
                return TranslationManager.Instance.GetTranslation("atomicTrashUnit");
            }
            return TranslationManager.Instance.GetTranslation("trashUnit");
        }

        private float GetCurrentTrash()
        {
            var gameValues = GameManager.Instance.GameValues;
            switch (_trashType)
            {
                case TrashType.DISPOSED:
                    return gameValues.DisposedTrash.Value;
                case TrashType.FUEL:
                    return gameValues.FuelTrash.Value;
                case TrashType.NUCLEAR:
                    return gameValues.NuclearTrash.Value;
                // Not reached for the three enum values; returns 0 as a fallback.
                default:
                    return 0f;
            }
        }

        private float GetTrashCapacity()
        {
            var gameValues = GameManager.Instance.GameValues;
            switch (_trashType)
            {
                case TrashType.DISPOSED:
                    return gameValues.DisposedTrashCapacity.GetValue();
                case TrashType.FUEL:
                    return gameValues.FuelTrashCapacity.GetValue();
                case TrashType.NUCLEAR:
                    return gameValues.NuclearTrashCapacity.GetValue();
                default:
                    return 0f;
            }
        }
    }
}
