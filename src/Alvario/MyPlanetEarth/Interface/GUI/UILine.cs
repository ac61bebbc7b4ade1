/*
 * Plain data for one coloured line segment between two 2D points.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public struct UILine
    {
        public Vector2 start;
        public Vector2 end;
        public Color color;
    }
}
