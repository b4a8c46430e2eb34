/*
 * Converts six-digit hexadecimal color strings into fully opaque Unity colors.
 */
using UnityEngine;
using System.Globalization;
using Entity;
using Color = UnityEngine.Color;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Utility {
  /// <summary>
  /// Reads characters 0-1, 2-3 and 4-5 as red, green and blue, so "FF5722" gives 255, 87, 34. Null
  /// or empty input gives white. Strings shorter than six characters make Substring throw.
  /// </summary>
  public static Color colorFromHex (string ColorHex) {
    Color c= Color.white;
    if (ColorHex != null && ColorHex.Length > 0)
    {
        byte r = byte.Parse(ColorHex.Substring(0, 2), NumberStyles.HexNumber);
        byte g =  byte.Parse(ColorHex.Substring(2, 2), NumberStyles.HexNumber);
        byte b =  byte.Parse(ColorHex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = 255;
        c = new Color32(r, g, b, a);
    }
   
    return c;
}
}
