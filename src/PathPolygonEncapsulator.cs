/*
 * Builds a 2D outline, in the x-y plane, around the area that geometry sweeps as it moves through
 * a sequence of poses, by way of a bitmap. Each group's renderer paints the swept area into a
 * 24-bit image and EdgeDetection marks where the red channel changes. PolygonFromEdgeImage then
 * walks the marked boundary pixel by pixel and maps it back to world coordinates, and the outline
 * is thinned by radius and then by Ramer-Douglas-Peucker. The two public entry points then cut the
 * outline down to a vertex limit, either through its convex hull or by comparing a reduced outline
 * with a reduced hull. The SavePolygon overloads write debug images of a polygon over the
 * transformed geometry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using ABB.Robotics.Math;
using SafeMoveCommon;
using SafeMoveCommon.Extensions;
using SafeMoveCommon.Geometries;
using Math = System.Math;
using Vector2D = SafeMoveCommon.Math.Vector2D;

namespace SafeMoveAlgorithms
{
    using SafeMoveCommon.Math;

    /// <summary>
    /// Stateless; every call rasterizes from scratch, so the image size chosen by
    /// ImageWorldTransform drives the cost and the pixel resolution of the result.
    /// </summary>
    public static class PathPolygonEncapsulator
    {
        /// <summary>
        /// Always returns a convex polygon, unless the input is empty, in which case it returns
        /// null.
        /// </summary>
        public static SimplePolygon2D EncapsulatePathWithConvexPolygon(IEnumerable<GeometryPathGroup> geometryPathGroups, double pathBuffer, int maxVertices, IZoneValidator zoneValidator)
        {
            if (!geometryPathGroups.Any())
            {
                return null;
            }

            // The first group must hold at least one path, or First throws here, outside the try
            // block, so the raw LINQ exception reaches the caller.
            int numPoses = geometryPathGroups.First().GeometryPaths.First().Poses.Length;
            // Every path in every group must have the same pose count, because renderers index
            // poses by position across all paths of a group.
            bool allGeometryPathsContainSameNumberOfPoses = geometryPathGroups.All(p => p.GeometryPaths.All(g => g.Poses.Length == numPoses));
            if (!allGeometryPathsContainSameNumberOfPoses)
            {
                throw new AlgorithmException("All geometry paths must contain the same number of poses");
            }

            try
            {
                Stopwatch timer = new Stopwatch();
                timer.Start();

                const double ramerDouglasPeuckerMaxReduction = 0.01;
                Polygon2D reducedPolygon;
                // The hull of the traced outline already contains it, so reducing with minimal
                // area increase keeps the path covered while dropping to at most maxVertices;
                // zoneValidator can reject candidate reductions.
                if (!ConvexHull2D.CalculateConvexHull2D(EncapsulatePathWithPolygon(geometryPathGroups, pathBuffer, ramerDouglasPeuckerMaxReduction).Points).TryReduceVertexCount_MinimalAreaIncrease(maxVertices, out reducedPolygon, zoneValidator))
                {
                    throw new AlgorithmException($"Unable to reduce the convex hull to only contain {maxVertices} vertices");
                }
                SimplePolygon2D bestPolygon = new SimplePolygon2D(reducedPolygon);

                timer.Stop();
                return bestPolygon;
            }
            catch (ArgumentException e)
            {
                // Failures inside the pipeline, such as an image with no edge, surface as
                // InvalidOperationException and are rewrapped with the same message.
                throw new AlgorithmException(e.Message, e);
            }
            catch (InvalidOperationException e)
            {
                throw new AlgorithmException(e.Message, e);
            }
            catch (ExternalException e)
            {
                // ExternalException is what GDI+ raises on bitmap or drawing failures; it is
                // reported with a fixed message.
                throw new AlgorithmException("Unable to create Image to write to", e);
            }
        }

        /// <summary>
        /// Unlike the convex variant, this method may return a concave polygon when that is
        /// tighter.
        /// </summary>
        public static SimplePolygon2D EncapsulatePathWithPolygon(IEnumerable<GeometryPathGroup> geometryPathGroups, double pathBuffer, int maxVertices, IZoneValidator zoneValidator)
        {
            if (!geometryPathGroups.Any())
            {
                return null;
            }

            int numPoses = geometryPathGroups.First().GeometryPaths.First().Poses.Length;
            bool allGeometryPathsContainSameNumberOfPoses = geometryPathGroups.All(p => p.GeometryPaths.All(g => g.Poses.Length == numPoses));
            if (!allGeometryPathsContainSameNumberOfPoses)
            {
                throw new AlgorithmException("All geometry paths must contain the same number of poses");
            }

            try
            {
                Stopwatch timer = new Stopwatch();
                timer.Start();

                const double ramerDouglasPeuckerMaxReduction = 0.01;
                Polygon2D polygon = EncapsulatePathWithPolygon(geometryPathGroups, pathBuffer, ramerDouglasPeuckerMaxReduction);
                // Reduces the raw, possibly concave outline; the success flag is kept because a
                // failed reduction disqualifies this candidate.
                bool reduceSuccess = polygon.TryReduceVertexCount_MinimalAreaIncrease(maxVertices, out Polygon2D reducedPolygon, zoneValidator);
                SimplePolygon2D convexHull = ConvexHull2D.CalculateConvexHull2D(polygon.Points);
                // The hull reduction result is used whatever the return value; the vertex-count
                // check further down catches a hull that still has too many points.
                convexHull.TryReduceVertexCount_MinimalAreaIncrease(maxVertices, out Polygon2D reducedConvexHull, zoneValidator);
                convexHull = new SimplePolygon2D(reducedConvexHull);
                SimplePolygon2D bestPolygon;
                // A self-intersecting reduction is not a valid simple polygon, so the hull is used
                // instead.
                if (!reduceSuccess || reducedPolygon.IsSelfIntersecting())
                {
                    bestPolygon = convexHull;
                }
                else
                {
                    bestPolygon = new SimplePolygon2D(reducedPolygon);
                    // The smaller area wins; for example, a reduced outline of area 2.0 beats a
                    // hull of 2.3, while 2.5 would lose to it.
                    if (bestPolygon.Area > convexHull.Area)
                    {
                        bestPolygon = convexHull;
                    }
                }

                timer.Stop();
                // This covers the case where even the hull could not be brought down to
                // maxVertices.
                if (bestPolygon.Points.Count > maxVertices)
                {
                    throw new AlgorithmException($"Unable to create a polygon that encapsulates the given path with only {maxVertices} vertices");
                }

                return bestPolygon;
            }
            catch (ArgumentException e)
            {
                throw new AlgorithmException(e.Message, e);
            }
            catch (InvalidOperationException e)
            {
                throw new AlgorithmException(e.Message, e);
            }
            catch (ExternalException e)
            {
                throw new AlgorithmException("Unable to create Image to write to", e);
            }
        }

        /// <summary>
        /// The third argument is the Ramer-Douglas-Peucker tolerance.
        /// </summary>
        private static Polygon2D EncapsulatePathWithPolygon(IEnumerable<GeometryPathGroup> geometryPathGroups, double pathBuffer, double ramerDouglasPeuckerMaxReduction)
        {
            // Ramer-Douglas-Peucker may move the outline by up to its tolerance, so the buffer is
            // widened to compensate; for example, 0.05 with tolerance 0.01 becomes 0.07.
            pathBuffer += ramerDouglasPeuckerMaxReduction * 2.0;
            // The transform fixes the image size and the world-to-pixel mapping that is shared by
            // drawing, tracing and the conversion back to world coordinates.
            ImageWorldTransform transform = new ImageWorldTransform(geometryPathGroups, 1000.0, 10000000, 50 + (int)pathBuffer);
            using (Bitmap drawnPath = DrawPath(geometryPathGroups, pathBuffer, transform))
            using (Bitmap edgeImage = EdgeDetection(drawnPath))
            {
                // First drops points closer than 0.01 to the last kept point, which removes the
                // staircase of neighbouring pixels, then simplifies with the given tolerance.
                return PolygonFromEdgeImage(edgeImage, transform).ReduceVertexCount_Radius(0.01).ReduceVertexcCount_Ramer_Douglas_Peucker(ramerDouglasPeuckerMaxReduction);
            }
        }

        /// <summary>
        /// Expects a 24-bit image whose nonzero red bytes mark a single closed boundary, as
        /// produced by EdgeDetection.
        /// </summary>
        internal static Polygon2D PolygonFromEdgeImage(Bitmap edgeImage, ImageWorldTransform transform)
        {
            if (edgeImage.PixelFormat != PixelFormat.Format24bppRgb)
            {
                throw new InvalidOperationException("Cannot perform edge detect on images that has other formats than Format24bppRgb");
            }

            // The pixel bytes are copied out once so that the scan and the trace index a managed
            // array; rows are Stride bytes apart, which can exceed three times the width.
            BitmapData bitmapData = edgeImage.LockBits(new Rectangle(0, 0, edgeImage.Width, edgeImage.Height), ImageLockMode.ReadOnly, edgeImage.PixelFormat);

            int bytes = Math.Abs(bitmapData.Stride) * edgeImage.Height;
            byte[] rgbValues = new byte[bytes];
            Marshal.Copy(bitmapData.Scan0, rgbValues, 0, bytes);

            edgeImage.UnlockBits(bitmapData);

            // we start by finding an edge-pixel in the image
            // we know this is an edge pixel since it is the last marked pixel when scanning from the upper left image corner, left to right,top to bottom
            bool foundEdgePixel = false;
            int foundx = 0, foundy = 0;
            int imageWidth = edgeImage.Width;
            int imageHeight = edgeImage.Height;
            int pCount = 0;
            int CurrentRGBByte = 0;
            const int increment = 3;
            const int redOffset = 2;
            // Keeps overwriting the found position, so it ends at the last marked pixel in scan
            // order: the rightmost one on the lowest marked row.
            for (int j = 0; j < imageHeight; j++)
            {
                CurrentRGBByte = 0;
                for (int i = 0; i < imageWidth; i++)
                {
                    int currentPixel = pCount + CurrentRGBByte;
                    // Edge pixels are marked in the red color, so only the red color is checked.
                    if (rgbValues[currentPixel + redOffset] != 0) // So, if the current pixel is an edge pixel
                    {
                        foundEdgePixel = true;
                        foundx = i;
                        foundy = j;
                    }
                    CurrentRGBByte += increment;
                }
                pCount += bitmapData.Stride;
            }
            if (!foundEdgePixel)
            {
                throw new InvalidOperationException("The image does not contain any edge");
            }
            // this map stores wich of the pixels have been evaluated to see if they should be part of the polygon: 
            HashSet<int> previouslyEvaluated = new HashSet<int>();
            // the set of pixels (vertices) identified to be on the polygon
            List<Point> resultPixels = new List<Point>(imageWidth);

            // we now trace the polygon by searching the neighbouring pixels for the next edge pixel that has not been evaluated
            // when we arrive at the vertex again, the polygon has been covered and we are done
            resultPixels.Add(new Point(foundx, foundy));
            // The start pixel and the visited set use the key y times width plus x, which is
            // independent of Stride.
            int foundIndex = foundy * imageWidth + foundx;
            int currentIndex = 0;
            bool done = false;
            while (!done)
            {
                Point currentPoint = resultPixels[currentIndex];
                // Pixels stay in the visited set even after they are backtracked out of the list,
                // so dead ends are never entered twice.
                previouslyEvaluated.Add(currentPoint.Y * imageWidth + currentPoint.X);
                bool foundNext = false;
                bool foundStart = false;
                int foundNextx = 0;
                int foundNexty = 0;
                // search the neighbouring pixels
                for (int offsety = -1; offsety < 2 && !foundNext; offsety++)
                {
                    for (int offsetx = -1; offsetx < 2 && !foundNext; offsetx++)
                    {
                        int nextx = currentPoint.X + offsetx;
                        int nexty = currentPoint.Y + offsety;
                        int nextIndex = nexty * imageWidth + nextx;
                        // The 3x3 scan includes the centre offset, so when the current pixel is
                        // the start itself this flag is always set.
                        foundStart |= foundIndex == nextIndex;
                        // Bounds are checked before the byte offset is used; neighbours outside
                        // the image are skipped.
                        if (nextx >= 0 && nextx < imageWidth && nexty >= 0 && nexty < imageHeight && !previouslyEvaluated.Contains(nextIndex))
                        {
                            // The byte offset uses Stride for rows and three bytes per pixel, with
                            // red at offset 2 because GDI+ stores pixels as blue, green, red.
                            int currentPixel = nexty * bitmapData.Stride + nextx * increment;
                            if (rgbValues[currentPixel + redOffset] != 0) // --> We found the next pixel
                            {
                                foundNext = true;
                                foundNextx = nextx;
                                foundNexty = nexty;
                            }
                        }
                    }
                }
                // end of search

                // if we found any edge pixel, we add it to the result and continue the search at this pixel
                if (foundNext)
                {
                    // Neighbours are tried in row order from the row above, so the first unvisited
                    // marked pixel found decides the direction of the walk.
                    resultPixels.Add(new Point(foundNextx, foundNexty));
                    currentIndex = resultPixels.Count - 1;
                    continue;
                }
                // if we arrive here, we did not find any edge pixels, so we are either next to the starting-pixel or at a "corner" in the polygon, where we need to backtrack
                if (foundStart)
                {
                    // if we are at the starting pixel, we are done, otherwise we continue the search at the starting pixel
                    if (currentPoint.Y * imageWidth + currentPoint.X == foundIndex)
                    {
                        done = true;
                    }
                    else
                    {
                        // The walk returns to the start to look for unvisited boundary pixels from
                        // there; newly found ones are appended to the end of the list.
                        currentIndex = 0;
                    }
                }
                // if we are not next to the starting pixel, we drop the current pixel and traverse back by one pixel
                else
                {
                    // This dead end is dropped and the walk resumes at the previous pixel. The
                    // start is never removed, because at the start the centre offset always takes
                    // the branch above, which ends the loop.
                    resultPixels.RemoveAt(resultPixels.Count - 1);
                    currentIndex = resultPixels.Count - 1;
                }
            }

            // Fewer than three pixels cannot form an area, for example when the image holds a
            // single isolated edge pixel.
            if (resultPixels.Count < 3)
            {
                throw new AlgorithmException("Unable to find polygon in edge image");
            }

            // The pixel path is mapped back to world coordinates with the same transform used for
            // drawing.
            return new Polygon2D(transform.Transform(resultPixels));
        }

        /// <summary>
        /// Marks, in red only, every pixel where the red value changes along a row or a column; the
        /// other channels of the result stay zero.
        /// </summary>
        internal static Bitmap EdgeDetection(Bitmap image)
        {
            if (image.PixelFormat != PixelFormat.Format24bppRgb)
            {
                throw new InvalidOperationException("Cannot perform edge detect on images that has other formats than Format24bppRgb");
            }
            // The result is a new bitmap of the same size and format; the caller owns it and must
            // dispose it.
            Bitmap resultImage = new Bitmap(image.Width, image.Height, image.PixelFormat);

            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);

            int bytes = Math.Abs(bitmapData.Stride) * image.Height;
            byte[] rgbValues = new byte[bytes];
            // The output buffer shares the input's Stride layout, so the same byte offsets address
            // both.
            byte[] result = new byte[bytes];
            Marshal.Copy(bitmapData.Scan0, rgbValues, 0, bytes);

            image.UnlockBits(bitmapData);

            int imageWidth = image.Width;
            int imageHeight = image.Height;
            int pCount = 0; // PixelCount
            int nStride = 0; // The Index pixel Position in the Stride. 
            const int increment = 3; // Since the image is Black and White, the red/blue/green value should be the same... But I only check for the red values
            for (int j = 0; j < imageHeight; j++) // Height
            {
                nStride = 0;
                byte lastRGB = 0;
                for (int i = 0; i < imageWidth; i++) // Width
                {
                    int currentPixel = pCount + nStride;
                    byte currentRGB = rgbValues[currentPixel + 2];
                    // For example, the red values 0, 0, 255, 255, 0 in a row mark positions 2 and
                    // 4: the first filled pixel and the first empty pixel after it. A filled pixel
                    // on the last column is marked too, so shapes touching the border stay closed.
                    if (lastRGB != currentRGB || (i == imageWidth - 1 && currentRGB != 0))
                    {
                        result[currentPixel + 2] = 255;
                        lastRGB = currentRGB;
                    }
                    nStride += increment;
                }
                pCount += bitmapData.Stride;
            }
            nStride = 0;
            pCount = 0;
            for (int i = 0; i < imageWidth; i++)
            {
                pCount = 0;
                byte lastRGB = 0;
                // The column pass repeats the row logic vertically, which catches edges that are
                // horizontal and so show no change along a row.
                for (int j = 0; j < imageHeight; j++)
                {
                    int currentPixel = pCount + nStride;
                    byte newRGB = rgbValues[currentPixel + 2];
                    if (lastRGB != newRGB || (j == imageHeight - 1 && newRGB != 0))
                    {
                        result[currentPixel + 2] = 255;
                        lastRGB = newRGB;
                    }

                    pCount += bitmapData.Stride;
                }
                nStride += increment;
            }
            BitmapData resultBitmapData = resultImage.LockBits(new Rectangle(0, 0, resultImage.Width, resultImage.Height), ImageLockMode.WriteOnly, resultImage.PixelFormat);
            // Copying the whole buffer, padding included, works because the result was created
            // with the same size and format and so has the same Stride.
            Marshal.Copy(result, 0, resultBitmapData.Scan0, bytes);
            resultImage.UnlockBits(resultBitmapData);
            return resultImage;
        }

        /// <summary>
        /// Renders all groups into one fresh bitmap; the edge steps look only at the red channel,
        /// so renderers must paint covered areas with a nonzero red value.
        /// </summary>
        private static Bitmap DrawPath(IEnumerable<GeometryPathGroup> geometryPaths, double pathBuffer, ImageWorldTransform transform)
        {
            Bitmap bmp = new Bitmap(transform.ImageWidth, transform.ImageHeight, PixelFormat.Format24bppRgb);

            using (Graphics drawing = Graphics.FromImage(bmp))
            {
                foreach (GeometryPathGroup geometryPathGroup in geometryPaths)
                {
                    // Each group picks its own renderer, which receives the widened buffer and the
                    // shared transform.
                    geometryPathGroup.Renderer.RenderPath(transform, drawing, geometryPathGroup, pathBuffer);
                }                    
            }
            return bmp;
        }

        /// <summary>
        /// Thins a point sequence so that kept points are spaced by more than the given distance;
        /// an empty sequence makes First throw.
        /// </summary>
        internal static List<Vector2D> RemovePointByRadius(IEnumerable<Vector2D> path, double distance)
        {
            double distanceSquared = distance * distance;


            List<Vector2D> reducedPath = new List<Vector2D>();
            // The first point is always kept, and each later point is measured against the most
            // recently kept one, not against its predecessor.
            Vector2D currentPoint = path.First();
            reducedPath.Add(currentPoint);
            foreach (Vector2D point in path)
            {
                // This skips the first element, which equals the kept start, along with
                // near-duplicates of the last kept point.
                if (currentPoint.AlmostEquals(point))
                {
                    continue;
                }
                Vector2D currentToPoint = point - currentPoint;
                // The comparison is against the squared distance; for example, a distance of 0.01
                // gives a threshold of 0.0001.
                if (currentToPoint.LengthSqrt > distanceSquared)
                {
                    currentPoint = point;
                    reducedPath.Add(point);
                }
            }
            return reducedPath;
        }
        
        internal static void SavePolygon(Polygon2D polygon, string fileName, ImageWorldTransform transform, RobotPath path, bool drawVertices = true, bool drawNormals = true, bool drawPath = true)
        {
            // This forwards to the point overload with an empty point sequence and path drawing
            // turned off.
            SavePolygon(polygon, fileName, transform, Enumerable.Empty<Vector2D>(), drawVertices, drawNormals, false);
        }

        /// <summary>
        /// Draws a debug image: the filled polygon, numbered vertex dots, edge and vertex normals,
        /// and the bounding-box corners of each path geometry at every pose.
        /// </summary>
        internal static void SavePolygon(Polygon2D polygon, string fileName, ImageWorldTransform transform, IEnumerable<GeometryPathGroup> geometryPathGroups, bool drawVertices = true, bool drawNormals = true, bool drawPath = true)
        {
            List<Brush> brushes = new List<Brush> { Brushes.Blue, Brushes.White, Brushes.Yellow, Brushes.Pink };
            Bitmap bmp = new Bitmap(transform.ImageWidth, transform.ImageHeight, PixelFormat.Format24bppRgb);
            Graphics drawing = Graphics.FromImage(bmp);
            drawing.FillPolygon(Brushes.Green, transform.Transform(polygon.Points));
            if (drawVertices == true)
            {
                int brushCount = 0;
                foreach (Vector2D point in polygon.Points)
                {
                    Point drawPoint = transform.Transform(point);
                    drawing.FillEllipse(brushes[brushCount], new Rectangle(drawPoint.X - 5, drawPoint.Y - 5, 10, 10));
                    // The four colours repeat in order, so neighbouring vertices get different dot
                    // colours.
                    brushCount = (brushCount + 1) % brushes.Count;
                }

                int index = 0;
                Font font = new Font(FontFamily.GenericSansSerif, 20);
                foreach (Vector2D point in polygon.Points)
                {
                    Point drawPoint = transform.Transform(point);
                    drawing.DrawString(index.ToString(), font, Brushes.White, drawPoint);
                    index++;
                }
                font.Dispose();
            }
            if (drawNormals == true)
            {
                List<Vector2D> points = polygon.Points.ToList();
                List<Line2D> lines = new List<Line2D>();
                for (int i = 0; i < points.Count; i++)
                {
                    // The modulo closes the polygon, so the last edge runs from the last vertex
                    // back to vertex 0.
                    Line2D currentLine = new Line2D(points[i], points[(i + 1) % points.Count]);
                    // Each edge normal is drawn from the edge's midpoint.
                    Vector2D start = currentLine.Start + currentLine.Direction * (currentLine.Length / 2.0);
                    Vector2D end = start + currentLine.CounterClockwizeNormal;
                    Point drawStart = transform.Transform(start);
                    Point drawEnd = transform.Transform(end);
                    drawing.DrawLine(Pens.Yellow, drawStart, drawEnd);
                    lines.Add(currentLine);
                }
                for (int i = 0; i < points.Count; i++)
                {
                    // Vertex i sits between edge i-1 and edge i; for vertex 0 that is the closing
                    // edge. With four points, vertex 0 uses the edge from point 3 to point 0 and
                    // the edge from point 0 to point 1.
                    int previousLineIndex = i == 0 ? points.Count - 1 : i - 1;
                    Vector2D point = points[i];
                    Line2D previousLine = lines[previousLineIndex];
                    Line2D currentLine = lines[i];
                    // The pink line at each vertex follows a direction combined from the normals
                    // of its two adjacent edges.
                    Vector2D desiredNormal = Vector2D.InBetween(previousLine.CounterClockwizeNormal, currentLine.CounterClockwizeNormal);
                    Vector2D desiredEnd = point + desiredNormal;
                    Point drawStart = transform.Transform(point);
                    Point drawEnd = transform.Transform(desiredEnd);
                    drawing.DrawLine(Pens.Pink, drawStart, drawEnd);
                }
            }
            if (drawPath == true)
            {
                // Paths are flattened across all groups, so the groups are not told apart in the
                // image.
                foreach (GeometryPath path in geometryPathGroups.SelectMany(p => p.GeometryPaths))
                {
                    List<Vector3> poses = new List<Vector3>();
                    foreach (IGeometry geometry in path.Geometries)
                    {
                        BoundingBox box = geometry.GetBoundingBox();
                        // Only bounding-box corners are drawn, not the exact geometry, so the dots
                        // over-approximate the shape.
                        poses.AddRange(box.GetBoundingBoxPoints());
                    }

                    foreach (Matrix4 matrix in path.Poses)
                    {
                        foreach (Vector3 point in poses)
                        {
                            // Each corner is placed by each pose, and then only x and y are used,
                            // matching the plane that is rasterized.
                            Vector3 transformed = matrix.MultiplyPoint(point);
                            Point drawPoint = transform.Transform(new Vector2D(transformed.x, transformed.y));
                            drawing.FillEllipse(Brushes.RosyBrown, new Rectangle(drawPoint.X - 5, drawPoint.Y - 5, 10, 10));
                        }
                    }
                }                
            }
            // The file is written before the graphics and the bitmap are disposed; no try/finally
            // wraps this, so an exception earlier in the method leaves them undisposed.
            bmp.Save(fileName);
            drawing.Dispose();
            bmp.Dispose();
        }

        /// <summary>
        /// Same drawing as the group overload, except that the path is given directly as 2D points.
        /// </summary>
        internal static void SavePolygon(Polygon2D polygon, string fileName, ImageWorldTransform transform, IEnumerable<Vector2D> path, bool drawVertices = true, bool drawNormals = true, bool drawPath = true)
        {
            List<Brush> brushes = new List<Brush> { Brushes.Blue, Brushes.White, Brushes.Yellow, Brushes.Pink };
            Bitmap bmp = new Bitmap(transform.ImageWidth, transform.ImageHeight, PixelFormat.Format24bppRgb);
            Graphics drawing = Graphics.FromImage(bmp);
            drawing.FillPolygon(Brushes.Green, transform.Transform(polygon.Points));
            if (drawVertices == true)
            {
                int brushCount = 0;
                foreach (Vector2D point in polygon.Points)
                {
                    Point drawPoint = transform.Transform(point);
                    drawing.FillEllipse(brushes[brushCount], new Rectangle(drawPoint.X - 5, drawPoint.Y - 5, 10, 10));
                    brushCount = (brushCount + 1) % brushes.Count;
                }

                int index = 0;
                Font font = new Font(FontFamily.GenericSansSerif, 20);
                foreach (Vector2D point in polygon.Points)
                {
                    Point drawPoint = transform.Transform(point);
                    drawing.DrawString(index.ToString(), font, Brushes.White, drawPoint);
                    index++;
                }
                font.Dispose();
            }
            if (drawNormals == true)
            {
                List<Vector2D> points = polygon.Points.ToList();
                List<Line2D> lines = new List<Line2D>();
                for (int i = 0; i < points.Count; i++)
                {
                    Line2D currentLine = new Line2D(points[i], points[(i + 1) % points.Count]);
                    Vector2D start = currentLine.Start + currentLine.Direction * (currentLine.Length / 2.0);
                    Vector2D end = start + currentLine.CounterClockwizeNormal;
                    Point drawStart = transform.Transform(start);
                    Point drawEnd = transform.Transform(end);
                    drawing.DrawLine(Pens.Yellow, drawStart, drawEnd);
                    lines.Add(currentLine);
                }
                for (int i = 0; i < points.Count; i++)
                {
                    int previousLineIndex = i == 0 ? points.Count - 1 : i - 1;
                    Vector2D point = points[i];
                    Line2D previousLine = lines[previousLineIndex];
                    Line2D currentLine = lines[i];
                    Vector2D desiredNormal = Vector2D.InBetween(previousLine.CounterClockwizeNormal, currentLine.CounterClockwizeNormal);
                    Vector2D desiredEnd = point + desiredNormal;
                    Point drawStart = transform.Transform(point);
                    Point drawEnd = transform.Transform(desiredEnd);
                    drawing.DrawLine(Pens.Pink, drawStart, drawEnd);
                }
            }
            if (drawPath == true)
            {
                foreach (Vector2D point in path)
                {
                    Point drawPoint = transform.Transform(point);
                    drawing.FillEllipse(Brushes.Azure, new Rectangle(drawPoint.X - 5, drawPoint.Y - 5, 10, 10));
                }
            }
            bmp.Save(fileName);
            drawing.Dispose();
            bmp.Dispose();
        }

    }
}
