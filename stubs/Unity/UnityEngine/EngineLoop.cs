// Stand-in for the Unity player loop: one fixed-step frame per Step (time, input, Start/Update, coroutines, LateUpdate, destroys).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static event Action BeforeFrame;

        public static event Action AfterUpdate;

        // Stand-ins with state of their own (tweens, input, ...) clear it here when Reset runs.
        internal static event Action Resetting;

        public static float FixedDeltaTime = 1f / 30f;

        private static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static List<Coroutine> s_coroutines = new List<Coroutine>();
        private static List<(Object obj, double due)> s_destroys = new List<(Object, double)>();
        private static GameObject s_mouseTarget;

        internal static void Register(MonoBehaviour mb)
        {
            int i = s_behaviours.Count;
            while (i > 0 && s_behaviours[i - 1].m_order > mb.m_order)
            {
                i--;
            }
            s_behaviours.Insert(i, mb);
        }

        internal static void AddCoroutine(Coroutine c) => s_coroutines.Add(c);

        internal static void ScheduleDestroy(Object obj, float t) => s_destroys.Add((obj, Time.s_time + t));

        public static void Step()
        {
            // Every Step advances game time by exactly FixedDeltaTime, whatever wall-clock time
            // has passed. Unity's frames follow real elapsed time.
            Time.Advance(FixedDeltaTime);
            SceneManager.RunPending();
            Raise(BeforeFrame);
            SendMouseEvents();
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_started && mb.m_enabledCalled && !mb.m_destroyed)
                {
                    mb.RunStart();
                }
            }
            // Only Update and LateUpdate are sent on each step. Unlike Unity's player loop,
            // FixedUpdate is never sent to any behaviour here.
            Call(all, "Update");
            RunCoroutines(false);
            Raise(AfterUpdate);
            Call(all, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // Application.Quit uses it: sends OnApplicationQuit to every live behaviour.
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed)
                {
                    mb.Send("OnApplicationQuit");
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in new List<GameObject>(GameObject.Live()))
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in new List<GameObject>(GameObject.Live()))
            {
                Kill(go);
            }
            GameObject.ResetAll();
            s_behaviours = new List<MonoBehaviour>();
            s_coroutines = new List<Coroutine>();
            s_destroys = new List<(Object, double)>();
            s_mouseTarget = null;
            FixedDeltaTime = 1f / 30f;
            Time.Clear();
            SceneManager.Clear();
            Raise(Resetting);
        }

        private static void Raise(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Only the left button is handled, and only through a ray from Camera.main. OnMouseDown,
        /// OnMouseDrag and OnMouseUp are sent here, but Unity's OnMouseEnter, OnMouseOver,
        /// OnMouseExit and OnMouseUpAsButton are never sent.
        /// </summary>
        private static void SendMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                s_mouseTarget = cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
                if (s_mouseTarget)
                {
                    s_mouseTarget.SendMessage("OnMouseDown");
                }
            }
            else if (s_mouseTarget && Input.GetMouseButton(0))
            {
                s_mouseTarget.SendMessage("OnMouseDrag");
            }
            if (s_mouseTarget && Input.GetMouseButtonUp(0))
            {
                s_mouseTarget.SendMessage("OnMouseUp");
                s_mouseTarget = null;
            }
        }

        private static void Call(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_started && mb.m_enabledCalled && !mb.m_destroyed && mb.Has(message))
                {
                    mb.Send(message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && (endOfFrame ? c.m_wait == Coroutine.Wait.EndOfFrame : c.Ready))
                {
                    c.Advance();
                }
            }
        }

        private static void RunDestroys()
        {
            for (int round = 0; round < 16 && s_destroys.Count > 0; round++)
            {
                List<(Object obj, double due)> due = s_destroys.FindAll(d => d.due <= Time.s_time);
                if (due.Count == 0)
                {
                    return;
                }
                s_destroys.RemoveAll(d => d.due <= Time.s_time);
                foreach ((Object obj, double _) in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Disable(go);
                Transform p = go.transform.m_parent;
                Kill(go);
                p?.m_children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_awoken)
                    {
                        mb.Send("OnDestroy");
                    }
                }
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_enabledCalled)
            {
                mb.m_enabledCalled = false;
                mb.Send("OnDisable");
            }
            mb.StopAllCoroutines();
        }

        private static void Disable(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Disable(child.m_gameObject);
            }
        }

        private static void Kill(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                {
                    mb.Send("OnDestroy");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Kill(child.m_gameObject);
            }
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            GameObject.Forget(go);
        }
    }
}
