/*
 * Tests that PointToolEncapsulator.EncapsulateTool returns exactly the requested number of points
 * taken from the outside of the cloud. When more points are asked for than the cloud holds, it
 * repeats points. A second test expects RobotPath to refuse pose sequences of unequal length.
 */
using System;
using System.Linq;
using ABB.Robotics.Math;
using SafeMoveAlgorithms;
using Xunit;

namespace ZoneGeometry.Tests
{
    public class PointToolEncapsulatorTests
    {
        [Fact]
        public void EncapsulateToolPicksOuterPoints()
        {
            Vector3[] corners = { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
            Vector3[] inner = { new Vector3(0, 0, 0), new Vector3(0.3, -0.2, 0), new Vector3(-0.4, 0.5, 0), new Vector3(0.5, 0.5, 0) };

            // Four inner points and the corners of the square from (-1, -1) to (1, 1); asking for
            // four must return only corners, in any order.
            Vector3[] picked = PointToolEncapsulator.EncapsulateTool(inner.Concat(corners), 4).ToArray();

            Assert.Equal(4, picked.Length);
            Assert.All(picked, p => Assert.Contains(p, corners));

            // (3, 3) is picked again in the fourth round; its first line's distances still count
            // in the fifth, which then picks (3, -2) and not the inner point (2, 1).
            Vector3[] few = { new Vector3(3, 3, 0), new Vector3(3, -2, 0), new Vector3(0, 3, 0), new Vector3(2, 1, 0) };
            Assert.Equal(new[] { few[0], few[1], few[2], few[0], few[1] }, PointToolEncapsulator.EncapsulateTool(few, 5));
        }

        [Fact]
        public void RobotPathNeedsPathsOfEqualLength()
        {
            Matrix4[] poses = { new Matrix4(new Vector3(0, 0, 0), 0), new Matrix4(new Vector3(1, 0, 0), 0) };

            // Two poses against one.
            Assert.Throws<ArgumentException>(() => new RobotPath(poses, poses.Take(1)));
        }
    }
}
