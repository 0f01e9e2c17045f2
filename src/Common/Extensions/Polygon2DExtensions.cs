using SafeMoveCommon.Math;

namespace SafeMoveCommon.Extensions
{
    /// <summary>
    /// Checks on polygons that the encapsulation makes before it accepts one.
    /// </summary>
    public static class Polygon2DExtensions
    {
        /// <summary>
        /// Whether any two edges that do not meet at a corner cross each other.
        /// </summary>
        public static bool IsSelfIntersecting(this Polygon2D polygon)
        {
            int count = polygon.Points.Count;
            for (int i = 0; i < count; i++)
            {
                // The last edge meets the first one, so it is not tested against it.
                for (int j = i + 2; j < count - (i == 0 ? 1 : 0); j++)
                {
                    if (Line2D.Intersects(polygon.Points[i], polygon.Points[i + 1], polygon.Points[j], polygon.Points[(j + 1) % count]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
