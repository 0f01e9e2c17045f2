using System.Drawing;
using System.Drawing.Drawing2D;

namespace SafeMoveAlgorithms
{
    /// <summary>
    /// Paints in red the area that one group of geometry paths sweeps.
    /// </summary>
    public abstract class PathRenderer
    {
        /// <summary>
        /// Shared by all renderers, which set its Width before each use. Its round caps and joins
        /// let a stroked centre line cover a sphere's sweep and a stroked outline add the radius
        /// all round.
        /// </summary>
        protected static readonly Pen DefaultPen = new Pen(Color.Red) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round };

        public abstract void RenderPath(ImageWorldTransform transform, Graphics graphics, GeometryPathGroup geometryPathGroup, double pathBuffer);
    }
}
