/*
 * A sphere given by centre and radius; its bounding box grows the centre by Radius on every axis,
 * so radius 0.1 at the origin spans -0.1 to 0.1.
 */
using ABB.Robotics.Math;

namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// The points within Radius of Center.
    /// </summary>
    public class Sphere : IGeometry
    {
        public Sphere(Vector3 center, double radius)
        {
            Center = center;
            Radius = radius;
        }

        public Vector3 Center { get; private set; }
        public double Radius { get; private set; }

        public BoundingBox GetBoundingBox()
        {
            return new BoundingBox(new[] { Center }, Radius);
        }
    }
}
