/*
 * A map pin that registers with PinManager on Start and follows its global show and hide events,
 * playing the "PinAppear" or "PinDisappear" clip. OnDestroy, or an earlier call to Destroy,
 * unregisters the pin and unsubscribes its handlers. The isShown flag makes Show and Hide play a
 * clip only when the state actually changes. While disabled is set, both calls return at once, so
 * the pin keeps its current visibility until Enable is called.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Pins
{
    public class BasePin : MonoBehaviour
    {
        public Animation Animator => animator;

        [Header("BasePin References")]

        [SerializeField]
        private Animation animator;

        [Header("BasePin Runtimevalues")]

        [SerializeField]
        private bool isShown;
        
        [SerializeField]
        private bool disabled;

        [SerializeField]
        private Button button;
        
        public bool IsShown
        {
            get => isShown;
            set => isShown = value;
        }
        public Button Button { get => button; set => button = value; }

        /// <summary>
        /// Lets Destroy run only once, even if it is called again during the one-second delay.
        /// </summary>
        private bool markedDestroy = false;
        
        protected virtual void Start()
        {
            PinManager.Instance.RegisterPin(this);

            // A pin created while the manager is hiding starts collapsed at scale zero, with no
            // clip played.
            if (PinManager.Instance.CurrentlyHidingPins)
            {
                transform.localScale = Vector3.zero;
                isShown = false;
            }
            else
            {
                Show();
            }
            
            PinManager.Instance.OnShow += Show;
            PinManager.Instance.OnHide += Hide;
        }

        protected virtual void OnDestroy()
        {
            PinManager.Instance.Unregister(this);
            
            PinManager.Instance.OnShow -= Show;
            PinManager.Instance.OnHide -= Hide;
        }

        public virtual void Show()
        {
            if (disabled) return;
            
            if (!isShown) animator.Play("PinAppear");

            isShown = true;
        }

        public virtual void Hide()
        {
            if (disabled) return;
            
            if (isShown) animator.Play("PinDisappear");

            isShown = false;
        }

        public void Disable()
        {
            disabled = true;
        }

        public void Enable()
        {
            disabled = false;
        }

        public void DisablePinInteractivity()
        {
            // Checks that a button is assigned first, because pins without one are allowed here.
            if(button) button.interactable = false;
        }
        
        public void EnablePinInteractivity()
        {
            button.interactable = true;
        }
        
        public virtual void Destroy()
        {
            if(!markedDestroy)
            {
                PinManager.Instance.Unregister(this);
            
                PinManager.Instance.OnShow -= Show;
                PinManager.Instance.OnHide -= Hide;

                markedDestroy = true;
                
                // Hiding before the delayed destroy gives the disappear clip one second to play
                // before the object is removed.
                Hide(); 
                
                Destroy(gameObject, 1f);
            }
        }
    }
}
