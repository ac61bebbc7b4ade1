/*
 * Tracks the registered circle menus and which one is on screen. It shows a menu by its exact
 * runtime type and clears the current menu when that menu hides. Menus add themselves through
 * RegisterCircleMenu. The show methods subscribe SelfHide to the shown menu's OnHide, so
 * currentDisplayedMenu is reset whether the menu is hidden here or hides itself. Each shown menu's
 * parent is scaled by the current zoom factor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.GUI.CircleMenus;


namespace Alvario.MyPlanetEarth.Manager {
    public class CircleMenuManager : MonoBehaviour {
        
        [Header("CircleMenuManager Runtimevalues")]
        [SerializeField]
        private List<BaseCircleMenu> circleMenus = new List<BaseCircleMenu>();
        [SerializeField]
        private BaseCircleMenu currentDisplayedMenu;
        [SerializeField]
        private Canvas circleMenuCanvas;
        [SerializeField]
        private float zoomFactor = 1;

        private static CircleMenuManager instance;

        public Action<BaseCircleMenu> OnShowingMenu;

        public static CircleMenuManager Instance => instance;
        public Canvas CircleMenuCanvas => circleMenuCanvas;
        public BaseCircleMenu CurrentDisplayedMenu => currentDisplayedMenu;

        /// <summary>
        /// A second instance removes only this component and keeps the first. The canvas lookup
        /// needs an object tagged CircleMenuCanvas to exist.
        /// </summary>
        private void Awake() {
            if (instance == null) {
                instance = this;
                circleMenuCanvas = GameObject.FindWithTag("CircleMenuCanvas").GetComponent<Canvas>();
            } else
                Destroy(this);
        }

        public void RegisterCircleMenu(BaseCircleMenu circleMenu) {
            circleMenus.Add(circleMenu);
        }

        public void UnregisterCircleMenu(BaseCircleMenu circleMenu) {
            circleMenus.Remove(circleMenu);
        }

        /// <summary>
        /// Matches GetType() exactly, so subclasses of the given type are not found. OnShowingMenu
        /// and Show run only when the found menu is not already displayed. Removing SelfHide before
        /// adding it keeps a single subscription however often this is called.
        /// </summary>
        public BaseCircleMenu FindCircleMenuOfType(Type type) {
            BaseCircleMenu circleMenu = circleMenus.Find(x => x.GetType() == type);

            if (currentDisplayedMenu != circleMenu) {
                OnShowingMenu?.Invoke(circleMenu);
                circleMenu.Show();
            }
            currentDisplayedMenu = circleMenu;
            currentDisplayedMenu.OnHide -= SelfHide;
            currentDisplayedMenu.OnHide += SelfHide;
            currentDisplayedMenu.transform.parent.localScale = Vector3.one * zoomFactor;
            
            return circleMenu;
        }

        /// <summary>
        /// Unlike FindCircleMenuOfType, this calls Show even for the menu already displayed, and it
        /// does not raise OnShowingMenu.
        /// </summary>
        public T ShowCircleMenu<T>() where T : BaseCircleMenu {
            BaseCircleMenu circleMenu = circleMenus.Find(x => x.GetType() == typeof(T));
            circleMenu.Show();
            currentDisplayedMenu = circleMenu;
            currentDisplayedMenu.OnHide -= SelfHide;
            currentDisplayedMenu.OnHide += SelfHide;
            currentDisplayedMenu.transform.parent.localScale = Vector3.one * zoomFactor;
            return (T)circleMenu;
        }

        /// <summary>
        /// SelfHide is removed before Hide is called, so it does not run during this hide.
        /// </summary>
        public void HideCurrentMenu() {
            if (currentDisplayedMenu != null) {
                currentDisplayedMenu.OnHide -= SelfHide;
                currentDisplayedMenu.Hide();
                currentDisplayedMenu = null;
            }
        }

        private void SelfHide(BaseCircleMenu baseCircleMenu) {
            baseCircleMenu.OnHide -= SelfHide;
            this.currentDisplayedMenu = null;
        }

        /// <summary>
        /// The new factor takes effect only the next time a menu is shown.
        /// </summary>
        public void SetZoomFactor(float zoomFactor)
        {
            this.zoomFactor = zoomFactor;
        }
    }
}
