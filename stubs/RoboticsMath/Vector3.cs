// Stand-in for the robot-math library's Vector3: only the members that the library calls.
namespace ABB.Robotics.Math
{
    /// <summary>
    /// A point or direction in space.
    /// </summary>
    public struct Vector3
    {
        public double x;
        public double y;
        public double z;

        public Vector3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double Length()
        {
            return System.Math.Sqrt(Dot(this));
        }

        /// <summary>
        /// Scales the vector to unit length in place; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            if (length > 0)
            {
                this = this * (1.0 / length);
            }
        }

        public double Dot(Vector3 other)
        {
            return x * other.x + y * other.y + z * other.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 v, double factor)
        {
            return new Vector3(v.x * factor, v.y * factor, v.z * factor);
        }
    }
}
