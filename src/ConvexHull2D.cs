using System.Collections.Generic;
using System.Linq;
using SafeMoveCommon.Math;

namespace SafeMoveAlgorithms
{
    /// <summary>
    /// The convex hull of points in the plane, by Andrew's monotone chain.
    /// </summary>
    public static class ConvexHull2D
    {
        /// <summary>
        /// Returns the hull's corners clockwise, the order in which CounterClockwizeNormal points
        /// out of the polygon. Points on a hull edge are left out.
        /// </summary>
        public static SimplePolygon2D CalculateConvexHull2D(IEnumerable<Vector2D> points)
        {
            List<Vector2D> sorted = points.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            List<Vector2D> hull = new List<Vector2D>();
            // The upper chain from left to right, then the lower chain back, each keeping only
            // right turns.
            foreach (IEnumerable<Vector2D> chain in new[] { sorted, Enumerable.Reverse(sorted) })
            {
                int chainStart = hull.Count;
                foreach (Vector2D point in chain)
                {
                    while (hull.Count >= chainStart + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], point) >= 0)
                    {
                        hull.RemoveAt(hull.Count - 1);
                    }
                    hull.Add(point);
                }
                // The last point of a chain is the first point of the other.
                hull.RemoveAt(hull.Count - 1);
            }
            return new SimplePolygon2D(new Polygon2D(hull));
        }

        private static double Cross(Vector2D origin, Vector2D a, Vector2D b)
        {
            Vector2D toA = a - origin;
            Vector2D toB = b - origin;
            return toA.X * toB.Y - toA.Y * toB.X;
        }
    }
}
