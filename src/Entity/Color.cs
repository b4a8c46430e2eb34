/*
 * Stores a colour as a six-digit RGB hex string plus a separate alpha, and converts to and from
 * UnityEngine.Color.
 */
using System.Globalization;
using UnityEngine;

namespace Entity
{//color
    public class Color
    {

        public string ColorHex;
        public double alpha;


        public Color() {
        }

        /// <summary>
        /// Starts from white, overwrites RGB when ColorHex is set, then applies alpha only if it is
        /// above zero, so an alpha of 0 yields an opaque colour.
        /// </summary>
        public UnityEngine.Color thisColor() {

            UnityEngine.Color colorEntity = UnityEngine.Color.white;
            
            if (this.ColorHex != null && this.ColorHex.Length > 0)
            {
                // Each channel is two hex digits, e.g. "FF0000" parses to 255, 0, 0.
                byte bValueR = byte.Parse(ColorHex.Substring(0, 2), NumberStyles.HexNumber);
                byte bValueG = byte.Parse(ColorHex.Substring(2, 2), NumberStyles.HexNumber);
                byte bValueB = byte.Parse(ColorHex.Substring(4, 2), NumberStyles.HexNumber);

                // through the current code, 
                // we only encode full opaque colors, so we'll initialize 
                // alpha to 255. 
                byte bValueA = 255;

                Color32 color32 = new Color32(bValueR, bValueG, bValueB, bValueA);

                colorEntity = color32;
            }


            if(alpha > 0) {
                colorEntity.a = (float)alpha;
            }

            return   colorEntity;
        }

        public void setColorHex(UnityEngine.Color color) {
            Color32 color32 = color;

            int iValueR = color32.r;
            int iValueG = color32.g;
            int iValueB = color32.b;

            Debug.Log("color32: " + color32.ToString());
            Debug.Log("INT VALUE: " + iValueR.ToString() + " - " + iValueG.ToString() + " - " + iValueB.ToString());

            // Each channel is rounded to a byte and written as two uppercase hex digits, e.g. red
            // (1, 0, 0) becomes "FF0000"; alpha is not part of the string, so callers store it in
            // alpha.
            this.ColorHex = iValueR.ToString("X2") + iValueG.ToString("X2") + iValueB.ToString("X2");
        }

    }//color class

}
