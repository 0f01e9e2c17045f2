namespace SafeMoveCommon.Math
{
    /// <summary>
    /// A polygon that does not cross itself, so it encloses an area.
    /// </summary>
    public class SimplePolygon2D : Polygon2D
    {
        public SimplePolygon2D(Polygon2D polygon)
            : base(polygon.Points)
        {
        }

        /// <summary>
        /// The enclosed area by the shoelace formula, positive in either orientation.
        /// </summary>
        public double Area
        {
            get
            {
                double twiceArea = 0;
                for (int i = 0; i < Points.Count; i++)
                {
                    Vector2D a = Points[i];
                    Vector2D b = Points[(i + 1) % Points.Count];
                    twiceArea += a.X * b.Y - b.X * a.Y;
                }
                return System.Math.Abs(twiceArea) / 2;
            }
        }
    }
}
