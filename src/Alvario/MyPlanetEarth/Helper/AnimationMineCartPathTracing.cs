/*
 * Runs a mine cart back and forth along a line renderer's points with DOTween. Each forward path
 * tween chains on completion to a reversed return tween, which chains back to a forward one. Each
 * leg also rotates the cart to its own heading, and the loop runs until StopDriving kills the
 * cart's tweens.
 */
using DG.Tweening;
using UnityEngine;
using System.Linq;

namespace Alvario.MyPlanetEarth.Helper
{
    public class AnimationMineCartPathTracing : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private LineRenderer driveLine;
        [SerializeField] private GameObject mineCard;

        [SerializeField] private Vector3[] drivePath;

        private void OnEnable()
        {
            StartDriving();
        }

        private void OnDisable()
        {
            StopDriving();
        }

        public void StartDriving()
        {
            drivePath = new Vector3[driveLine.positionCount];
            driveLine.GetPositions(drivePath);

            mineCard.transform.localPosition = drivePath.First();
            Drive();
        }

        public void StopDriving()
        {
            mineCard.transform.DOKill();
        }

        private void Drive(bool firstCall = true)
        {
            if (!firstCall)
            {
                // The return leg left the array reversed, so reversing it again restores forward
                // order. The first call skips this because the path is still in its copied order.
                drivePath = drivePath.Reverse().ToArray();
            }

            mineCard.transform.DOLocalRotate(new Vector3(0f, 75f, 0f), 10f);
            mineCard.transform.DOLocalPath(drivePath, 15f, PathType.Linear, PathMode.Full3D, 10).OnComplete(RevertDrive);
        }

        private void RevertDrive()
        {
            drivePath = drivePath.Reverse().ToArray();
            mineCard.transform.DOLocalRotate(new Vector3(0, 17f, 0f), 15f);
            mineCard.transform.DOLocalPath(drivePath, 15f, PathType.Linear, PathMode.Full3D, 10).OnComplete(() =>
            {
                Drive(false);
            });
        }
    }
}
