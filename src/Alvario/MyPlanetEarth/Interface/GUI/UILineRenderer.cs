/*
 * Builds UI line geometry from two lists: single segments in Data, and polylines stored as runs of
 * segments whose neighbours get joining triangles. Callers add lines and then call Draw, which
 * marks the vertices dirty so that the next canvas rebuild runs OnPopulateMesh and emits every
 * stored line; nothing appears before that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class UILineRenderer : UIRenderer
    {
        private float _thickness = 5f;

        private List<UILine>  _data       = new  List<UILine>();
        private List<UILines> _multiLines = new List<UILines>();

        public List<UILine> Data
        {
            get => _data;
            set => _data = value;
        }

        public float Thickness
        {
            get => _thickness;
            set => _thickness = value;
        }

        public void Clear()
        {
            _data.Clear();
            _multiLines.Clear();
        }

        public void AddLine(UILine line)
        {
            _data.Add(line);
        }
        
        public void AddLine(Vector2 start, Vector2 end, Color color)
        {
            AddLine(new UILine
            {
                start = start,
                end   = end,
                color = color
            });
        }

        /// <summary>
        /// n points give n-1 connected segments, e.g. three points give two; fewer than two points
        /// add nothing.
        /// </summary>
        public void AddLines(List<Vector2> data, Color color)
        {
            if (data.Count < 2)
                return;

            List<UILine> lines = new List<UILine>();

            for (int i = 1; i < data.Count; i++)
            {
                lines.Add(new UILine
                {
                    start = data[i - 1],
                    end   = data[i],
                    color = color
                });
            }

            _multiLines.Add(new UILines
            {
                lines = lines
            });
        }

        public void AddLines(List<UILine> lines)
        {
            // The given list is kept by reference, so later edits to it appear on the next
            // rebuild.
            _multiLines.Add(new UILines
            {
                lines = lines
            });
        }

        public void Draw()
        {
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            // One vertex counter runs across all lines, because triangle indices are absolute
            // within the VertexHelper that the base call just cleared.
            int index = 0;

            if (_multiLines != null && _multiLines.Any())
            {
                foreach (var line in _multiLines)
                {
                    DrawLines(ref index, vh, line);
                }
            }

            if (_data != null && _data.Any())
            {
                foreach (var line in _data)
                {
                    DrawLine(ref index, vh, line);
                }
            }

        }


        private void DrawLine(ref int index, VertexHelper vh, UILine line)
        {
            DrawLine(ref index, vh, line.start, line.end, line.color, _thickness);
        }

        private void DrawLines(ref int index, VertexHelper vh, UILines data)
        {
            var lines = data.lines;
            int offset = 0;

            foreach (var line in lines)
            {
                // DrawLine advances index by four, and a join is made only from the second segment
                // on, linking this segment to the one just before it.
                DrawLine(ref index, vh, line);

                // we want to join the previous line with this one
                if (offset++ > 0)
                {
                    DrawLineJoin(index, vh);
                }
            }
        }
    }
}
