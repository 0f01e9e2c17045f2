/*
 * Draws the area that robot geometries sweep between consecutive poses onto a GDI+ Graphics,
 * projecting world points onto XY by dropping z and mapping them to image coordinates with
 * ImageWorldTransform. RenderPath loops over each path's pose pairs and every geometry, and
 * SweepGeometry dispatches to a sphere, capsule or lozenge routine. Each routine sets the pen
 * width to the scaled diameter plus pathBuffer before drawing the swept centre shape. A single
 * instance is exposed through Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using SafeMoveCommon.Geometries;
using SafeMoveCommon.Math;
using ABB.Robotics.Math;
using SafeMoveCommon;

namespace SafeMoveAlgorithms
{
    public class SSVRenderer : PathRenderer
    {
        /// <summary>
        /// The constructor is private, so Instance is the only object; it holds no state of its
        /// own.
        /// </summary>
        public static readonly SSVRenderer Instance = new SSVRenderer();
        
        private SSVRenderer()
        {

        }

        public override void RenderPath(ImageWorldTransform transform, System.Drawing.Graphics graphics, GeometryPathGroup geometryPathGroup, double pathBuffer)
        {
            if (geometryPathGroup == null)
                throw new ArgumentNullException("geometryPath");

            foreach (var geometryPath in geometryPathGroup.GeometryPaths)
            {
                // A path with fewer than two poses draws nothing; n poses give n − 1 sweeps per
                // geometry.
                for (int i = 0; i < geometryPath.Poses.Length - 1; ++i)
                {
                    Matrix4 curMatrix = geometryPath.Poses[i];
                    Matrix4 nextMatrix = geometryPath.Poses[i + 1];

                    foreach (var g in geometryPath.Geometries)
                    {
                        SweepGeometry(g, graphics, curMatrix, nextMatrix, transform, pathBuffer);
                    }
                }  
            }
        }

        private static void SweepGeometry(IGeometry geometry, Graphics graphics, Matrix4 curMatrix, Matrix4 nextMatrix, ImageWorldTransform transform, double pathBuffer)
        {
            // Only Sphere, Capsule and Lozenge are handled; any other type throws
            // ArgumentException.
            if (geometry is SafeMoveCommon.Geometries.Sphere)
                SweepSphere((Sphere)geometry, graphics, curMatrix, nextMatrix, transform, pathBuffer);
            else if (geometry is SafeMoveCommon.Geometries.Capsule)
                SweepCapsule((Capsule)geometry, graphics, curMatrix, nextMatrix, transform, pathBuffer);
            else if(geometry is SafeMoveCommon.Geometries.Lozenge)
                SweepLozenge((Lozenge)geometry, graphics, curMatrix, nextMatrix, transform, pathBuffer);
            else
                throw new ArgumentException("Unable to Sweep geomatry of type: " + geometry.GetType().Name + ". There is no implementation");
        }

        private static void SweepLozenge(Lozenge lozenge, Graphics graphics, Matrix4 curMatrix, Matrix4 nextMatrix, ImageWorldTransform transform, double pathBuffer)
        {
            // The lozenge's points at both poses, flattened to XY, are wrapped in one convex hull,
            // which is then filled and outlined.
            List<Vector2D> points = new List<Vector2D>(lozenge.Points.Count() * 2);
            points.AddRange(lozenge.Points.Select(p => curMatrix.MultiplyPoint(p)).Select(p => new Vector2D(p.x, p.y)));
            points.AddRange(lozenge.Points.Select(p => nextMatrix.MultiplyPoint(p)).Select(p => new Vector2D(p.x, p.y)));

            var hull = ConvexHull2D.CalculateConvexHull2D(points);

            var penHull = PathRenderer.DefaultPen;
            // Scale output is truncated to int and floored at 1: a scaled width of 0.4 still draws
            // 1 pixel wide.
            penHull.Width = Math.Max(1, (int)transform.Scale((lozenge.Radius * 2) + pathBuffer));
            var pointsHull = transform.Transform(hull.Points);
            graphics.FillPolygon(Brushes.Red, pointsHull);
            graphics.DrawPolygon(penHull, pointsHull);
        }

        private static void SweepCapsule(Capsule capsule, Graphics graphics, Matrix4 curMatrix, Matrix4 nextMatrix, ImageWorldTransform transform, double pathBuffer)
        {
            var pen = PathRenderer.DefaultPen;
            pen.Width = Math.Max(1, (int)transform.Scale((2 * capsule.Radius) + pathBuffer));

            var p1 = curMatrix.MultiplyPoint(capsule.Start);
            var p2 = nextMatrix.MultiplyPoint(capsule.Start);
            var p3 = curMatrix.MultiplyPoint(capsule.End);
            var p4 = nextMatrix.MultiplyPoint(capsule.End);

            // Ordering end and start at the current pose, then start and end at the next, walks
            // round the quadrilateral spanned by the capsule's axis at the two poses.
            var points = new Vector2D[]
            {
                new Vector2D(p3.x, p3.y),
                new Vector2D(p1.x, p1.y),
                new Vector2D(p2.x, p2.y),
                new Vector2D(p4.x, p4.y)
            };
            var imagePoints = transform.Transform(points);

            graphics.DrawPolygon(pen, imagePoints);
            graphics.FillPolygon(Brushes.Red, imagePoints);
        }

        private static void SweepSphere(Sphere sphere, Graphics graphics, Matrix4 curMatrix, Matrix4 nextMatrix, ImageWorldTransform transform, double pathBuffer)
        {
            var pen = PathRenderer.DefaultPen;
            pen.Width = Math.Max(1, (int)transform.Scale((2 * sphere.Radius) + pathBuffer));

            var p1 = curMatrix.MultiplyPoint(sphere.Center);
            var p2 = nextMatrix.MultiplyPoint(sphere.Center);

            var points = new Vector2D[]
            {
                new Vector2D(p1.x, p1.y),
                new Vector2D(p2.x, p2.y)
            };
            var imagePoints = transform.Transform(points);

            // The centre's motion becomes one thick line whose pen width carries the sphere's
            // diameter plus the buffer.
            graphics.DrawLine(pen, imagePoints[0], imagePoints[1]);
        }
    }
}
