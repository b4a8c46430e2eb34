/*
 * Width and height as doubles; sizeDelta returns them as a float Vector2 for
 * RectTransform.sizeDelta.
 */
using UnityEngine;

namespace Entity
{
    public class Size
    {

        public double width;
        public double height;

        public Size() { }

        public Vector2 sizeDelta() {
            return new Vector2((float)width, (float)height);
        }
    }
}
