using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using SafeMoveCommon.Geometries;

namespace SafeMoveAlgorithms
{
    /// <summary>
    /// One set of geometries moved through a sequence of poses.
    /// </summary>
    public class GeometryPath
    {
        public GeometryPath(IEnumerable<Matrix4> poses, IEnumerable<IGeometry> geometries)
        {
            Poses = poses.ToArray();
            Geometries = geometries.ToList();
        }

        public Matrix4[] Poses { get; private set; }
        public IEnumerable<IGeometry> Geometries { get; private set; }
    }
}
