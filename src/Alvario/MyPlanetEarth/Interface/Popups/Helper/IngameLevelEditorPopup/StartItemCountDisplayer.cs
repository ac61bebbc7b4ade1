/*
 * One row in the level editor for an item's start count, showing the item's icon, a tooltip and an
 * input field holding the count. LoadResource fetches the row prefab asynchronously, and
 * StorableTemplate stays null until Setup has run on the instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.ToolTips;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.IngameLevelEditorPopup
{
    public class StartItemCountDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private HoverToolTipTrigger _toolTipTrigger;

        private StorableTemplate _storableTemplate;

        /// <summary>
        /// Text that does not parse as an int reads as 0 instead of throwing. That covers an empty
        /// field, "12a", or a number beyond int range.
        /// </summary>
        public int Value => int.TryParse(_inputField.text, out int value) ? value : 0;

        public StorableTemplate StorableTemplate => _storableTemplate;

        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>(
                "Interface/Popups/Helper/IngameLevelEditorPopup/StartItemCountDisplayer.prefab");
        }

        public void Setup(StorableTemplate storableTemplate, int value)
        {
            _storableTemplate = storableTemplate;

            IconLoader.LoadItemIcon(_storableTemplate, _icon);

            _toolTipTrigger.TranslationKey = _storableTemplate.Name;
            _inputField.text = value.ToString();
        }
    }
}
