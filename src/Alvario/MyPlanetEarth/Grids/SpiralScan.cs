/*
 * Searches outward from origin along a square spiral, turning clockwise after each segment. It
 * returns true with the first matching point in result, or false once SCAN_SEGMENTS segments are
 * used up.
 */
using System;
using Unity.Mathematics;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Grids
{
    public class SpiralScan
    {
        private const int SCAN_SEGMENTS = 20;
        
        public static bool Perform(ref int2 result, int2 origin, Func<int2, bool> matchCondition)
        {
            int distance = 0;
            var scanDirection = new int2(1, 0);
            result = origin;
            
            for(int i = 0; i < SCAN_SEGMENTS; ++i)
            {
                // The distance grows every other segment. ScanDirection takes distance−1 steps, so
                // the steps per segment run 0,0,1,1,…,9,9: 90 tested points, and origin itself is
                // never tested.
                if(i % 2 == 0)
                {
                    distance++;
                }

                if(ScanDirection(ref result, scanDirection, distance, matchCondition))
                {
                    return true;
                }

                scanDirection = MathUtility.RotateClockwise(scanDirection);
            }

            return false;
        }

        /// <summary>
        /// Moves point in place. On a match it holds the matching position. If nothing matches,
        /// result ends at the last visited point, not at origin.
        /// </summary>
        private static bool ScanDirection(ref int2 point, int2 direction, int distance, Func<int2, bool> matchCondition)
        {
            for(int i = 1; i < distance; ++i)
            {
                point += direction;

                if(matchCondition(point))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
