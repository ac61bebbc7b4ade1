/*
 * Shows a building's production intensity as an icon, a label and a background colour, or an
 * "unresearched" label when the intensity is NONE. Setup reads the intensity once into
 * _productionIntensity, then the three helpers switch on that cached value, so they must run after
 * it is set. The icon also depends on whether the building is a ResourceBuilding: those get plant
 * icons, and every other building gets animal icons.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ProductionModeBadge : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMPro.TMP_Text _text;
        [SerializeField] private Image _background;

        [SerializeField] private TMPro.TMP_Text _unresearchedText;

        [SerializeField] private Sprite _plantIntensiveIcon;
        [SerializeField] private Sprite _plantExtensiveIcon;
        [SerializeField] private Sprite _animalIntensiveIcon;
        [SerializeField] private Sprite _animalExtensiveIcon;

        [SerializeField] private Color _intensiveColor;
        [SerializeField] private Color _extensiveColor;
        [SerializeField] private Color _unresearchedColor;

        /// <summary>
        /// Cached by Setup and read by every helper below.
        /// </summary>
        private ProductionIntensity _productionIntensity;

        public void Setup(Building building)
        {
            _productionIntensity = building.GetProductionIntensity();

            SetupIcon(building);
            SetupText();
            SetupBackground();
            // The unresearched label is the only text shown for NONE, because SetupIcon and
            // SetupText hide their own objects in that case.
            _unresearchedText.gameObject.SetActive(_productionIntensity == ProductionIntensity.NONE);
        }

        /// <summary>
        /// NONE assigns no sprite and hides the icon object, so any earlier sprite stays on it
        /// unseen.
        /// </summary>
        private void SetupIcon(Building building)
        {
            switch (_productionIntensity)
            {
                case ProductionIntensity.INTENSIVE:
                    // For example, INTENSIVE on a ResourceBuilding gives the plant intensive icon,
                    // and on any other building the animal intensive icon.
                    _icon.sprite = building is ResourceBuilding ? _plantIntensiveIcon : _animalIntensiveIcon;
                    break;

                case ProductionIntensity.EXTENSIVE:
                    _icon.sprite = building is ResourceBuilding ? _plantExtensiveIcon : _animalExtensiveIcon;
                    break;
            }

            _icon.gameObject.SetActive(_productionIntensity != ProductionIntensity.NONE);
        }

        /// <summary>
        /// NONE leaves the text untouched and hides the label, since Setup shows _unresearchedText
        /// instead.
        /// </summary>
        private void SetupText()
        {
            switch (_productionIntensity)
            {
                case ProductionIntensity.INTENSIVE:
                    _text.text = TranslationManager.Instance.GetTranslation("Intensive");
                    break;

                case ProductionIntensity.EXTENSIVE:
                    _text.text = TranslationManager.Instance.GetTranslation("Extensive");
                    break;
            }
            _text.gameObject.SetActive(_productionIntensity != ProductionIntensity.NONE);
        }

        /// <summary>
        /// Unlike the icon and text, the background keeps showing for NONE and gets its own colour;
        /// any other value leaves the colour as it was.
        /// </summary>
        private void SetupBackground()
        {
            switch (_productionIntensity)
            {
                case ProductionIntensity.INTENSIVE:
                    _background.color = _intensiveColor;
                    break;

                case ProductionIntensity.EXTENSIVE :
                    _background.color = _extensiveColor;
                    break;

                case ProductionIntensity.NONE:
                    _background.color = _unresearchedColor;
                    break;

                default:
                    break;
            }
        }
    }
}
