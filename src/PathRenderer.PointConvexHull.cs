/*
 * Paints the area that a group of point geometries sweeps between each pair of consecutive poses.
 * For each pair it projects all points at both poses onto x-y and paints their convex hull in red,
 * outlined with a pen as wide as the scaled buffer. A single shared instance is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SafeMoveCommon.Geometries;

namespace SafeMoveAlgorithms
{
    public class PointsConvexHullRenderer : PathRenderer
    {
        public static readonly PointsConvexHullRenderer Instance = new PointsConvexHullRenderer();

        private PointsConvexHullRenderer()
        {
        }

        public override void RenderPath(ImageWorldTransform transform, Graphics graphics, GeometryPathGroup geometryPathGroup, double pathBuffer)
        {
            if (geometryPathGroup == null)
            {
                throw new ArgumentNullException(nameof(GeometryPath));
            }

            // The pose count comes from the first path; with fewer than two poses, nothing is
            // drawn.
            int posesLength = geometryPathGroup.GeometryPaths.First().Poses.Length;
            List<SafeMoveCommon.Math.Vector2D> vertices = new List<SafeMoveCommon.Math.Vector2D>();
            for (int i = 0; i < posesLength - 1; i++)
            {
                vertices.Clear();
                foreach(GeometryPath geometryPath in geometryPathGroup.GeometryPaths)
                {
                    ABB.Robotics.Math.Matrix4 matrix = geometryPath.Poses[i];
                    ABB.Robotics.Math.Matrix4 nextMatrix = geometryPath.Poses[i + 1];
                    foreach (IGeometry geometry in geometryPath.Geometries)
                    {
                        // Every geometry must be a PointGeometry, or the cast throws.
                        PointGeometry point = (PointGeometry)geometry;

                        ABB.Robotics.Math.Vector3 transformedPoint = matrix.MultiplyPoint(point.Value);
                        ABB.Robotics.Math.Vector3 nextTransformedPoint = nextMatrix.MultiplyPoint(point.Value);
                        vertices.Add(new SafeMoveCommon.Math.Vector2D(transformedPoint.x, transformedPoint.y));
                        vertices.Add(new SafeMoveCommon.Math.Vector2D(nextTransformedPoint.x, nextTransformedPoint.y));
                    }
                }
                Pen pen = DefaultPen;
                // The pen is at least one pixel wide; for example, a scaled buffer of 0.4
                // truncates to 0 and is raised to 1. The outline straddles the hull edges and so
                // widens the painted area by half the pen width.
                pen.Width = Math.Max(1, (int)transform.Scale(pathBuffer));
                var polygon = ConvexHull2D.CalculateConvexHull2D(vertices);
                Point[] pixels = transform.Transform(polygon.Points);
                // The red fill is what the edge detection keys on.
                graphics.FillPolygon(Brushes.Red, pixels);
                graphics.DrawPolygon(pen, pixels);
            }
        }
    }
}
