/*
 * Base class for a tab button in a PageTabGroup. Setup stores the group and hooks the button's
 * click. A click reports the tab to its group, which calls ShowPage. ShowPage clears the content
 * area and spawns a fresh page from the prefab with the given arguments. Subclasses override Setup
 * to hide themselves and override ShowPage to pass their own arguments.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Manager;
    using Utility;

    public class PageTab : MonoBehaviour
    {
        [SerializeField] private PopupContentPage _pagePrefab;
        [SerializeField] private Button _button;

        private PageTabGroup _group;
        private PopupContentPage _page;

        public virtual void Setup(PageTabGroup group, params object[] arguments)
        {
            // Without a group, no listener is added and the tab does nothing when clicked.
            if (group == null)
            {
                return;
            }
            _group = group;
            _button.onClick.AddListener(OnTabSelected);
        }

        public virtual void ShowPage(Transform content, params object[] arguments)
        {
            // The old content is cleared before the prefab check, so a tab without a prefab leaves
            // the area empty.
            content.ClearContent();
            if (_pagePrefab == null)
            {
                return;
            }
            _page = Instantiate(_pagePrefab, content);
            _page.Setup(arguments);
        }

        /// <summary>
        /// This checks the prefab's type, so it works before any page has been spawned.
        /// </summary>
        public bool HasPage<T>() where T : PopupContentPage
        {
            return _pagePrefab != null && _pagePrefab is T;
        }

        public T GetPage<T>() where T : PopupContentPage
        {
            // Returns null if no page has been spawned yet or if the spawned page is not a T.
            return _page != null ? _page as T : null;
        }

        public void SetColor(Color color)
        {
            _button.image.color = color;
        }

        private void OnTabSelected()
        {
            // The group sets the tab colours and shows the page; the sound plays after that.
            _group.OnTabSelected(this);
            SoundManager.Instance.PlayUISwitchTabInGame();
        }
    }
}
