/*
 * Three doubles used both as a local position and as Euler rotation angles; both methods return
 * the same Vector3, narrowed to float.
 */
using UnityEngine;

namespace Entity{
public class Position {

    public double        x;
    public double        y;
    public double        z;

    public Position() {
    }

    public Vector3 localPosition() {
        return new Vector3( (float)x, (float)y, (float)z );
    }

    public Vector3 localRotation()
    {
        return new Vector3((float)x, (float)y, (float)z);
        }

}

}
