using System;
using System.Collections.Generic;
using System.Linq;
using SafeMoveAlgorithms;
using SafeMoveCommon.Extensions;
using SafeMoveCommon.Math;
using Xunit;

namespace ZoneGeometry.Tests
{
    /// <summary>
    /// Checks that a polygon encloses sampled points and is a valid zone around them.
    /// </summary>
    internal static class ZoneAssert
    {
        /// <summary>
        /// Points on circles of the given radius round each centre.
        /// </summary>
        public static List<Vector2D> Circles(IEnumerable<Vector2D> centers, double radius)
        {
            return centers.SelectMany(c => Enumerable.Range(0, 72).Select(k => c + new Vector2D(Math.Cos(k * Math.PI / 36), Math.Sin(k * Math.PI / 36)) * radius)).ToList();
        }

        public static void Encloses(Polygon2D polygon, IEnumerable<Vector2D> points, double tolerance)
        {
            foreach (Vector2D point in points)
            {
                Assert.True(Contains(polygon, point) || Distance(polygon, point) <= tolerance, $"({point.X}, {point.Y}) lies {Distance(polygon, point)} outside");
            }
        }

        /// <summary>
        /// At most maxVertices corners, no crossing, every sample enclosed, and an area below 1.5
        /// times that of the samples' hull.
        /// </summary>
        public static void IsZone(SimplePolygon2D zone, int maxVertices, List<Vector2D> samples)
        {
            Assert.InRange(zone.Points.Count, 3, maxVertices);
            Assert.False(zone.IsSelfIntersecting());
            Encloses(zone, samples, 0.003);
            Assert.InRange(zone.Area, 0, 1.5 * ConvexHull2D.CalculateConvexHull2D(samples).Area);
        }

        private static bool Contains(Polygon2D polygon, Vector2D point)
        {
            bool inside = false;
            List<Vector2D> p = polygon.Points;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            {
                if ((p[i].Y > point.Y) != (p[j].Y > point.Y) && point.X < (p[j].X - p[i].X) * (point.Y - p[i].Y) / (p[j].Y - p[i].Y) + p[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static double Distance(Polygon2D polygon, Vector2D point)
        {
            List<Vector2D> p = polygon.Points;
            return Enumerable.Range(0, p.Count).Min(i =>
            {
                Vector2D a = p[i];
                Vector2D edge = p[(i + 1) % p.Count] - a;
                double t = Math.Max(0, Math.Min(1, ((point - a) * edge) / edge.LengthSqrt));
                return (a + edge * t - point).Length;
            });
        }
    }
}
