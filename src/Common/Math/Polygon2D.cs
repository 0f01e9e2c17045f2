using System.Collections.Generic;
using System.Linq;

namespace SafeMoveCommon.Math
{
    /// <summary>
    /// A closed polygon given by its corners in order.
    /// </summary>
    public class Polygon2D
    {
        public Polygon2D(IEnumerable<Vector2D> points)
        {
            Points = points.ToList();
        }

        public List<Vector2D> Points { get; private set; }
    }
}
