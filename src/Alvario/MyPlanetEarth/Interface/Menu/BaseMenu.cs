/*
 * Base for menus that register with the menu manager for their lifetime. Showing activates the
 * object, runs the subclass's Setup and raises OnShow. Hiding deactivates it and raises OnHide
 * unless told to skip history.
 */
using System;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu
{
    public abstract class BaseMenu : MonoBehaviour
    {
        public event Action<BaseMenu> OnHide;
        public event Action<BaseMenu> OnShow;

        private void Start()
        {
            MenuManager.Instance.RegisterMenu(this);
        }

        private void OnDestroy()
        {
            MenuManager.Instance.UnregisterMenu(this);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            // Setup runs after activation and on every Show, so subclasses can refresh their
            // content each time the menu opens.
            Setup();
            
            OnShow?.Invoke(this);
        }
        
        public virtual void Hide(bool dontAddToHistory = false)
        {
            gameObject.SetActive(false);

            // With dontAddToHistory set, the menu is still deactivated, but OnHide listeners are
            // not told.
            if(dontAddToHistory) return;
            
            OnHide?.Invoke(this);
        }

        public abstract void Setup();
    }
}
