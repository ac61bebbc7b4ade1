/*
 * Lets a UI element step out of its parent CanvasGroups while highlighted and registers its Button
 * with HighlightingManager. Awake ensures a CanvasGroup exists and masks the element. Highlight
 * adds a click listener that also switches the optional toggle on. CloseHighlight removes that
 * listener and masks the element again.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class UIHighlightable : MonoBehaviour
	{
		public string Name {
			get { return _name; }
			set { _name = value; }
		}
		
		[SerializeField] private string _name;
		[SerializeField] private Toggle _toggle;
		[SerializeField] private Graphic _raycastTarget;
		
		private CanvasGroup _canvasGroup;
		private Button _button;
		private UnityEngine.Events.UnityAction _onClick;

		/// <summary>
		/// Adds a CanvasGroup when none exists, so Mask and Unmask always have one to set. The
		/// raycast target starts disabled.
		/// </summary>
		private void Awake() {           
			_canvasGroup = gameObject.GetComponent<CanvasGroup>();
			
			if ( _canvasGroup == null )
			{
				_canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}

			if ( _raycastTarget != null )
			{
				_raycastTarget.raycastTarget = false;
			}

			_button = GetComponent<Button>();

			Mask();
		}

		public void Highlight(UnityEngine.Events.UnityAction onClick = null)
		{
			// Without a Button on the same GameObject, Highlight does nothing and the raycast
			// target stays off.
			if(_button == null)
			{
				return;
			}

			if ( _raycastTarget != null )
			{
				_raycastTarget.raycastTarget = true;
			}

			Unmask();

			// The wrapper is stored so that CloseHighlight can remove exactly this listener.
			_onClick = () =>
			{
				if (_toggle != null)
				{
					_toggle.isOn = true;
				}

				onClick?.Invoke();
			};

			if ( _onClick != null )
			{
				_button.onClick.AddListener( _onClick );
			}

			HighlightingManager.Instance.HighlightButton( _button );
		}

		public void CloseHighlight()
		{
			if ( _onClick != null )
			{
				_button.onClick.RemoveListener( _onClick );
			}

			if ( _raycastTarget != null )
			{
				_raycastTarget.raycastTarget = false;
			}

			Mask();
		}

		private void Unmask()
		{
			_canvasGroup.interactable = true;
			_canvasGroup.blocksRaycasts = true;
			// With ignoreParentGroups set, a parent CanvasGroup that blocks interaction no longer
			// affects this element.
			_canvasGroup.ignoreParentGroups = true;
		}

		private void Mask()
		{
			_canvasGroup.interactable = true;
			_canvasGroup.blocksRaycasts = true;
			_canvasGroup.ignoreParentGroups = false;
		}
	}
}
