/*
 * Pairs geometry paths with the renderer that paints them. The constructor copies the given paths
 * into a new list, so later changes to the passed sequence do not reach the group.
 */
using System.Collections.Generic;
using System.Linq;

namespace SafeMoveAlgorithms
{
    /// <summary>
    /// Geometry paths that one renderer paints together.
    /// </summary>
    public class GeometryPathGroup
    {
        public GeometryPathGroup(IEnumerable<GeometryPath> geometryPaths, PathRenderer renderer)
        {
            GeometryPaths = geometryPaths.ToList();
            Renderer = renderer;
        }

        public IEnumerable<GeometryPath> GeometryPaths { get; private set; }
        public PathRenderer Renderer { get; private set; }
    }
}
