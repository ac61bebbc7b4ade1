// Stand-in for UnityEngine.EventSystems.EventSystem: selection, and the player's pointer (hover, press, release and click) delivered to handlers; no raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private static GameObject s_PointerOver;
        private static GameObject s_Pressed;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        protected override void OnDisable()
        {
            if (s_Current == this)
            {
                s_Current = null;
            }
            base.OnDisable();
        }

        public bool IsPointerOverGameObject()
        {
            return s_PointerOver != null && s_PointerOver.activeInHierarchy;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (IsPointerOverGameObject())
            {
                raycastResults.Add(new RaycastResult { gameObject = s_PointerOver });
            }
        }

        // Player hook: the pointer moves onto this user-interface object (null: off the user interface), sending exit/enter as Unity does.
        public static void Hover(GameObject target)
        {
            GameObject old = s_PointerOver != null ? s_PointerOver : null;
            if (old == target)
            {
                return;
            }
            Transform root = CommonRoot(old, target);
            var data = new PointerEventData(current);
            for (Transform t = old != null ? old.transform : null; t != null && t != root; t = t.parent)
            {
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
            s_PointerOver = target;
            for (Transform t = target != null ? target.transform : null; t != null && t != root; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
        }

        // Player hook: a left click on this user-interface object, as Unity delivers it: enter, down, up and click to the
        // nearest object up the hierarchy that handles them (a Selectable handles down, Button and Toggle clicks). False (and no hover) if none does.
        public static bool Click(GameObject target)
        {
            // The click lands on the object's centre: its position, in screen units on an overlay canvas.
            Vector2 position = target != null ? target.transform.position : Vector3.zero;
            if (!Press(target, position))
            {
                return false;
            }
            Release(target, position);
            return true;
        }

        // Player hook: the left button goes down at this screen point over this user-interface object: enter and down to
        // the nearest object up the hierarchy that handles them. False (and no hover) if no object there handles down or click.
        public static bool Press(GameObject target, Vector2 position)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            GameObject downHandler = Handler<IPointerDownHandler>(target);
            GameObject clickHandler = Handler<IPointerClickHandler>(target);
            if (downHandler == null && clickHandler == null)
            {
                return false;
            }
            Hover(target);
            var data = new PointerEventData(current) { position = position };
            s_Pressed = downHandler != null ? downHandler : clickHandler;
            if (downHandler != null)
            {
                Execute<IPointerDownHandler>(downHandler, h => h.OnPointerDown(data));
            }
            return true;
        }

        // Player hook: the left button goes up at this screen point over this object (null: off the user interface): a click
        // to the pressed object when it is the nearest click handler up from there.
        public static void Release(GameObject target, Vector2 position)
        {
            GameObject press = s_Pressed;
            s_Pressed = null;
            if (press != null && target != null && Handler<IPointerClickHandler>(target) == press)
            {
                var data = new PointerEventData(current) { position = position };
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            }
        }

        private static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform t = a.transform; t != null; t = t.parent)
            {
                for (Transform u = b.transform; u != null; u = u.parent)
                {
                    if (t == u)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        private static void Execute<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
        {
            foreach (T handler in Handlers<T>(go))
            {
                // As Unity's ExecuteEvents: a handler's exception is logged and the event goes on.
                try
                {
                    call(handler);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
