/*
 * Tracks the registered menus and which one is shown, and keeps a history list that StepBack reads
 * to reopen a menu. A menu is registered once and hidden right away, and LoadMenues later calls
 * Setup on each one. Handlers on each menu's OnHide and OnShow events move it to the end of the
 * history or remove it. ShowMenu hides the current menu before switching to the requested one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Interface.Menu;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class MenuManager : MonoBehaviour
    {
        public static MenuManager Instance
        {
            get;
            private set;
        }

        private readonly List<BaseMenu> menus = new List<BaseMenu>();
        private readonly List<BaseMenu> menuHistory = new List<BaseMenu>();

        private BaseMenu currentMenu;

        public BaseMenu CurrentMenu
        {
            get
            {
                return this.currentMenu;
            }
        }

        void Awake()
        {
            // Only the first instance to wake becomes Instance, and any later one throws instead
            // of replacing it.
            if (Instance == null) {
                Instance = this;
            }
            else {
                throw new DuplicateSingletonException();
            }
        }

        public void RegisterMenu(BaseMenu menu)
        {
            // The duplicate check compares references, so a repeated call only logs and does not
            // subscribe the handlers a second time.
            if (this.menus.Find((x) => x == menu) == null) {
                this.menus.Add(menu);
                menu.OnHide += this.AddToHistory;
                menu.OnShow += this.RemoveFromHistory;
                menu.Hide(true);
                Debug.Log($"Registered Menu: {menu}");
            }
            else {
                Debug.Log($"Menu {menu.GetType().Name} is already registered");
            }
        }

        public void UnregisterMenu(BaseMenu menu) {
            if(this.menus.Contains(menu)) {
                this.menus.Remove(menu);
                this.menuHistory.Remove(menu);
            }
        }

        public void LoadMenues() {
            foreach (var menu in this.menus) {
                menu.Setup();
            }
        }

        private void AddToHistory(BaseMenu menu)
        {
            // Removing before adding keeps each menu in the history once, ordered by its latest
            // hide: hiding A, then B, then A gives [B, A].
            if (this.menuHistory.Contains(menu)) {
                this.menuHistory.Remove(menu);
            }

            this.menuHistory.Add(menu);
        }

        private void RemoveFromHistory(BaseMenu menu)
        {
            if (this.menuHistory.Contains(menu)) {
                this.menuHistory.Remove(menu);
            }
        }

        public void ShowMenu<T>() where T : BaseMenu
        {
            if (this.currentMenu != null) {
                this.currentMenu.Hide(dontAddToHistory: false);
            }

            // The match is on the exact type, unlike GetMenu, which also accepts subclasses of T;
            // if no menu matches, Find returns null.
            this.currentMenu = this.menus.Find(x => x.GetType() == typeof(T));
            this.currentMenu.Show();
        }

        public T GetMenu<T>() where T : BaseMenu
        {
            return this.menus.FirstOrDefault(x => x is T) as T;
        }

        public void StepBack()
        {
            // This needs a current menu and a non-empty history, because Last throws on an empty
            // list.
            this.currentMenu.Hide(dontAddToHistory: true);
            this.currentMenu = this.menuHistory.Last();
            this.currentMenu.Show();
        }
    }
}
