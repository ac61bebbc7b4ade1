using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Skaliert die Dimensionen eines Bildes relativ zu einer gegebenen Breite.
        /// </summary>
        public static void ScaleRelativeToWidth(this Image image, int width)
        {
            //setzte Größe auf nativen wert
            image.SetNativeSize();
            
            //Höhe bestimmen
            float ratio = image.rectTransform.sizeDelta.x / image.rectTransform.sizeDelta.y;

            image.rectTransform.sizeDelta = new Vector2(width, width / ratio);
        }

        /// <summary>
        /// Skaliert die Dimensionen eines Bildes relativ zu einer gegebenen Höhe.
        /// </summary>
        public static void ScaleRelativeToHeight(this Image image, int height)
        {
            //setzte Größe auf nativen wert
            image.SetNativeSize();
            
            //Höhe bestimmen
            float ratio = image.rectTransform.sizeDelta.y / image.rectTransform.sizeDelta.x;

            image.rectTransform.sizeDelta = new Vector2(height / ratio, height);
        }

        /// <summary>
        /// Skaliert die Dimension eines Bildes auf die höchste wert zurück, entweder Breite oder Höhe.
        /// </summary>
        public static void ScaleNative(this Image image, int maxSize)
        {
            //setzte Größe auf nativen wert
            image.SetNativeSize();
            
            //setze Größenwert auf größten wert
            if (image.rectTransform.sizeDelta.y > image.rectTransform.sizeDelta.x)
            {
                image.ScaleRelativeToHeight(maxSize);
                return;
            }

            image.ScaleRelativeToWidth(maxSize);
        }
    }
}
