/*
 * Loads popup prefabs by type name, instantiates them under one persistent popup canvas and tracks
 * which popups are active. Once a popup is instantiated, the current input mode is paused and pins
 * are hidden. When all popups are hidden or the last one is removed, ResetInputMode unpauses the
 * mode and shows pins again, unless navigation mode is current or a sequence is running. ShowPopup
 * is asynchronous: the returned operation completes only when the resource load's OnDone callback
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.Extensions;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Manager
{
	public class PopupManager : MonoBehaviour
	{
		private static PopupManager instance;

		[Header("PopupManager References")]
		[SerializeField] private PopupCanvas popupCanvasPrefab;

		[Header("PopupManager Runtimevalues")]
		[SerializeField] private PopupCanvas popupCanvas;
        [SerializeField] private CanvasGroup popupCanvasGroup;
		[SerializeField] private List<BasePopup> activePopups = new List<BasePopup>();

		public static PopupManager Instance => instance;

		public PopupCanvas PopupCanvas => popupCanvas;
		public List<BasePopup> ActivePopups => activePopups;

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
				// The canvas is created once and marked DontDestroyOnLoad, so it and its popups
				// persist across scene loads.
				popupCanvas = Instantiate(popupCanvasPrefab);
                popupCanvasGroup = popupCanvas.gameObject.GetComponent<CanvasGroup>();
                DontDestroyOnLoad(popupCanvas.gameObject);
				return;

			}
			throw new DuplicateSingletonException();
		}

		public T GetOpenPopup<T>() where T : BasePopup
		{
			// The first active popup of type T wins; if none matches, the result is null.
			return (T) activePopups.FirstOrDefault(x => x is T);
		}

		public PopupLoadOperation ShowPopup<T>(params object[] arguments) where T : BasePopup
		{
			PopupLoadOperation operation = new PopupLoadOperation();
			// The prefab path comes from the class name, e.g. ShowPopup<QuestionPopup> loads
			// "Interface/Popups/QuestionPopup.prefab".
			ResourceManager.Instance.LoadRessource<GameObject>($"Interface/Popups/{typeof(T).Name}.prefab").OnDone += (asset) =>
			{
				BasePopup popup = Instantiate(asset.Asset, popupCanvas.transform).GetComponent<BasePopup>();
				activePopups.Add(popup);

				if (InputModeManager.Instance != null)
                {
					InputModeManager.Instance.PauseCurrentMode();
				}

				if (PinManager.Instance != null)
				{
					PinManager.Instance.HideAllPins();
				}
				
				// Show gets the arguments captured from the call, and the operation is notified
				// only after Show has run.
				popup.Show(arguments);
				operation.OnLoaded(popup);
			};

			return operation;
		}

		public void HidePopup<T>()
		{
			// Only the first popup of type T is hidden, and the list itself is not changed here.
			foreach (BasePopup popup in activePopups)
			{

				if (popup is T)
				{
					popup.Hide();
					break;
				}
			}
		}

		public void HideAllPopups()
		{
			bool hidden = false;

			// Walks the list from the end and skips null entries; input mode and pins are reset
			// only if at least one popup was hidden.
			for (int i = activePopups.Count -1; i >= 0; i--)
			{
				if (activePopups[i] != null)
				{
					activePopups[i].Hide();

					hidden = true;
				}
			}

			if (hidden)
			{
				ResetInputMode();
			}
		}

		public void RemovePopup(BasePopup popup)
		{
			activePopups.Remove(popup);

			if (activePopups.Count == 0)
			{
				ResetInputMode();
			}
		}

		public IEnumerable<UIHighlightable> FindHighlightables(string name)
		{
			return popupCanvas.GetComponentsInChildren<UIHighlightable>().Where(x => x.Name == name);
		}	

		public void MaskUI()
		{
			// Leaves the popup canvas non-interactable.
			popupCanvasGroup.interactable = true;
			popupCanvasGroup.interactable = false;
        }

		public void UnmaskUI()
		{
			popupCanvasGroup.interactable = false;
            popupCanvasGroup.interactable = true;
        }

		private void ResetInputMode()
		{
			if (InputModeManager.Instance != null)
			{
				InputModeManager.Instance.UnpauseCurrentMode();
			}

			// Pins reappear only when the current mode is not NavigationInputMode and no sequence
			// is running; GameManager.Instance must exist when PinManager does.
			if (PinManager.Instance != null && !InputModeManager.IsCurrentInputMode<NavigationInputMode>() && !GameManager.Instance.SequenceManager.InSequence())
			{
				PinManager.Instance.ShowAllPins();
			}
		}
	}
}
