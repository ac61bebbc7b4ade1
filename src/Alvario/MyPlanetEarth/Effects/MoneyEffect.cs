/*
 * Plays a money burst. Play loads the money effect prefab and spawns between 2 and 15 copies under
 * the HUD, with the count depending on the money amount. Each copy pops in at the start position,
 * drifts up to 100 units on each axis, flies to the HUD money display, pulses that display, and
 * destroys itself. Unlike ImpactEffectUI, each spawned object animates and removes only itself.
 */
using DG.Tweening;
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Effects
{
    public class MoneyEffect : MonoBehaviour
    {
        /// <summary>
        /// Playes a moneyeffect at a set position.
        /// </summary>
        /// <param name="startPosition"></param>
        public void Setup(Vector2 startPosition)
        {
            // Moving to the last sibling makes this copy draw above the other HUD children.
            transform.SetAsLastSibling();
            transform.position = startPosition;
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, 0.5f); //Scale to normal
            // Example: the copy settles within 100 units of the start on each axis over 0.5s, and
            // only then does AnimateMove begin.
            transform.DOMove(startPosition + new Vector2(Random.Range(-100f,
                100f), Random.Range(-100f, 100f)), 0.5f).OnComplete(()=>
                {
                    AnimateMove();
                });
        }


        /// <summary>
        /// Animates the icon
        /// </summary>
        private void AnimateMove()
        {
            transform.DOMove(HUD.Instance.MoneyDisplayer.transform.position, 1f).SetEase(Ease.InQuart).OnComplete(() => {
                AnimateDestroy();
            });
        }

        /// <summary>
        /// Destroy after animation has completed.
        /// </summary>
        private void AnimateDestroy()
        {
            // The pulse tween runs on the display, not on this object, so it keeps going after
            // this object is destroyed below.
            HUD.Instance.MoneyDisplayer.transform.DOScale(1.2f, 0.1f).OnComplete(()=> {
                HUD.Instance.MoneyDisplayer.transform.DOScale(1f, 0.1f);
            });

            Destroy(gameObject);
        }


        public static void Play(Building target, int moneyCount)
        {
            if (target == null)
            {
                return;
            }

            // The building's world position is converted to screen space here. The GameObject
            // overload below passes its position through unchanged, so that overload expects a
            // position already in screen space.
            Play(GameManager.Instance.Camera.WorldToScreenPoint(target.transform.position), moneyCount);
        }

        public static void Play(GameObject target, int moneyCount)
        {
            if (target == null)
            {
                return;
            }

            Play(target.transform.position, moneyCount);
        }


        public static void Play(Vector3 position, int moneyCount)
        {
            /*
             * Make Money amount directly propotional to the amount of icons generated.
             * Clamp the amount so that not too many/few icons get generated.
             */
            ResourceManager.Instance.LoadRessource<GameObject>("Effects/MoneyEffect.prefab").OnDone += (AssetLoadOperation<GameObject> x) => {

                // Integer division followed by a clamp. Examples: 100 gives 0, clamped up to 2;
                // 1000 gives 5; 5000 gives 25, clamped down to 15. Negative amounts also give 2.
                int MoneyEffects = Mathf.Clamp(moneyCount / 200, 2, 15);

                for (int i = 0; i < MoneyEffects; i++)
                {
                    // All copies share one start position, and their random drift in Setup spreads
                    // them apart.
                    GameObject obj = Instantiate(x.Asset, HUD.Instance.transform);
                    MoneyEffect effect = obj.GetComponent<MoneyEffect>();
                    effect.Setup(position);
                }
            };
        }
    }
}
