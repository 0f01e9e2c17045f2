using ABB.Robotics.Math;

namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// The points within Radius of the segment from Start to End.
    /// </summary>
    public class Capsule : IGeometry
    {
        public Capsule(Vector3 start, Vector3 end, double radius)
        {
            Start = start;
            End = end;
            Radius = radius;
        }

        public Vector3 Start { get; private set; }
        public Vector3 End { get; private set; }
        public double Radius { get; private set; }

        public BoundingBox GetBoundingBox()
        {
            return new BoundingBox(new[] { Start, End }, Radius);
        }
    }
}
