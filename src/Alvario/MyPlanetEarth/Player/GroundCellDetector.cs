/*
 * Tracks which grid cell lies under this object's position and raises OnDetectedNewCell whenever
 * that cell changes. StartDetecting runs a coroutine that checks every 0.05 seconds, and
 * ForceDetect runs a single check at once. Each check asks BaseGrid for the cell at the current
 * position. The class is marked obsolete.
 */
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using System;
using System.Collections;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Player
{
    [Obsolete("Previously used to detect cells for the PlaceInputMode. Since the PlaceInputMode is obsolete, this has no use.")]
    public class GroundCellDetector : MonoBehaviour
    {
        public static GroundCellDetector Instance
        {
            get => instance;
        }
        
        public BaseCell CurrentCell
        {
            get => currentCell;
        }

        [Header("GroundCellDetector Attributes")]
        
        [SerializeField]
        private LayerMask cellLayer;

        [Header("GroundCellDetector Runtimevalues")]

        [SerializeField]
        private BaseCell currentCell;
        
        private Coroutine detectingCoroutine;
        private Ray ray;
        private RaycastHit hit;
        private BaseCell detectedCell;

        private static GroundCellDetector instance;
        public Action<BaseCell> OnDetectedNewCell;

        private void Awake()
        {
            // Only the first detector to wake becomes Instance; later ones leave it unchanged.
            if(instance == null)
            {
                 instance = this;
                 ray = default;
            }
        }

        public void StartDetecting()
        {
            // The null check keeps a second call from starting a second polling loop;
            // StopDetecting clears the field so polling can start again.
            if(detectingCoroutine == null)
            {
                detectingCoroutine = StartCoroutine(Detecting());
            }
        }

        public void StopDetecting()
        {
            if(detectingCoroutine != null)
            {
                StopCoroutine(detectingCoroutine);
                detectingCoroutine = null;
            }
        }

        
        private IEnumerator Detecting()
        {
            // One wait object is reused, so the endless loop allocates nothing per check.
            WaitForSeconds wait = new WaitForSeconds(0.05f);
            
            while (true)
            {
                Detect();
                yield return wait;
            }
        }
        
        public void ForceDetect()
        {
            Detect();
        }

        private void Detect()
        {
            ray.origin = transform.position;
            ray.direction = Vector3.down;

            // With no cell under the position, currentCell keeps the last detected cell and no
            // event fires.
            if (BaseGrid.Instance.GetCell(transform.position, false) != null)
            {
                detectedCell = BaseGrid.Instance.GetCell(transform.position, false);
                    
                    // check if it is a new cell
                    if (detectedCell != currentCell)
                    {
                        // Updated before the event fires, so handlers reading CurrentCell already
                        // see the new cell.
                        currentCell = detectedCell;
                        
                        // invoke event
                        OnDetectedNewCell?.Invoke(detectedCell);
                    } 
            }
        }
    }
}
