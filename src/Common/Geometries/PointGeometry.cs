using ABB.Robotics.Math;

namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// A single point, such as one point of a tool's point cloud.
    /// </summary>
    public class PointGeometry : IGeometry
    {
        public PointGeometry(Vector3 value)
        {
            Value = value;
        }

        public Vector3 Value { get; private set; }

        public BoundingBox GetBoundingBox()
        {
            return new BoundingBox(new[] { Value }, 0);
        }
    }
}
