// Stand-in for the math types of the XNA 3 framework (Microsoft.Xna.Framework): row vectors and
// right-handed matrices as in XNA; the work is handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;

        public static float ToRadians(float degrees) { return degrees * Pi / 180f; }

        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }

        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
    }

    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float value) { X = Y = Z = value; }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }

        internal N.Vector3 ToNumerics() { return new N.Vector3(X, Y, Z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public void Normalize() { this = From(N.Vector3.Normalize(ToNumerics())); }

        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount) { return From(N.Vector3.Lerp(value1.ToNumerics(), value2.ToNumerics(), amount)); }

        public static Vector3 Transform(Vector3 position, Matrix matrix) { return From(N.Vector3.Transform(position.ToNumerics(), matrix.Value)); }

        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix) { return From(N.Vector3.TransformNormal(normal.ToNumerics(), matrix.Value)); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector3 && (Vector3)obj == this; }
        public override int GetHashCode() { return ToNumerics().GetHashCode(); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds only a System.Numerics quaternion with no public members, unlike XNA's Quaternion
        /// with its X, Y, Z and W fields and its operations, so game code can only pass it on to
        /// Matrix.CreateFromQuaternion.
        /// </summary>
        internal N.Quaternion Value;
    }

    public struct Matrix
    {
        /// <summary>
        /// Only this internal System.Numerics matrix holds the values: unlike XNA there are no
        /// public M11 to M44 fields and no Translation, Forward or Up properties, so game code
        /// reaches entries only through Decompose or Vector3.Transform.
        /// </summary>
        internal N.Matrix4x4 Value;

        Matrix(N.Matrix4x4 value) { Value = value; }

        public static Matrix Identity { get { return new Matrix(N.Matrix4x4.Identity); } }

        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(N.Matrix4x4.CreateTranslation(position.ToNumerics())); }
        public static Matrix CreateTranslation(float x, float y, float z) { return new Matrix(N.Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateScale(float scale) { return new Matrix(N.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(Vector3 scales) { return new Matrix(N.Matrix4x4.CreateScale(scales.ToNumerics())); }
        public static Matrix CreateScale(float x, float y, float z) { return new Matrix(N.Matrix4x4.CreateScale(x, y, z)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(N.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(N.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(N.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return new Matrix(N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateFromQuaternion(Quaternion quaternion) { return new Matrix(N.Matrix4x4.CreateFromQuaternion(quaternion.Value)); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return new Matrix(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            N.Vector3 s, t;
            N.Quaternion r;
            bool result = N.Matrix4x4.Decompose(Value, out s, out r, out t);
            scale = Vector3.From(s);
            rotation = new Quaternion { Value = r };
            translation = Vector3.From(t);
            return result;
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.Value * b.Value); }
        public static bool operator ==(Matrix a, Matrix b) { return a.Value == b.Value; }
        public static bool operator !=(Matrix a, Matrix b) { return a.Value != b.Value; }
        public override bool Equals(object obj) { return obj is Matrix && (Matrix)obj == this; }
        public override int GetHashCode() { return Value.GetHashCode(); }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
    }
}
