using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Utility class for managing button behavior and state in the MyPlanetEarth game.
    /// Handles game over states, button disabling/enabling, and text updates.
    /// </summary>
    public static class ButtonUtility
    {
        /// <summary>
        /// Configures a button to display appropriate game over message when clicked.
        /// </summary>
        /// <param name="button">The Unity UI button to modify.</param>
        public static void HandleGameOver(this Button button)
        {
            if (button == null)
            {
                return;
            }

            if (GameOverManager.Instance.IsGameOver())
            {
                var buttonText = button.GetComponentInChildren<TMPro.TMP_Text>();
                if (buttonText == null)
                {
                    return;
                }

                button.onClick.RemoveAllListeners();
                var messageKey = GameOverManager.Instance.IsGameLost() ? "buttonGameOverMessage" : "buttonGameWonMessage";
                button.onClick.AddListener(() => DisplayButtonMessage(button, messageKey));

                buttonText.color = Colors.GetDeactivatedColor();
            }
        }

        /// <summary>
        /// Disables a button's functionality while maintaining visual state.
        /// </summary>
        /// <param name="button">The Unity UI button to disable.</param>
        /// <param name="messageKey">Optional text to display when button is clicked while disabled.</param>
        public static void DisableButton(this Button button, string messageKey = null)
        {
            if (button == null)
            {
                return;
            }

            var buttonText = button.GetComponentInChildren<TMPro.TMP_Text>();
            if (buttonText == null)
            {
                return;
            }

            button.onClick.RemoveAllListeners();
            if (messageKey != null)
            {
                button.onClick.AddListener(() => DisplayButtonMessage(button, messageKey));
            }

            buttonText.color = Colors.GetDeactivatedColor();
        }

        /// <summary>
        /// Removes the button's click listeners and resets its text to the activated color.
        /// </summary>
        /// <param name="button">The button instance to enable.</param>
        public static void EnableButton(this Button button)
        {
            if (button == null)
            {
                return;
            }

            var buttonText = button.GetComponentInChildren<TMPro.TMP_Text>();
            if (buttonText == null)
            {
                return;
            }

            button.onClick.RemoveAllListeners();
            buttonText.color = Colors.GetActivatedColor();
        }

        /// <summary>
        /// Updates the text label of a button.
        /// </summary>
        /// <param name="button">The button to update.</param>
        /// <param name="text">The new text to display on the button.</param>
        public static void SetButtonText(Button button, string text)
        {
            if (button == null)
            {
                return;
            }

            var buttonText = button.GetComponentInChildren<TMPro.TMP_Text>();
            if (buttonText == null)
            {
                return;
            }

            buttonText.text = text;
        }

        /// <summary>
        /// Displays an information message above the button when button is clicked while information message is activated.
        /// </summary>
        /// <param name="button">The button to display the message for.</param>
        /// <param name="messageKey">The key of the message to display.</param>
        private static void DisplayButtonMessage(Button button, string messageKey)
        {
            TextEffects.SpawnFadeOutText(button.GetComponent<UnityEngine.RectTransform>(), messageKey);
        }
    }
}
