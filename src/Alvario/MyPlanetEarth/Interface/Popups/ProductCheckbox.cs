/*
 * A checkbox row that shows one storable template's icon and tooltip and exposes its toggle state
 * as Value.
 */
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.ToolTips;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ProductCheckbox : MonoBehaviour
	{

        #region SERIALIZABLE FIELDS
        [Header("References")]
        [SerializeField] private Image  _icon;
        [SerializeField] private Toggle _toggle;
        #endregion

		private StorableTemplate _storableTemplate;


        #region PROPERTIES
        public bool Value
		{
			get => _toggle.isOn;
			set => _toggle.isOn = value;
		}

		/// <summary>
		/// Stays null until Setup has run.
		/// </summary>
		public StorableTemplate Template => _storableTemplate;
		#endregion


		#region PUBLIC METHODS
		/// <summary>
		/// Starts loading the checkbox prefab; callers create instances from the returned
		/// operation.
		/// </summary>
		public static AssetLoadOperation<GameObject> LoadResource()
		{
			return ResourceManager.Instance.LoadRessource<GameObject>(
				"Interface/Popups/Helper/IngameLevelEditorPopup/ProductCheckbox.prefab");
		}

		public void Setup(StorableTemplate storableTemplate, bool value)
		{
			_storableTemplate = storableTemplate;
			
			IconLoader.LoadItemIcon(_storableTemplate, _icon);
			
			// The tooltip key is the template's name, so a translation entry with that name is
			// needed.
			GetComponentInChildren<HoverToolTipTrigger>().TranslationKey = _storableTemplate.Name;
            _toggle.isOn = value;
		}
		#endregion
	}
}
