using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ABB.Robotics.Math;
using SafeMoveCommon.Math;

namespace SafeMoveAlgorithms
{
    /// <summary>
    /// Maps the x-y rectangle that the geometry paths reach to the pixels of an image with a
    /// margin round it, and back. Image x and y grow with world x and y.
    /// </summary>
    public class ImageWorldTransform
    {
        private readonly double scale;
        private readonly int margin;
        private readonly double minX;
        private readonly double minY;

        /// <summary>
        /// scale is in pixels per world unit; it is lowered where the image would hold more than
        /// maxPixelCount pixels. margin is in pixels.
        /// </summary>
        public ImageWorldTransform(IEnumerable<GeometryPathGroup> geometryPathGroups, double scale, int maxPixelCount, int margin)
        {
            List<Vector3> corners = (from path in geometryPathGroups.SelectMany(g => g.GeometryPaths)
                                     from geometry in path.Geometries
                                     from corner in geometry.GetBoundingBox().GetBoundingBoxPoints()
                                     from pose in path.Poses
                                     select pose.MultiplyPoint(corner)).ToList();
            minX = corners.Min(p => p.x);
            minY = corners.Min(p => p.y);
            double width = corners.Max(p => p.x) - minX;
            double height = corners.Max(p => p.y) - minY;

            // Solves (width * s + 2 * margin) * (height * s + 2 * margin) = maxPixelCount for s.
            double a = width * height;
            double b = 2.0 * margin * (width + height);
            double c = 4.0 * margin * margin - maxPixelCount;
            double largestScale = a > 0 ? (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a) : -c / b;
            this.scale = Math.Min(scale, largestScale);
            this.margin = margin;
            ImageWidth = (int)(width * this.scale) + 2 * margin + 1;
            ImageHeight = (int)(height * this.scale) + 2 * margin + 1;
        }

        public int ImageWidth { get; private set; }
        public int ImageHeight { get; private set; }

        /// <summary>
        /// A world length in pixels.
        /// </summary>
        public double Scale(double length)
        {
            return length * scale;
        }

        public Point Transform(Vector2D point)
        {
            return new Point((int)Math.Round((point.X - minX) * scale) + margin, (int)Math.Round((point.Y - minY) * scale) + margin);
        }

        public Point[] Transform(IEnumerable<Vector2D> points)
        {
            return points.Select(p => Transform(p)).ToArray();
        }

        public IEnumerable<Vector2D> Transform(IEnumerable<Point> pixels)
        {
            return pixels.Select(p => new Vector2D((p.X - margin) / scale + minX, (p.Y - margin) / scale + minY));
        }
    }
}
