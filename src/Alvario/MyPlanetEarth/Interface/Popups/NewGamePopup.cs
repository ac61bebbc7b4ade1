/*
 * Asks for a savegame name and starts a new scenario with it. Show empties the input field and
 * wires the button. SetSavegameName accepts a non-empty name that SavegameManager takes, and
 * StartLoading then hides the popup and starts a scenario if the current menu is a ScenarioMenu.
 * If the name is refused, an error text fades out over the field instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.Menu.Menus;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class NewGamePopup : BasePopup
    {
        [Header("NewGamePopup References")]
        [SerializeField] private TMP_InputField inputField = default;
        [SerializeField] private Button button = default;

        public override void Show(params object[] arguments)
        {
            base.Show(arguments);

            inputField.text = "";
            button.onClick.AddListener(SetSavegameName);
        }

        private void SetSavegameName()
        {
            // The check short-circuits on an empty name, so SetCurrentSavegameName is only called
            // when text is present. A false result from it is treated like an empty name.
            if (!string.IsNullOrEmpty(inputField.text) && SavegameManager.Instance.SetCurrentSavegameName(this.inputField.text))
            {
                StartLoading();
            }
            else
            {
                TextEffects.SpawnFadeOutText(inputField.GetComponent<RectTransform>(), "startGameError");
            }
        }

        private void StartLoading()
        {
            this.Hide();
            if(MenuManager.Instance.CurrentMenu is ScenarioMenu)
            {
                ((ScenarioMenu)MenuManager.Instance.CurrentMenu).StartNewScenario();
            }
        }
    }
}
