using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;

namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// The axis-aligned box around a set of points grown by a radius.
    /// </summary>
    public class BoundingBox
    {
        private readonly Vector3 min;
        private readonly Vector3 max;

        public BoundingBox(IEnumerable<Vector3> points, double radius)
        {
            min = new Vector3(points.Min(p => p.x) - radius, points.Min(p => p.y) - radius, points.Min(p => p.z) - radius);
            max = new Vector3(points.Max(p => p.x) + radius, points.Max(p => p.y) + radius, points.Max(p => p.z) + radius);
        }

        /// <summary>
        /// The eight corners of the box.
        /// </summary>
        public IEnumerable<Vector3> GetBoundingBoxPoints()
        {
            foreach (double x in new[] { min.x, max.x })
            {
                foreach (double y in new[] { min.y, max.y })
                {
                    foreach (double z in new[] { min.z, max.z })
                    {
                        yield return new Vector3(x, y, z);
                    }
                }
            }
        }
    }
}
