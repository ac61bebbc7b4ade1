/*
 * Draws one storage slot of a recycling factory, showing either the item at its index or the
 * process countdown. The slot reads storage and timer text through its owning
 * RecyclingFactoryStorageView, so the view's factory must be set before Setup.
 */
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingFactoryStorageViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _itemIcon;
        [SerializeField] private TMP_Text _timerText;

        private StorableTemplate _item;
        private RecyclingFactoryStorageView _view;
        private int _slotIndex;

        private RecyclingFactory RecyclingFactory => _view.RecyclingFactory;
        
        public void Setup(RecyclingFactoryStorageView view, int slotIndex)
        {
            _view = view;
            _slotIndex = slotIndex;
            
            UpdateUI();
        }

        public void UpdateUI()
        {
            var items = _view.RecyclingFactory.Storage.GetItems();
            // ElementAtOrDefault yields null past the end, so slots beyond the stored count show
            // no icon.
            _item = items.ElementAtOrDefault(_slotIndex);
            
            _itemIcon.gameObject.SetActive(_item != null);
            if (_item != null)
            {
                IconLoader.LoadItemIcon(_item,_itemIcon);   
            }
            else if (IsTimerVisible())
            {
                UpdateTimer();
            }
            
            UpdateTimer();
        }

        private bool IsTimerVisible()
        {
            // The timer appears only on the first empty slot, whose index equals the stored count,
            // and only while the process is not paused; e.g. with two items stored, slot 2 shows
            // it.
            return RecyclingFactory.Storage.CurrentStorage == _slotIndex &&
                   !RecyclingFactory.Process.Paused;
        }

        private void UpdateTimer(float v = 0f)
        {
            _timerText.gameObject.SetActive(IsTimerVisible());
            if (!_timerText.gameObject.activeSelf)
            {
                return;
            }
            
            _timerText.text = _view.GetTimerText();
        }
    }
}
