/*
 * Tests PathPolygonEncapsulator's convex and concave zones on an L-shaped motion. Each zone test
 * builds its groups and calls the encapsulator with a buffer of 0.05 and at most eight corners. It
 * then hands the zone and a set of sample points to ZoneAssert.IsZone. The samples are circles
 * placed along where each geometry passes. Further tests expect null for empty input and
 * AlgorithmException for inputs the encapsulator cannot use.
 */
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using SafeMoveAlgorithms;
using SafeMoveCommon;
using SafeMoveCommon.Geometries;
using SafeMoveCommon.Math;
using Xunit;

namespace ZoneGeometry.Tests
{
    public class PathPolygonEncapsulatorTests
    {
        private const double Buffer = 0.05;
        private const int MaxVertices = 8;

        private static readonly Vector3[] LozengeCore = { new Vector3(0, 0.2, 0), new Vector3(0.1, 0.2, 0), new Vector3(0.1, 0.3, 0) };
        private static readonly Vector3[] Cloud = { new Vector3(0, 0, 0), new Vector3(0.2, 0, 0), new Vector3(0.2, 0.1, 0), new Vector3(0, 0.1, 0), new Vector3(0.1, 0.05, 0) };

        /// <summary>
        /// An L-shaped motion: one metre along x, then one along y, turning 0.1 radians a step
        /// about z.
        /// </summary>
        private static readonly Vector3[] Translations = { new Vector3(0, 0, 0), new Vector3(0.5, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0.5, 0), new Vector3(1, 1, 0) };
        /// <summary>
        /// Pose i turns 0.1 * i radians about z, so the last pose, at (1, 1), is turned 0.4
        /// radians.
        /// </summary>
        private static readonly Matrix4[] Poses = Translations.Select((t, i) => new Matrix4(t, 0.1 * i)).ToArray();

        /// <summary>
        /// Builds new geometries and a new group on each call, so no two encapsulations share path
        /// objects.
        /// </summary>
        private static GeometryPathGroup[] SsvGroups()
        {
            IGeometry[] tool =
            {
                new Sphere(new Vector3(0, 0, 0), 0.1),
                new Capsule(new Vector3(0, 0, 0), new Vector3(0.3, 0, 0), 0.05),
                new Lozenge(LozengeCore, 0.02)
            };
            return new[] { new GeometryPathGroup(new[] { new GeometryPath(Poses, tool) }, SSVRenderer.Instance) };
        }

        /// <summary>
        /// The swept area of SsvGroups, grown by half the buffer: the sphere along its whole path,
        /// the capsule and the lozenge at each pose.
        /// </summary>
        private static List<Vector2D> SsvSamples()
        {
            // Sphere centres every 0.02. For i from 0 to 50, x runs from 0 to 1 along y = 0. For i
            // from 51 to 100, y runs from 0.02 to 1 along x = 1, tracing both legs of the L.
            IEnumerable<Vector3> sphereCenters = Enumerable.Range(0, 101).Select(i => i <= 50 ? new Vector3(0.02 * i, 0, 0) : new Vector3(1, 0.02 * (i - 50), 0));
            // Each circle has the sphere's radius 0.1 plus 0.025, half the buffer.
            List<Vector2D> samples = ZoneAssert.Circles(sphereCenters.Select(Flat), 0.1 + Buffer / 2);
            foreach (Matrix4 pose in Poses)
            {
                // Eleven points every 0.03 from the capsule's start to its end at 0.3, each posed
                // and ringed with radius 0.05 + 0.025 = 0.075; the capsule is sampled only at the
                // five poses, not between them.
                samples.AddRange(ZoneAssert.Circles(Enumerable.Range(0, 11).Select(i => Flat(pose.MultiplyPoint(new Vector3(0.03 * i, 0, 0)))), 0.05 + Buffer / 2));
                // Only the three corners of the lozenge core are ringed, with radius 0.02 + 0.025
                // = 0.045.
                samples.AddRange(ZoneAssert.Circles(LozengeCore.Select(p => Flat(pose.MultiplyPoint(p))), 0.02 + Buffer / 2));
            }
            return samples;
        }

        private static Vector2D Flat(Vector3 point)
        {
            return new Vector2D(point.x, point.y);
        }

        [Fact]
        public void ConvexPolygonEnclosesSweptSsvGeometries()
        {
            SimplePolygon2D zone = PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(SsvGroups(), Buffer, MaxVertices, VertexCountValidator.AcceptAll);

            ZoneAssert.IsZone(zone, MaxVertices, SsvSamples());
        }

        [Fact]
        public void PolygonEnclosesSweptSsvGeometriesAndIsSmallerThanTheReducedHull()
        {
            SimplePolygon2D zone = PathPolygonEncapsulator.EncapsulatePathWithPolygon(SsvGroups(), Buffer, MaxVertices, VertexCountValidator.AcceptAll);
            SimplePolygon2D convex = PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(SsvGroups(), Buffer, MaxVertices, VertexCountValidator.AcceptAll);

            ZoneAssert.IsZone(zone, MaxVertices, SsvSamples());
            // The L-shaped sweep leaves a dent that the concave zone follows.
            Assert.True(zone.Area < 0.8 * convex.Area);
        }

        [Fact]
        public void PointToolZoneEnclosesSweptPoints()
        {
            GeometryPath path = new GeometryPath(Poses, Cloud.Select(p => new PointGeometry(p)));
            GeometryPathGroup[] groups = { new GeometryPathGroup(new[] { path }, PointsConvexHullRenderer.Instance) };

            // The point cloud under PointsConvexHullRenderer goes to the concave encapsulation
            // here, not the convex one.
            SimplePolygon2D zone = PathPolygonEncapsulator.EncapsulatePathWithPolygon(groups, Buffer, MaxVertices, VertexCountValidator.AcceptAll);

            // Rings each of the five cloud points at each of the five poses, 25 centres in all,
            // with radius 0.025, half the buffer.
            ZoneAssert.IsZone(zone, MaxVertices, ZoneAssert.Circles(Poses.SelectMany(pose => Cloud.Select(p => Flat(pose.MultiplyPoint(p)))), Buffer / 2));
        }

        [Fact]
        public void NoGroupsGiveNull()
        {
            // An empty group array yields null from both methods rather than an exception.
            Assert.Null(PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(new GeometryPathGroup[0], Buffer, MaxVertices, VertexCountValidator.AcceptAll));
            Assert.Null(PathPolygonEncapsulator.EncapsulatePathWithPolygon(new GeometryPathGroup[0], Buffer, MaxVertices, VertexCountValidator.AcceptAll));
        }

        [Fact]
        public void UnusableInputGivesAlgorithmException()
        {
            IGeometry[] sphere = { new Sphere(new Vector3(0, 0, 0), 0.1) };
            // One group whose two paths have five and three poses.
            GeometryPathGroup unequalPoses = new GeometryPathGroup(new[] { new GeometryPath(Poses, sphere), new GeometryPath(Poses.Take(3), sphere) }, SSVRenderer.Instance);
            // A PointGeometry inside a group painted by SSVRenderer.
            GeometryPathGroup pointInSsv = new GeometryPathGroup(new[] { new GeometryPath(Poses, new[] { new PointGeometry(new Vector3(0, 0, 0)) }) }, SSVRenderer.Instance);
            // A path with a single pose.
            GeometryPathGroup singlePose = new GeometryPathGroup(new[] { new GeometryPath(Poses.Take(1), sphere) }, SSVRenderer.Instance);

            Assert.Throws<AlgorithmException>(() => PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(new[] { unequalPoses }, Buffer, MaxVertices, VertexCountValidator.AcceptAll));
            Assert.Throws<AlgorithmException>(() => PathPolygonEncapsulator.EncapsulatePathWithPolygon(new[] { unequalPoses }, Buffer, MaxVertices, VertexCountValidator.AcceptAll));
            Assert.Throws<AlgorithmException>(() => PathPolygonEncapsulator.EncapsulatePathWithPolygon(new[] { pointInSsv }, Buffer, MaxVertices, VertexCountValidator.AcceptAll));
            Assert.Throws<AlgorithmException>(() => PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(new[] { singlePose }, Buffer, MaxVertices, VertexCountValidator.AcceptAll));
            // A limit of two corners, fewer than any polygon has.
            Assert.Throws<AlgorithmException>(() => PathPolygonEncapsulator.EncapsulatePathWithConvexPolygon(SsvGroups(), Buffer, 2, VertexCountValidator.AcceptAll));
        }
    }
}
