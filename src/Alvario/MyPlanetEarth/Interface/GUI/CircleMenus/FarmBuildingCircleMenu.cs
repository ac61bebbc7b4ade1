/*
 * Adds an add-field button, which invokes OnAddField, to the building circle menu. Setup puts the
 * button into the shared Buttons list only when the list is empty, calls the base setup with true,
 * then wires the click callback and an optional click sound. Hide removes the button from the list
 * before the base hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Interface.GUI.CircleMenus
{
    public class FarmBuildingCircleMenu : BaseBuildingCircleMenu
    {
        [Header("FarmCircleMenu References")]
        [SerializeField] private Button addFieldButton;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly.
        /// </summary>
        public Action OnAddField;

        public Button AddFieldButton => addFieldButton;

        public override void Setup(bool addButtons = false)
        {
            if (Buttons.Count == 0)
            {
                Buttons.Add(AddFieldButton);
            }

            base.Setup(true);

            addFieldButton.onClick.RemoveAllListeners();
            addFieldButton.onClick.AddListener(() =>
            {
                OnAddField?.Invoke();
            });
            if (SoundManager.Instance)
            {
                addFieldButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }
        public override void Hide()
        {
            Buttons.Remove(AddFieldButton);
            base.Hide();
        }
    }
}
