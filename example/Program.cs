/*
 * Computes three zones for a sample tool swept along x and prints them. Five poses carry a sphere,
 * a capsule and a lozenge, grouped under SSVRenderer. They also carry the points that
 * PointToolEncapsulator picks from a small cloud, grouped under PointsConvexHullRenderer. Both
 * groups go to PathPolygonEncapsulator with a buffer of 0.05 and a validator that accepts every
 * polygon. Print writes each result's area and corners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using SafeMoveAlgorithms;
using SafeMoveCommon;
using SafeMoveCommon.Geometries;
using SafeMoveCommon.Math;

namespace Example
{
    /// <summary>
    /// Computes the zones of a tool moved one metre along x while turning, and prints their corners.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Pose i translates by 0.25 * i along x and turns 0.2 * i radians about z, so the last
            // pose, i = 4, sits at x = 1 turned 0.8 radians.
            List<Matrix4> poses = Enumerable.Range(0, 5).Select(i => new Matrix4(new Vector3(0.25 * i, 0, 0), 0.2 * i)).ToList();
            IGeometry[] tool =
            {
                new Sphere(new Vector3(0, 0, 0), 0.1),
                new Capsule(new Vector3(0, 0, 0), new Vector3(0.3, 0, 0), 0.05),
                new Lozenge(new[] { new Vector3(0, 0.2, 0), new Vector3(0.1, 0.2, 0), new Vector3(0.1, 0.3, 0) }, 0.02)
            };
            GeometryPathGroup[] ssvGroups = { new GeometryPathGroup(new[] { new GeometryPath(poses, tool) }, SSVRenderer.Instance) };

            // The corners of a 0.2 by 0.1 rectangle plus its centre, which lies inside them.
            Vector3[] cloud = { new Vector3(0, 0, 0), new Vector3(0.2, 0, 0), new Vector3(0.2, 0.1, 0), new Vector3(0, 0.1, 0), new Vector3(0.1, 0.05, 0) };
            IEnumerable<Vector3> extremePoints = PointToolEncapsulator.EncapsulateTool(cloud, 4);
            Console.WriteLine("Tool points: " + string.Join(" ", extremePoints.Select(p => $"({p.x:0.###}, {p.y:0.###})")));
            GeometryPath pointPath = new GeometryPath(poses, extremePoints.Select(p => new PointGeometry(p)));
            GeometryPathGroup[] pointGroups = { new GeometryPathGroup(new[] { pointPath }, PointsConvexHullRenderer.Instance) };

            // The fourth argument caps the corner count: eight for the two sweep zones, six for
            // the point-tool zone.
            Print("Convex SSV zone", PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(ssvGroups, 0.05, 8, new AcceptAll()));
            Print("SSV zone", PathPolygonEncapsulator.EncapsulatePathWithPolygon(ssvGroups, 0.05, 8, new AcceptAll()));
            Print("Point tool zone", PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(pointGroups, 0.05, 6, new AcceptAll()));
        }

        private static void Print(string name, SimplePolygon2D zone)
        {
            Console.WriteLine($"{name}, area {zone.Area:0.###}: " + string.Join(" ", zone.Points.Select(p => $"({p.X:0.###}, {p.Y:0.###})")));
        }

        private class AcceptAll : IZoneValidator
        {
            /// <summary>
            /// Returns None with empty reasons whatever the polygon, so no candidate is refused.
            /// </summary>
            public ValidationStatus Validate(Polygon2D polygon, out string reasons)
            {
                reasons = string.Empty;
                return ValidationStatus.None;
            }
        }
    }
}
