namespace SafeMoveCommon.Math
{
    /// <summary>
    /// The segment from Start to an end point, with its unit direction and its length.
    /// </summary>
    public class Line2D
    {
        public Line2D(Vector2D start, Vector2D end)
        {
            Vector2D delta = end - start;
            Start = start;
            Length = delta.Length;
            Direction = delta.Normalized();
        }

        public Vector2D Start { get; private set; }
        public Vector2D Direction { get; private set; }
        public double Length { get; private set; }

        public Vector2D CounterClockwizeNormal
        {
            get { return Direction.GetCounterClockwizeNormal(); }
        }

        /// <summary>
        /// The distance from point to the infinite line.
        /// </summary>
        public double PerpendicularDistance(Vector2D point)
        {
            return System.Math.Abs(Cross(point - Start, Direction));
        }

        /// <summary>
        /// Finds where the two infinite lines cross: intersection = Start + Direction * k =
        /// other.Start + other.Direction * l. Returns false for parallel lines.
        /// </summary>
        public bool Intersects(Line2D other, out Vector2D intersection, out double k, out double l, out bool areParallel)
        {
            double denominator = Cross(Direction, other.Direction);
            areParallel = System.Math.Abs(denominator) < 1e-9;
            if (areParallel)
            {
                intersection = new Vector2D();
                k = double.NaN;
                l = double.NaN;
                return false;
            }

            Vector2D startToStart = other.Start - Start;
            k = Cross(startToStart, other.Direction) / denominator;
            l = Cross(startToStart, Direction) / denominator;
            intersection = Start + Direction * k;
            return true;
        }

        /// <summary>
        /// Whether segment a1-a2 crosses segment b1-b2; segments that only touch do not cross.
        /// </summary>
        public static bool Intersects(Vector2D a1, Vector2D a2, Vector2D b1, Vector2D b2)
        {
            return Cross(a2 - a1, b1 - a1) * Cross(a2 - a1, b2 - a1) < 0 &&
                   Cross(b2 - b1, a1 - b1) * Cross(b2 - b1, a2 - b1) < 0;
        }

        private static double Cross(Vector2D a, Vector2D b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}
