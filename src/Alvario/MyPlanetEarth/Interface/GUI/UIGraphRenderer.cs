/*
 * Draws a polyline through Data as a UI mesh, one segment per consecutive pair of points, in Color
 * and Thickness. Callers set the properties and then call Draw, which marks the vertices dirty so
 * Unity rebuilds the mesh through OnPopulateMesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class UIGraphRenderer : UIRenderer
    {
        private Color _color;
        private float _thickness = 5f;

        private List<Vector2> _data = new List<Vector2>();

        public List<Vector2> Data
        {
            set => _data = value;
            get => _data;
        }

        public Color Color
        {
            set => _color = value;
            get => _color;
        }

        public float Opacity
        {
            set => _color.a = value;
            get => _color.a;
        }

        public float Thickness
        {
            get => _thickness;
            set => _thickness = value;
        }

        protected override void Awake()
        {
            base.Awake();
            // Starts from the Graphic's inspector colour, so setting Opacity changes only its
            // alpha.
            _color = color;
        }

        public void Draw()
        {
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            // A line needs two points; with null or shorter data only the base mesh is built.
            if (_data == null || _data.Count < 2) return;

            // Passed by reference so vertex numbering carries on across segments.
            int vIndex = 0;
            for (int i = 1; i < _data.Count; ++i)
            {
                DrawLine(ref vIndex, vh, _data[i - 1], _data[i], _color, _thickness);
                // Joins begin with the second segment: 4 points give 3 segments and 2 joins.
                if (i < 2) continue;
                DrawLineJoin(vIndex, vh);
            }
        }
    }
}
