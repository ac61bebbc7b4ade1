using System;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Pins;

namespace Alvario.MyPlanetEarth.Interface
{
    /// <summary>
    /// Represents a pin in the game world used for interaction and visualization of game mechanics.
    /// </summary>
    /// <remarks>
    /// This class is responsible for managing the display and behavior of pins within the game. 
    /// Each pin can have different types, determining its interaction patterns, such as requiring a click or displaying a timer.
    /// Pins are typically associated with specific events or resources in the game, allowing players to interact with them to trigger actions or view information.
    /// </remarks>
    public class Pin : BasePin
    {
        [Header("Pin References")]
        [SerializeField] private Image pinImage;
        public enum PinType { ClickPin, TimerPin }
        public Action<Pin> OnPinDestroyed;

        /// <summary>
        /// Sets up the pin with the specified sprite path and callback actions for destroy and click events.
        /// </summary>
        /// <param name="spritePath">The resource path to the sprite to be used for the pin's visual representation.</param>
        /// <param name="destroyCallback">The action to be invoked when the pin is destroyed.</param>
        /// <param name="clickCallback">The action to be invoked when the pin is clicked.</param>
        public void Setup(string spritePath, Action destroyCallback, Action clickCallback)
        {
            ResourceManager.Instance.LoadRessource<Sprite>(spritePath).OnDone += (sprite) =>
            {
                pinImage.sprite = sprite.Asset;
            };
            if (GameOverManager.Instance.StateOfGame != GameOverManager.GameState.OnGoing)
            {
                DisablePinInteractivity();
            }
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() => { OnPinClicked(clickCallback, destroyCallback); });
        }

        private void OnPinClicked(Action clickCallback, Action destroyCallback)
        {
            SoundManager.Instance.PlayGetRessourceButtonPress();
            if (clickCallback != null)
            {
                clickCallback();
            }
            DestroyPin(destroyCallback);
        }

        public override void Destroy()
        {
            Button.interactable = false;
            base.Destroy();
        }

        /// <summary>
        /// Called when a pin is destroyed.
        /// </summary>
        /// <param name="destroyCallback">An action to be invoked when the pin is destroyed. Default is null.</param>
        public void DestroyPin(Action destroyCallback = null)
        {
            if (destroyCallback != null)
            {
                destroyCallback();
            }
            Destroy();
        }
    }
}
