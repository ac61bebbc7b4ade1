/*
 * Scrolls a material's base texture offset at a constant rate per second, updating it once per
 * frame from a coroutine started in Start.
 */
using System.Collections;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Helper
{
    public class OffsetAnimator : MonoBehaviour
    {
        [Header("OffsetAnimator Attributes")]
        [SerializeField] private Vector2 speed;
        [SerializeField] private Material material;

        [Header("OffsetAnimator Runtimevalues")]
        [SerializeField] private Vector2 currentOffset;

        private void Start()
        {
            currentOffset = Vector2.zero;
            StartCoroutine(Animate());
        }

        private IEnumerator Animate()
        {
            var wait = new WaitForEndOfFrame();
            while (true)
            {
                // Scaling by delta time makes speed a per-second rate: with speed (0.5, 0), the
                // offset moves 1.0 along x in two seconds.
                currentOffset.x += speed.x * Time.deltaTime;
                currentOffset.y += speed.y * Time.deltaTime;
                material.SetTextureOffset("_BaseMap", currentOffset);
                yield return wait;
            }
        }
    }
}
