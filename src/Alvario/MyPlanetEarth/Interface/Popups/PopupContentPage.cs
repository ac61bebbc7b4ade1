/*
 * Base for popup pages, which are filled through Setup with untyped popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public abstract class PopupContentPage : MonoBehaviour
	{
		public abstract void Setup(params object[] arguments);
	}
}
