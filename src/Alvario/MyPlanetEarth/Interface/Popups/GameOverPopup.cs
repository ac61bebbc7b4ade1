using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class GameOverPopup : BasePopup {
		
		/// <summary>
		/// Ends a game with a header that reads "GameOver!" in the lose colour or "Victory!" in the
		/// win colour, depending on GameOverManager. The back button hides the popup and returns to
		/// the planet menu.
		/// </summary>
		[SerializeField] private PageTabGroup _pageTabGroup;
		[SerializeField] private TMP_Text     _headerText;
		[SerializeField] private Image        _headerBackground;
		[SerializeField] private Button       _backButton;
		[SerializeField] private Color        _winColor;
		[SerializeField] private Color        _loseColor;

		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);
			
			_pageTabGroup.Setup();
			SetupHeader();

			_backButton.onClick.AddListener(HandleBackButton);
		}

		private void SetupHeader() {
			// Anything other than a lost game is shown as a victory.
			if (GameOverManager.Instance.IsGameLost())
			{
				_headerText.text = $"{TranslationManager.Instance.GetTranslation("GameOver")}!";
				_headerBackground.color = _loseColor;
			}
			else
			{
				_headerText.text = $"{TranslationManager.Instance.GetTranslation("Victory")}!";
				_headerBackground.color = _winColor;
			}
		}

		private void HandleBackButton() {
			// Clears the back button's listeners so the next Setup, which adds HandleBackButton
			// again, does not leave two handlers.
			_backButton.onClick.RemoveAllListeners();
			Hide();
			LevelManager.Instance.BackToPlanetMenu();
		}
	}
}
