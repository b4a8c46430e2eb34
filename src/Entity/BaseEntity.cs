/*
 * Shared layout data for exported and loaded UI elements: position, size, rotation as Euler angles
 * held in a Position, depth, scale, delay and colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Entity
{
    public class BaseEntity
    {//BaseEntity

        public  Position     Position;       // base
        public  Size         Size;           // base
        public  Position     Rotation;       // base
        public  int          Depth;          // base
        public  double       Scale;          // base
        public  double       Delay;          // base
        public  Color        Color;

        public BaseEntity() { }

    }
}
