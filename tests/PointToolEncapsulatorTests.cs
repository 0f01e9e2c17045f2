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

            Vector3[] picked = PointToolEncapsulator.EncapsulateTool(inner.Concat(corners), 4).ToArray();

            Assert.Equal(4, picked.Length);
            Assert.All(picked, p => Assert.Contains(p, corners));
        }

        [Fact]
        public void RobotPathNeedsPathsOfEqualLength()
        {
            Matrix4[] poses = { new Matrix4(new Vector3(0, 0, 0), 0), new Matrix4(new Vector3(1, 0, 0), 0) };

            Assert.Throws<ArgumentException>(() => new RobotPath(poses, poses.Take(1)));
        }
    }
}
