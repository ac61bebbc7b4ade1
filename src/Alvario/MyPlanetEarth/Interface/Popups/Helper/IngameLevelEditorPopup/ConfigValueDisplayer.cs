/*
 * Binds one scenario config entry to a labelled input field, and writes every edit straight back
 * into the shared data object.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.IngameLevelEditorPopup
{
    public class ConfigValueDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TMP_InputField _inputField;

        private ScenarioConfigDataType _type;
        private ScenarioConfigData _data;

        public void Setup(ScenarioConfigDataType type, ScenarioConfigData data)
        {
            _type = type;
            _data = data;

            _nameText.text = ScenarioConfigData.GetTypeName(_type);

            // Listeners are removed before the text is set, so filling in the current value does
            // not write it back. It also stops a reused row from still writing into earlier data.
            _inputField.onValueChanged.RemoveAllListeners();
            _inputField.text = _data.GetStringValue(_type);
            _inputField.onValueChanged.AddListener(x => _data.SetValue(_type, x));
        }
    }
}
