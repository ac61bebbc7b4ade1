/*
 * Draws one solid rectangle centred at Position with the full Size and Color. The setters only
 * store values, and nothing changes on screen until Draw marks the mesh dirty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class UIQuadRenderer : UIRenderer
    {
        private Vector2 _position;
        private Vector2 _size;
        private Color   _color;

        public Vector2 Position
        {
            get => _position;
            set => _position = value;
        }
        public Vector2 Size
        {
            get => _size;
            set => _size = value;
        }
        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        public float Opacity
        {
            get => _color.a;
            // Writes only the alpha of the stored colour, not the Graphic's own color.
            set => _color.a = value;
        }

        protected override void Awake()
        {
            base.Awake();

            // Starts from the colour set on the Graphic, so that colour is used until Color is
            // assigned.
            _color = color;
        }

        public void SetData(Vector2 position, Vector2 size)
        {
            Debug.Log(_position);
            
            _position = position;
            _size     = size;
        }

        public void Draw()
        {
            SetVerticesDirty();
        }
        
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            int index = 0;
            
            DrawQuad(vh, _position, _size, _color, ref index);
        }
    }
}
