/*
 * Base for custom-drawn UI images: each mesh rebuild clears the vertex buffer and records the rect
 * size, and subclasses then append quads and thick lines through these helpers. The quad and line
 * helpers each add four vertices and advance a shared index that their triangles refer to, so
 * callers start it at zero after the base call and pass it through every helper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class UIRenderer : Image
    {
        protected float _width;
        protected float _height;
        
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Subclasses call this first; clearing makes vertex numbering restart at zero on every
            // rebuild.
            vh.Clear();

            _width   = rectTransform.rect.width;
            _height  = rectTransform.rect.height;
        }

        protected void AddVertex(VertexHelper vh, Vector2 position, Color color, Vector2 uv)
        {
            UIVertex vertex = UIVertex.simpleVert;
            
            vertex.color = color;
            vertex.position = new Vector2(position.x, position.y);
            vertex.uv0 = uv;
            
            vh.AddVert(vertex);
        }

        protected void DrawQuad(VertexHelper vh, Vector2 position, Vector2 size, Color color, ref int index)
        {
            // Position is the centre: size (10, 4) at (0, 0) gives corners (-5, -2), (-5, 2), (5,
            // 2) and (5, -2), wound 0-1-2 and 2-3-0.
            Vector2 extends = size * 0.5f;
            
            UIVertex simpleVertex = UIVertex.simpleVert;
            
            simpleVertex.color = color;
            simpleVertex.position = new Vector3(position.x - extends.x, position.y - extends.y);
            simpleVertex.uv0 = new Vector2(0, 0);
            
            vh.AddVert(simpleVertex);
            
            simpleVertex.position = new Vector3(position.x - extends.x, position.y + extends.y);
            simpleVertex.uv0 = new Vector2(0, 1);
            
            vh.AddVert(simpleVertex);
            
            
            simpleVertex.position = new Vector3(position.x + extends.x, position.y + extends.y);
            simpleVertex.uv0 = new Vector2(1, 1);
            
            vh.AddVert(simpleVertex);

            
            simpleVertex.position = new Vector3(position.x + extends.x, position.y - extends.y);
            simpleVertex.uv0 = new Vector2(1, 0);
            
            vh.AddVert(simpleVertex);

            vh.AddTriangle(index,     index + 1, index + 2);
            vh.AddTriangle(index + 2, index + 3, index);

            index += 4;
        }
        
        protected void DrawLine(ref int index, VertexHelper vh, Vector2 a, Vector2 b, Color color, float thickness)
        {
            Vector2 direction = b - a;
            // The segment's angle turns the up and down offsets perpendicular to it: a = (0, 0), b
            // = (10, 0) and thickness 5 give corners (0, -5), (10, -5), (10, 5) and (0, 5).
            float angle = Mathf.Atan2(direction.y, direction.x);
            
            Vector2 offsetA = GetLineThicknessOffset(angle, Vector2.up, thickness);
            Vector2 offsetB = GetLineThicknessOffset(angle, Vector2.down, thickness);

            AddVertex(vh, a + offsetB, color, new Vector2(0, 0)); // 0
            AddVertex(vh, b + offsetB, color, new Vector2(1, 0)); // 1
            AddVertex(vh, b + offsetA, color, new Vector2(1, 1)); // 2
            AddVertex(vh, a + offsetA, color, new Vector2(0, 1)); // 3
            
            vh.AddTriangle(index + 2, index + 1, index);
            vh.AddTriangle(index,     index + 3, index + 2);
            
            index += 4;
        }

        protected void DrawLineJoin(int index, VertexHelper vh)
        {
            // The largest offset used below is 7, so a lower index would point before the first
            // vertex.
            if (index < 7)
                return;
            
            // for this to work we need to offset the indices by one set, which is 4 (because we draw
            // our lines with 4 vertices at a time)
            // this means we choose -1 (the last vertex of our previous set)
            // -4 (first vertex of our previous set)
            // and -6 (third vertex of our previous set, because for this connection we need to use 
            // the inner vertices)
            vh.AddTriangle(index - 4, index - 1, index - 6);
            // After DrawLine, index - 4 and index - 1 are the current segment's start corners, and
            // index - 7 and index - 6 are the previous segment's end corners, so these two
            // triangles fill the gap at the bend.
            vh.AddTriangle(index - 7, index - 4, index - 6);
        }
        
        protected Vector2 GetLineThicknessOffset(float angle, Vector2 direction, float thickness)
        {
            // Rotating the unit vector by the angle in degrees keeps it perpendicular to the
            // segment, and scaling by thickness sets its distance from the centre line.
            return Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg) * direction * thickness;
        }
    }
}
