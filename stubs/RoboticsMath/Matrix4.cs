// Stand-in for the robot-math library's Matrix4: only the members that the library calls.
namespace ABB.Robotics.Math
{
    /// <summary>
    /// A pose: a rotation followed by a translation, kept as the rows of its rotation part and its
    /// translation column.
    /// </summary>
    public struct Matrix4
    {
        private readonly Vector3 row0;
        private readonly Vector3 row1;
        private readonly Vector3 row2;
        private readonly Vector3 translation;

        /// <summary>
        /// Makes the pose that rotates by angleZ radians about the z axis, then translates.
        /// </summary>
        public Matrix4(Vector3 translation, double angleZ)
        {
            double cos = System.Math.Cos(angleZ);
            double sin = System.Math.Sin(angleZ);
            row0 = new Vector3(cos, -sin, 0);
            row1 = new Vector3(sin, cos, 0);
            row2 = new Vector3(0, 0, 1);
            this.translation = translation;
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            return new Vector3(row0.Dot(point), row1.Dot(point), row2.Dot(point)) + translation;
        }
    }
}
