/*
 * Builds a grid of lines as the mesh of a Unity UI graphic. Callers set GridSize, CellSize,
 * Thickness and Margin, then call Draw, which marks the vertices dirty and sets the rect width to
 * fit the columns, so Unity rebuilds the mesh through OnPopulateMesh. OnPopulateMesh adds no grid
 * lines while GameManager.Instance is null. Otherwise it emits one four-vertex quad per interior
 * line, with a running index passed by reference so triangle indices stay in step with the added
 * vertices. The line color is the graphic's color captured in Awake.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class UIGridRenderer : UIRenderer
    {
        /// <summary>
        /// Line width handed to GetLineThicknessOffset for both sides of each line; defaults to 2.
        /// </summary>
        private float _thickness = 2f;
        /// <summary>
        /// Added to the y coordinate of every line, so the whole grid sits this far up; horizontal
        /// lines still start at x 0.
        /// </summary>
        private float _margin = 10f;

        private Vector2Int _gridSize;
        private Vector2 _cellSize;

        /// <summary>
        /// Taken from the graphic's color in Awake; a color set later does not reach the lines
        /// drawn by DrawLineGrid.
        /// </summary>
        private Color _color;

        public Vector2Int GridSize
        {
            get => _gridSize;
            set => _gridSize = value;
        }

        public float Thickness
        {
            get => _thickness;
            set => _thickness = value;
        }

        public Vector2 CellSize
        {
            get => _cellSize;
            set => _cellSize = value;
        }

        public float Margin
        {
            get => _margin;
            set => _margin = value;
        }

        protected override void Awake()
        {
            base.Awake();

            _color = color;
        }

        public void Draw()
        {
            SetVerticesDirty();

            // Only the width follows the grid, for example 3 columns of 50 give 150; the height is
            // left as it is.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _cellSize.x * _gridSize.x);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            if (GameManager.Instance == null)
                return;

            DrawLineGrid(vh);
        }

        /// <summary>
        /// Only interior lines are drawn, so the outer border is not. For GridSize (3,2), CellSize
        /// (50,40) and Margin 10, vertical lines sit at x 50 and 100 from y 10 to 90, and one
        /// horizontal line sits at y 50 from x 0 to 150.
        /// </summary>
        private void DrawLineGrid(VertexHelper vh)
        {
            // Starts at 0 and is shared by both loops so each quad's triangles point at its own
            // four vertices.
            int index = 0;

            for (int i = 1; i < _gridSize.x; i++)
            {
                Vector2 start = new Vector2(i * _cellSize.x, _margin);
                Vector2 end = new Vector2(i * _cellSize.x, _gridSize.y * _cellSize.y + _margin);

                DrawVerticalLine(vh, start, end, _color, _thickness, ref index);
            }

            for (int i = 1; i < _gridSize.y; i++)
            {
                Vector2 start = new Vector2(0, i * _cellSize.y + _margin);
                Vector2 end = new Vector2(_gridSize.x * _cellSize.x, i * _cellSize.y + _margin);

                DrawHorizontalLine(vh, start, end, _color, _thickness, ref index);
            }
        }

        /// <summary>
        /// Passes 90 degrees in radians as the angle, where a horizontal line passes 0.
        /// </summary>
        private void DrawVerticalLine(VertexHelper vh, Vector2 a, Vector2 b, Color color, float thickness,
                                      ref int index)
        {
            DrawLine(vh, 90f * Mathf.Deg2Rad, a, b, color, thickness, ref index);
        }

        private void DrawHorizontalLine(VertexHelper vh, Vector2 a, Vector2 b, Color color, float thickness,
                                        ref int index)
        {
            DrawLine(vh, 0f, a, b, color, thickness, ref index);
        }

        private void DrawLine(VertexHelper vh, float angle, Vector2 a, Vector2 b, Color color, float thickness,
                              ref int index)
        {
            // The quad's long edges are the segment from a to b shifted by these two offsets, so
            // the line spreads to both sides of that segment.
            Vector2 offsetA = GetLineThicknessOffset(angle, Vector2.up, thickness);
            Vector2 offsetB = GetLineThicknessOffset(angle, Vector2.down, thickness);

            AddVertex(vh, a + offsetB, color, new Vector2(0, 0)); // 0
            AddVertex(vh, b + offsetB, color, new Vector2(1, 0)); // 1
            AddVertex(vh, b + offsetA, color, new Vector2(1, 1)); // 2
            AddVertex(vh, a + offsetA, color, new Vector2(0, 1)); // 3

            // The two triangles 2-1-0 and 0-3-2 share the diagonal from vertex 0 to 2 and together
            // cover the quad.
            vh.AddTriangle(index + 2, index + 1, index);
            vh.AddTriangle(index,     index + 3, index + 2);

            // Each line adds exactly four vertices, so the next quad's indices begin four higher.
            index += 4;
        }

        /// <summary>
        /// Fills every cell column by column, giving each cell its own four vertices in
        /// DrawFillCell.
        /// </summary>
        private void DrawTiledGrid(VertexHelper vh)
        {
            int index = 0;

            for (int x = 0; x < _gridSize.x; x++)
            {
                for (int y = 0; y < _gridSize.y; y++)
                {
                    DrawFillCell(vh, new Vector2Int(x, y), index++);
                }
            }
        }

        /// <summary>
        /// Builds a square frame of width _thickness inside the cell from eight vertices: four
        /// outer corners and four inset corners, joined by two triangles per side.
        /// </summary>
        private void DrawBorderCell(VertexHelper vh, Vector2Int gridPosition, int index)
        {
            float startX = gridPosition.x * _cellSize.x;
            float startY = gridPosition.y * _cellSize.y;

            UIVertex simpleVertex = UIVertex.simpleVert;
            simpleVertex.color = color;

            // Outer face vertices - 0, 1, 2, 3
            simpleVertex.position = new Vector3(startX, startY);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX, startY + _cellSize.y);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x, startY + _cellSize.y);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x, startY);
            vh.AddVert(simpleVertex);

            // Inner face vertices - 4, 5, 6, 7
            simpleVertex.position = new Vector3(startX + _thickness, startY + _thickness);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _thickness, startY + _cellSize.y - _thickness);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x - _thickness, startY + _cellSize.y - _thickness);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x - _thickness, startY + _thickness);
            vh.AddVert(simpleVertex);

            // Eight vertices per cell, so cell index 2 uses vertices 16 to 23.
            int offset = index * 8;

            // Left face indices - 0, 1, 5, 5, 4, 0
            vh.AddTriangle(offset,     offset + 1, offset + 5);
            vh.AddTriangle(offset + 5, offset + 4, offset);

            // Top face indices - 1, 2, 6, 6, 5, 1
            vh.AddTriangle(offset + 1, offset + 2, offset + 6);
            vh.AddTriangle(offset + 6, offset + 5, offset + 1);

            // Right face indices - 2, 3, 7, 7, 6, 2
            vh.AddTriangle(offset + 2, offset + 3, offset + 7);
            vh.AddTriangle(offset + 7, offset + 6, offset + 2);

            // Bottom face indices - 3, 0, 4, 4, 7, 3
            vh.AddTriangle(offset + 3, offset,     offset + 4);
            vh.AddTriangle(offset + 4, offset + 7, offset + 3);
        }

        private void DrawFillCell(VertexHelper vh, Vector2Int gridPosition, int index)
        {
            // Insets the lower-left corner by _thickness while the far edge stays at the cell
            // boundary. For cell (1,0), CellSize 50 and thickness 2, x runs from 52 to 100,
            // leaving a 2-wide gap on the near sides.
            float startX = gridPosition.x * _cellSize.x + _thickness;
            float startY = gridPosition.y * _cellSize.y + _thickness;

            UIVertex simpleVertex = UIVertex.simpleVert;
            simpleVertex.color = GetCellColor(gridPosition.y);

            simpleVertex.position = new Vector3(startX, startY);
            simpleVertex.uv0 = new Vector2(0, 0);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX, startY + _cellSize.y - _thickness);
            simpleVertex.uv0 = new Vector2(0, 1);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x - _thickness, startY + _cellSize.y - _thickness);
            simpleVertex.uv0 = new Vector2(1, 1);
            vh.AddVert(simpleVertex);

            simpleVertex.position = new Vector3(startX + _cellSize.x - _thickness, startY);
            simpleVertex.uv0 = new Vector2(1, 0);
            vh.AddVert(simpleVertex);

            // Four vertices per cell, matching the single increment per cell in DrawTiledGrid.
            int offset = index * 4;

            vh.AddTriangle(offset, offset + 1, offset + 2);
            vh.AddTriangle(offset + 2, offset + 3, offset);
        }

        /// <summary>
        /// Rows below half the grid height, truncated, are semi-transparent grey and the rest
        /// semi-transparent black. With 5 rows the threshold is 2, so rows 0 and 1 are grey and
        /// rows 2 to 4 are black.
        /// </summary>
        private Color GetCellColor(int y)
        {
            if (y < (int)(_gridSize.y * 0.5f))
            {
                return new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }

            return new Color(0f, 0f, 0f, 0.5f);
        }
    }
}
