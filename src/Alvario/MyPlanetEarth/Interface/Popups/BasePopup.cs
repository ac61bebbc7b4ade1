using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    /// <summary>
    /// This class serves as the base for all popup elements, like building-, shop- and upgrade popups.
    /// </summary>
    public class BasePopup : MonoBehaviour
    {
        [Header("BasePopup References")]
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject window;
        [SerializeField] private PopupBackground popupBackground;
        protected Button CloseButton => closeButton;

        /// <summary>
        /// Shows the popup and calls the setup method.
        /// </summary>
        public virtual void Show(params object[] arguments)
        {
            gameObject.SetActive(true);
            Setup(arguments);
            window.transform.localScale = Vector3.zero;
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, popupBackground.FadeIn());
            sequence.Insert(0, window.transform.DOScale(1, .2f));
            if(closeButton != null)
            {
                closeButton.onClick.AddListener(OnClose);
            }
        }

        public virtual void Hide()
        {
            PopupManager.Instance.RemovePopup(this);
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, popupBackground.FadeOut());
            sequence.Insert(0, window.transform.DOScale(0, .2f));
            sequence.OnComplete(() => Destroy(gameObject));
        }

        /// <summary>
        /// Sets up the popup.
        /// </summary>
        /// <param name="arguments">The arguments for the popup element.</param>
        protected virtual void Setup(params object[] arguments)
        {

        }

        /// <summary>
        /// Gets an argument from an array of objects.
        /// </summary>
        /// <returns>The argument at the index.</returns>
        public static T GetArgument<T>(object[] arguments, int index)
        {
            if (index < arguments.Count())
            {
                object argument = arguments[index];
                if (argument is T)
                {
                    return (T)argument;
                }
            }
            return default;
        }
        
        /// <summary>
        /// Closes the popup.
        /// </summary>
        protected void OnClose()
        {
            SoundManager.Instance.PlayUICloseButton();
            Hide();
        }
    }
}
