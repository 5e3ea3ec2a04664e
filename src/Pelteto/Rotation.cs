/*
 * A static shortcut that exposes Unity's Quaternion.identity as a readonly field.
 */
using UnityEngine;

namespace Pelteto
{
    public static class Rotation
    {
        static public readonly Quaternion identity = Quaternion.identity;
    }
}
