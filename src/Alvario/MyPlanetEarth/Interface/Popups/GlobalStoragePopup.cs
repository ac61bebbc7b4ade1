/*
 * Sets up the storage popup's tab group and fills the header with the translated "Storage" text.
 */
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class GlobalStoragePopup : BasePopup {
		
		[SerializeField] protected PageTabGroup _pageTabGroup;
		[SerializeField] protected TMP_Text _header;

		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);
			
			_pageTabGroup.Setup();
			SetupHeader();
		}
		private void SetupHeader()
		{
			_header.text = TranslationManager.Instance.GetTranslation("Storage");
		}
	}
}
