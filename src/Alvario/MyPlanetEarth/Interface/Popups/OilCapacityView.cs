/*
 * Shows an oil platform's stored oil against a fixed capacity as a slider and a "current /
 * capacity unit" text, and refreshes them each time the platform's resource process finishes.
 * Setup must run first: it stores the platform, sets the header, sizes and fills the slider, then
 * subscribes. OnDestroy reads the stored platform to unsubscribe. At zero oil the status turns the
 * negative color and the optional depleted label appears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Interactables;
    using Interactables.Buildings.ResourceBuildings;
    using Manager;
    using TMPro;
    using Utility;

    public class OilCapacityView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _headerText;

        [SerializeField] private TMP_Text _statusText;

        [SerializeField] private TMP_Text _depletedText;

        [SerializeField] private Slider _slider;

        private OilPlatform _oilPlatform;

        public void Setup(OilPlatform oilPlatform)
        {
            _oilPlatform = oilPlatform;
            _headerText.text = TranslationManager.Instance.GetTranslation("OilCapacityView");
            SetupSlider();
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // UpdateUI's optional Process parameter lets it serve directly as this handler.
            _oilPlatform.ResourceBuildingProcess.OnFinish += UpdateUI;
        }

        private void OnDestroy()
        {
            _oilPlatform.ResourceBuildingProcess.OnFinish -= UpdateUI;
        }

        private void UpdateUI(Process process = null)
        {
            _statusText.text = MakeStatusText();
            _slider.DOValue(GetCurrentValue(), 0.2f).SetEase(Ease.OutCubic);
            // Zero or any negative amount counts as depleted.
            var isDepleted = GetCurrentValue() <= 0;
            // The depleted label is optional and may be unassigned.
            if (_depletedText != null)
            {
                _depletedText.gameObject.SetActive(isDepleted);
            }
            _statusText.color = isDepleted ? Colors.GetNegativeColor() : Colors.GetActivatedColor();
        }

        private void SetupSlider(float trash = 0)
        {
            _slider.minValue = 0;
            // The maximum is set before the value because the slider clamps its value to its
            // range.
            _slider.maxValue = GetCapacity();
            _slider.value = GetCurrentValue();
            UpdateUI();
        }

        private string MakeStatusText()
        {
            // The "0" format rounds to whole units, so 12.6 shows as 13.
            return GetCurrentValue().ToString("0") + " / " +
                   GetCapacity().ToString("0") + " " +
                   TranslationManager.Instance.GetTranslation("OilUnit");
        }

        private float GetCurrentValue()
        {
            return _oilPlatform.Oil;
        }

        private float GetCapacity()
        {
            return OilPlatform.OIL_CAPACITY;
        }
    }
}
