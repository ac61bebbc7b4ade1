/*
 * Keeps one ToolTipManager instance which, on its first Awake, spawns a shared canvas from a
 * prefab that survives scene loads, and lists the tooltip triggers passed to RegisterToolTip and
 * UnregisterToolTip.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Interface.ToolTips;

namespace Alvario.MyPlanetEarth.Manager
{
    /*
     * The ToolTipManager used to push all toolTips in one (separate) canvas.
     * This allows rendering the tooltip on top of everything.
     */
    public class ToolTipManager : MonoBehaviour
    {
        [Header("ToolTipManager Runtimevalues")]
        [SerializeField]
        List<BaseToolTipTrigger> registeredToolTipTriggers = new List<BaseToolTipTrigger>();

        static ToolTipManager instance;

        [Header("ToolTipmanager References")]
        [SerializeField]
        Canvas canvasPrefab;

        [SerializeField]
        Canvas canvas;

        public static ToolTipManager Instance => instance;

        public Canvas Canvas => canvas;

        void Awake()
        {
            // The first manager to wake claims the static instance; a later one destroys only its
            // own component, not its GameObject.
            if (instance == null)
            {
                instance = this;
                // canvasPrefab must be assigned before Awake runs.
                canvas = Instantiate(canvasPrefab.gameObject).GetComponent<Canvas>();
                canvas.sortingOrder = (int)ToolTipRenderOrder.Back;
                // Only the canvas is kept across scene loads, not this manager's object.
                DontDestroyOnLoad(canvas.gameObject);
            }
            else
            {
                Destroy(this);
            }
        }
        
        public void RegisterToolTip(BaseToolTipTrigger toolTipTrigger)
        {
            // Duplicates are not checked, so a trigger added twice stays listed after one
            // unregister.
            registeredToolTipTriggers.Add(toolTipTrigger);
        }

        public void UnregisterToolTip(BaseToolTipTrigger toolTipTrigger)
        {
            registeredToolTipTriggers.Remove(toolTipTrigger);
        }
    }
}
