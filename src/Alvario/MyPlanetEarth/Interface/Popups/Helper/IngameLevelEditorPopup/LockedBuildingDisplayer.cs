/*
 * One row in the level editor's building list, showing a building's icon, a tooltip and a toggle
 * that is read and set through Value. LoadResource fetches the row prefab asynchronously, and the
 * caller instantiates it. Setup must then run before BuildingsTemplate is read, because the
 * template stays null until Setup stores it.
 */
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.ToolTips;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.IngameLevelEditorPopup
{
    public class LockedBuildingDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image _icon;
        [SerializeField] private Toggle _toggle;
        [SerializeField] private HoverToolTipTrigger _toolTipTrigger;

        private BuildingsTemplate _buildingsTemplate;

        public bool Value
        {
            // Reads the toggle live, so Value reflects any clicks the user made after Setup.
            get => _toggle.isOn;
            set => _toggle.isOn = value;
        }

        public BuildingsTemplate BuildingsTemplate => _buildingsTemplate;

        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>(
                "Interface/Popups/Helper/IngameLevelEditorPopup/LockedBuildingDisplayer.prefab");
        }

        public void Setup(BuildingsTemplate buildingsTemplate, bool value)
        {
            _buildingsTemplate = buildingsTemplate;

            IconLoader.LoadBuildingIcon(_buildingsTemplate, _icon);

            _toolTipTrigger.TranslationKey = _buildingsTemplate.Name;
            _toggle.isOn = value;
        }
    }
}
