/*
 * A serializable pair of ints with sequential layout, whose fields load values saved under the
 * lowercase names "x" and "y".
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2I
    {
        [FormerlySerializedAs("x")]
        public int X;
        [FormerlySerializedAs("y")]
        public int Y;

        public Vector2I(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
