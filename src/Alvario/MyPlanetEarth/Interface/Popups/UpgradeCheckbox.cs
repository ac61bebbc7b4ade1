/*
 * A checkbox for one upgrade, technology, global upgrade or education program. Each public Setup
 * overload records the data and its UpgradeType, then shares a private Setup that loads the icon,
 * sets the tooltip and either locks the toggle or wires it. ToggleState sets the icon tint. When
 * the box changes, CheckDependencies walks the popup's checkboxes of the same type and updates
 * those whose required ids include this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Interface.ToolTips;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class UpgradeCheckbox : MonoBehaviour
	{
		private enum ToggleState
		{
			ENABLED,
			DISABLED,
			LOCKED
		}
		

        #region SERIALIZABLE FIELDS
        [Header("References")]
        [SerializeField] private Image  _icon;
        [SerializeField] private Toggle _toggle;
        #endregion

		private UpgradeViewData _data;
		private IngameLevelEditorPopup _popup;
		private UpgradeType _type;
		/// <summary>
		/// Starts as ENABLED, the enum's first member, until SetToggleState changes it.
		/// </summary>
		private ToggleState _state;
		/// <summary>
		/// Filled in SetupColors on each Setup; HandleStateChange reads it, so it must be set up
		/// before any state change.
		/// </summary>
		private readonly Dictionary<ToggleState, Color> _toggleColors = new();


        #region PROPERTIES
        public bool Value
		{
			get => _toggle.isOn;
			set => _toggle.isOn = value;
		}
		public UpgradeViewData Data => _data;
		#endregion


		#region PUBLIC METHODS
		public static AssetLoadOperation<GameObject> LoadResource()
		{
			return ResourceManager.Instance.LoadRessource<GameObject>(
				"Interface/Popups/Helper/IngameLevelEditorPopup/UpgradeCheckbox.prefab");
		}

		public void Setup(IngameLevelEditorPopup popup, UpgradesTemplate upgradesTemplate, bool value)
		{
			_data = new UpgradeViewData(null, upgradesTemplate);
			_type = UpgradeType.BUILDING_UPGRADE;
			_popup = popup;
			Setup(value);
		}

		public void Setup(IngameLevelEditorPopup popup, TechnologiesTemplate technologiesTemplate, bool value)
		{
			_data = new UpgradeViewData(technologiesTemplate);
			_type = UpgradeType.TECHNOLOGY;
			_popup = popup;
			Setup(value);
		}

		public void Setup(IngameLevelEditorPopup popup, GlobalUpgradesTemplate globalUpgradesTemplate, bool value)
		{
			_data = new UpgradeViewData(globalUpgradesTemplate);
			_type = UpgradeType.GLOBAL_UPGRADE;
			_popup = popup;
			Setup(value);
		}

		public void Setup(IngameLevelEditorPopup popup, EducationProgramTemplate educationProgramTemplate, bool value)
		{
			_data = new UpgradeViewData(educationProgramTemplate);
			_type = UpgradeType.EDUCATION_PROGRAM;
			_popup = popup;
			Setup(value);
		}

		private void Setup(bool value)
		{
			SetupColors();
			// The callback checks _icon because the checkbox may have been destroyed before the
			// icon finishes loading.
			IconLoader.LoadTechnologyIcon(_data.Template).OnDone += (x) =>
			{
				if (_icon != null)
					_icon.overrideSprite = x.Asset;
			};

			GetComponentInChildren<HoverToolTipTrigger>().Text = _data.DisplayName;

			// A disabled feature is locked on and has no listeners, so it never takes part in
			// dependency updates from its own toggle.
			if (IsFeatureDisabled())
			{
				LockToggle();
			}
			else
			{
				_toggle.isOn = value;
				// Applies the initial tint before the listeners are added, so setting the first
				// value does not run CheckDependencies.
				HandleStateChange(Value);
				_toggle.onValueChanged.AddListener(HandleStateChange);
				_toggle.onValueChanged.AddListener(CheckDependencies);
			}
		}
		
		public void LockToggle()
		{
			SetToggleState(ToggleState.LOCKED);
			// Set after the LOCKED state so that HandleStateChange keeps the dark locked tint
			// instead of white.
			_toggle.isOn = true;
			_toggle.interactable = false;
		}

		public void EnableToggle(bool value)
		{
			// Keeps a locked checkbox locked when CheckDependencies tries to enable or disable it.
			if (IsFeatureDisabled())
			{
				return;
			}
			
			SetToggleState(value ? ToggleState.ENABLED : ToggleState.DISABLED);
			_toggle.interactable = value;
		}

		/// <summary>
		/// Turning this box on also turns on each dependent box of the same type and makes it
		/// non-interactive. Turning it off only makes dependents interactive again and leaves their
		/// values as they are. Setting a dependent's Value fires its own listeners when the value
		/// changes, so the update can cascade down a chain of requirements.
		/// </summary>
		public void CheckDependencies(bool value)
		{
			foreach (var checkbox in _popup.GetUpgradeCheckboxes(_type))
			{
				if (checkbox.Data.RequiredUpgradeIds.Contains(_data.Id))
				{
					if (value)
						checkbox.Value = value;
					checkbox.EnableToggle(!value);
				}
			}
		}
		#endregion


		#region PRIVATE METHODS
		/// <summary>
		/// Only building upgrades and education programs can be disabled; other types, or missing
		/// data, count as enabled.
		/// </summary>
		private bool IsFeatureDisabled()
		{
			if (_data == null)
			{
				return false;
			}

			if (_type == UpgradeType.BUILDING_UPGRADE && !EnabledFeatures.IsUpgradeEnabled(_data.Template as UpgradesTemplate))
			{
				return true;
			}

			return _type == UpgradeType.EDUCATION_PROGRAM && !EnabledFeatures.IsEducationProgramEnabled(_data.Template as EducationProgramTemplate);
		}
		
		private void SetupColors()
		{
			_toggleColors[ToggleState.ENABLED] = new Color(0.3f, 1, 0.3f, 1);
			_toggleColors[ToggleState.DISABLED] = new Color(0.8f, 0.3f, 0.3f, 1);
			_toggleColors[ToggleState.LOCKED] = new Color(0.1f, 0.1f, 0.1f, 1);
		}

		/// <summary>
		/// LOCKED and DISABLED always show their tint. ENABLED shows white when checked and green
		/// when unchecked.
		/// </summary>
		private void HandleStateChange(bool value = false)
		{
			if (_state == ToggleState.LOCKED || _state == ToggleState.DISABLED)
			{
				_icon.color = _toggleColors[_state];
			}
			else
			{
				_icon.color = value ? Color .white : _toggleColors[_state];
			}

		}

		private void SetToggleState(ToggleState state)
		{
			_state = state;
			HandleStateChange(Value);
		}
		#endregion
	}
}
