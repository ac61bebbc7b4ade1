/*
 * Flies item icons from a building to the HUD's global storage button. PlayToStorage turns the
 * building's world position into a screen point with GameManager's camera and copies the slots.
 * When the prefab load reports done, it creates one effect per slot under the HUD. Each effect
 * grows from zero while jumping to a random offset of up to 100 units on each axis. It then moves
 * to the button, pulses the button and destroys itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using JaldaVex;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Effects
{
    public class ItemEffect : MonoBehaviour
    {
        [Header("ItemEffect References")]
        [SerializeField] private Image icon;

        public void Setup(Vector2 startPosition, StorageSlot slot)
        {
            IconLoader.LoadItemIcon(slot.item, icon);

            transform.SetAsLastSibling();
            transform.position = startPosition;
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, 0.5f);
            transform.DOMove(startPosition + new Vector2(Random.Range(-100f, 100f), Random.Range(-100f, 100f)), 0.5f).OnComplete(AnimateMove);
        }

        private void AnimateMove()
        {
            Transform target = HUD.Instance.GlobalStorageButton.transform;
            transform.DOMove(target.position, 1f).SetEase(Ease.InQuart).OnComplete(() =>
            {
                // The pulse tweens the button's transform, so it still finishes after this object
                // is destroyed on the next line.
                target.DOScale(1.2f, 0.1f).OnComplete(() => target.DOScale(1f, 0.1f));
                Destroy(gameObject);
            });
        }

        public static void PlayToStorage(Building building, List<StorageSlot> slots)
        {
            if (building == null || slots == null || slots.Count == 0)
            {
                return;
            }

            Vector2 position = GameManager.Instance.Camera.WorldToScreenPoint(building.transform.position);
            // Copied so that changes to the caller's list before the load finishes don't change
            // which icons appear.
            List<StorageSlot> items = new List<StorageSlot>(slots);

            ResourceManager.Instance.LoadRessource<GameObject>("Effects/ItemEffect.prefab").OnDone += x =>
            {
                foreach (StorageSlot slot in items)
                {
                    Instantiate(x.Asset, HUD.Instance.transform).GetComponent<ItemEffect>().Setup(position, slot);
                }
            };
        }
    }
}
