using UnityEngine.EventSystems;

namespace Alvario.MyPlanetEarth.Interface.ToolTips
{
    /// <summary>
    /// This tooltip trigger class controls a tooltip on hover.
    /// </summary>
    public class HoverToolTipTrigger : BaseToolTipTrigger, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {

        /// <summary>
        /// <inheritdoc cref="IPointerEnterHandler"/>
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            ShowToolTip();
            //Make sure the tooltip doesn't disappear
            CurrentToolTip.MarkedToDestroy = false;
        }

        /// <summary>
        /// <inheritdoc cref="IPointerExitHandler"/>
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            HideToolTip();
        }

        /// <summary>
        /// <inheritdoc cref="IPointerClickHandler"/>
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
