/*
 * Base for radial menus. On Start it registers with CircleMenuManager and hides itself. Show
 * raises OnShow, clears button listeners through Setup, activates the object and plays its "Show"
 * animation with a click sound. Hide detaches the parent transform and raises OnHide before
 * deactivating the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.GUI.CircleMenus
{
    public class BaseCircleMenu : MonoBehaviour
    {
        [Header("BaseCircleMenu Runtimevalues")]
        [SerializeField] private List<Button> buttons = new List<Button>();

        public Action OnShow;
        public Action<BaseCircleMenu> OnHide;
        public List<Button> Buttons => buttons;

        protected virtual void Start()
        {
            CircleMenuManager.Instance.RegisterCircleMenu(this);
            Hide();
        }

        /// <summary>
        /// Only clears listeners; derived menus override it to add their own.
        /// </summary>
        public virtual void Setup(bool addButtons = false)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].onClick.RemoveAllListeners();
            }
        }

        public virtual void Show()
        {
            OnShow?.Invoke();
            Setup();
            gameObject.SetActive(true);
            GetComponent<Animation>().Play("Show");
            if (SoundManager.Instance)
            {
                SoundManager.Instance.PlayButtonClick();
            }
        }

        public virtual void Hide()
        {
            // Moves the parent transform to the scene root, not this object.
            transform.parent.SetParent(null);
            OnHide?.Invoke(this);
            gameObject.SetActive(false);
        }

        
    }
}
