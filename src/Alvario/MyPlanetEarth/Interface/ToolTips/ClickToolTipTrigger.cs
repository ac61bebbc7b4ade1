using UnityEngine;
using UnityEngine.EventSystems;

namespace Alvario.MyPlanetEarth.Interface.ToolTips
{
    /// <summary>
    /// Represents a click tooltip trigger.
    /// </summary>
    /// <remarks>
    /// This class is used for on click tooltip triggers.
    /// </remarks>
    public class ClickToolTipTrigger : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
        }
    }

}
