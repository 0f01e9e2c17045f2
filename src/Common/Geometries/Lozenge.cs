using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;

namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// The points within Radius of a flat core whose corners are Points.
    /// </summary>
    public class Lozenge : IGeometry
    {
        public Lozenge(IEnumerable<Vector3> points, double radius)
        {
            Points = points.ToList();
            Radius = radius;
        }

        public IEnumerable<Vector3> Points { get; private set; }
        public double Radius { get; private set; }

        public BoundingBox GetBoundingBox()
        {
            return new BoundingBox(Points, Radius);
        }
    }
}
