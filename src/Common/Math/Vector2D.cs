namespace SafeMoveCommon.Math
{
    /// <summary>
    /// A point or direction in the plane.
    /// </summary>
    public struct Vector2D
    {
        private const double Tolerance = 1e-9;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }

        public double Length
        {
            get { return System.Math.Sqrt(LengthSqrt); }
        }

        /// <summary>
        /// The squared length.
        /// </summary>
        public double LengthSqrt
        {
            get { return X * X + Y * Y; }
        }

        public Vector2D Normalized()
        {
            return this * (1.0 / Length);
        }

        /// <summary>
        /// The unit vector turned a quarter counterclockwise. It points out of a polygon that runs
        /// clockwise, the order of the polygons that this library builds.
        /// </summary>
        public Vector2D GetCounterClockwizeNormal()
        {
            return new Vector2D(-Y, X).Normalized();
        }

        /// <summary>
        /// The vector midway between two normals.
        /// </summary>
        public static Vector2D InBetween(Vector2D a, Vector2D b)
        {
            return (a + b) * 0.5;
        }

        public bool AlmostEquals(Vector2D other)
        {
            return (this - other).LengthSqrt < Tolerance * Tolerance;
        }

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2D operator *(Vector2D v, double factor)
        {
            return new Vector2D(v.X * factor, v.Y * factor);
        }

        /// <summary>
        /// The dot product.
        /// </summary>
        public static double operator *(Vector2D a, Vector2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }
    }
}
