/*
 * Moves this object along points copied from a line renderer and turns it toward a point on a
 * second path made from a parent's children. Both positions come from one shared progress value,
 * which advances each frame while driving is on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Helper
{
    public class AnimationExcavatorPathTracing : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private LineRenderer driveLine;
        [SerializeField] private Transform lookPathParent;

        [SerializeField] private int speed = 2;

        [Header("RuntimeValues")]
        [SerializeField] private float percent;
        [SerializeField] private Vector3[] drivePath;
        [SerializeField] private List<Transform> lookPath = new List<Transform>();

        [SerializeField] private bool drive;

        private void OnEnable()
        {
            lookPath.Clear();
            // Fills the existing drivePath array in place, so its serialized length sets how many
            // line points are read.
            driveLine.GetPositions(drivePath);

            foreach (Transform child in lookPathParent)
            {
                lookPath.Add(child);
            }

            drive = true;
        }

        private void OnDisable()
        {
            drive = false;
        }

        private void Update()
        {
            if (drive)
            {
                transform.localPosition = iTween.PointOnPath(drivePath, percent);
                // Progress grows per frame, not per second. With speed 2 it adds 0.0002 each
                // frame, so one loop takes 5000 frames.
                percent += 0.0001f * speed;
                if (percent >= 1f)
                {
                    percent = 0f;
                }

                transform.LookAt(iTween.PointOnPath(lookPath.ToArray(), percent));
            }
        }
    }
}
