/*
 * Floating text that rises and fades, then destroys itself. The static Play builds one line per
 * storage slot (a slot with count 3 gives "+3 " followed by the translation of its item's Name).
 * When the prefab load reports done, Play instantiates the prefab 50 units above the building and
 * calls Setup, which places the text and starts a move tween and a fade tween over the same
 * duration.
 */
using System.Linq;
using DG.Tweening;
using JaldaVex;
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth;
using Alvario.MyPlanetEarth.Interactables;

namespace Effects
{
    public class FadeOutText : MonoBehaviour
    {
        [Header("FadeOutText References")]
        [SerializeField] private TMP_Text text;

        [Header("FadeOutText Attributes")]
        [SerializeField] private float duration = 2f;
        [SerializeField] private float distance = 50f;

        public void Setup(string text, RectTransform parent)
        {
            transform.position = parent.position;
            Animate(text);
        }

        public void Setup(string text, Vector3 position)
        {
            transform.position = position;
            Animate(text);
        }

        private void Animate(string value)
        {
            text.text = value;
            transform.DOMove(transform.position + Vector3.up * distance, duration);
            // The fade's completion, not the move's, destroys the object; both last for duration,
            // so they end together.
            text.DOFade(0f, duration).OnComplete(() => Destroy(gameObject));
        }

        public static void Play(Building building, StorageBehaviour storage)
        {
            // Empty storage returns early, so no blank text is created.
            if (building == null || storage == null || storage.Slots.Count == 0)
            {
                return;
            }

            string content = string.Join("\n", storage.Slots.Select(x => "+" + x.count + " " + TranslationManager.Instance.GetTranslation(x.item.Name)));
            Vector3 position = building.transform.position + new Vector3(0, 50, 0);

            ResourceManager.Instance.LoadRessource<GameObject>("FX/FadeOutText.prefab").OnDone += x =>
            {
                Instantiate(x.Asset).GetComponent<FadeOutText>().Setup(content, position);
            };
        }
    }
}
