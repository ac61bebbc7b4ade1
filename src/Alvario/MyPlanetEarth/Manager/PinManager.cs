/*
 * Keeps one scene-wide list of registered pins and tracks whether pins are currently hidden. Show
 * and hide requests are broadcast through the OnShow and OnHide events to whoever subscribed.
 * Interactivity changes are instead applied directly to each registered pin. Awake sets the static
 * instance, and a second instance throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JaldaVex;
using Alvario.Extensions;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Manager
{
	public class PinManager : MonoBehaviour
	{
		private static PinManager instance;
		public List<BasePin> RegisteredPins { get; private set; } = new List<BasePin>();
		/// <summary>
		/// Starts true, so pins count as hidden until ShowAllPins first runs.
		/// </summary>
		public bool CurrentlyHidingPins { get; private set; } = true;

		public Transform PinCanvas;
		public static PinManager Instance => instance;

        public event Action OnShow;
        public event Action OnHide;

        void Awake()
		{
			if (instance == null)
			{
				instance = this;
				return;

			}
			throw new DuplicateSingletonException();
		}

		public void RegisterPin(BasePin pin)
		{
			// Duplicate registrations are ignored, so each pin appears in the list at most once.
			if (RegisteredPins.Contains(pin)) return;

            RegisteredPins.Add(pin);
		}

		public void Unregister(BasePin pin)
		{
			RegisteredPins.Remove(pin);
		}

		public void ShowAllPins()
		{
			// Listeners run before the flag changes, so a handler reading CurrentlyHidingPins
			// still sees the previous state.
			OnShow?.Invoke();
			CurrentlyHidingPins = false;
		}
		
		public void HideAllPins()
		{
			OnHide?.Invoke();
			CurrentlyHidingPins = true;
		}

		public void DisableAllPins()
        {
            RegisteredPins.ForEach(x => x.DisablePinInteractivity());
        }

		public void EnableAllPins()
        {
			RegisteredPins.ForEach(x => x.EnablePinInteractivity());
		}
	}
}
