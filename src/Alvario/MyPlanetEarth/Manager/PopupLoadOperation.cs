/*
 * Relays a loaded popup to subscribers: the loader calls OnLoaded, which raises onLoaded with that
 * popup.
 */
using System;
using Alvario.MyPlanetEarth.Interface.Popups;

namespace Alvario.MyPlanetEarth.Manager
{
    public class PopupLoadOperation
    {
        public event Action<BasePopup> onLoaded;

        public void OnLoaded(BasePopup popup)
        {
            // With no subscribers nothing is raised, and the popup is not stored, so handlers
            // added after this call never receive it.
            onLoaded?.Invoke(popup);
        }
    }
}
