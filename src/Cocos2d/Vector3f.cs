/*
 * Each operation returns a new vector and leaves the receiver unchanged, so copies stay
 * independent; the interface lets generic animation code add, subtract and scale it.
 */
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// A value the animations can move: T is the value's own type and S its scalar.
    /// </summary>
    interface IAnimatable<T, S>
    {
        T Subtract(T other);
        T Add(T other);
        T Scale(S factor);
        S LengthSquare { get; }
    }

    /// <summary>
    /// Sequential with 4-byte packing: X, Y and Z sit back to back in 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Vector3f : IAnimatable<Vector3f, float>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3f Subtract(Vector3f other)
        {
            return new Vector3f(X - other.X, Y - other.Y, Z - other.Z);
        }

        public Vector3f Add(Vector3f other)
        {
            return new Vector3f(X + other.X, Y + other.Y, Z + other.Z);
        }

        public Vector3f Scale(float factor)
        {
            return new Vector3f(X * factor, Y * factor, Z * factor);
        }

        /// <summary>
        /// Squared length, which skips the square root; (1, 2, 2) gives 9.
        /// </summary>
        public float LengthSquare
        {
            get { return X * X + Y * Y + Z * Z; }
        }
    }
}
