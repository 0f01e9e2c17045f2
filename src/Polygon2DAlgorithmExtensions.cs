/*
 * Reshapes closed 2D polygons: offsetting vertices, thinning them by distance or by
 * Ramer–Douglas–Peucker, and cutting the vertex count at the least added area. The area-based
 * reduction keeps the vertices in a list and the boundary as a ring of Edge objects linked both
 * ways. Removing an edge moves one vertex, relinks the ring, clears the edge's RemovalCost to mark
 * it gone and reprices its two neighbours with CalculateEdgeRemovalCost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SafeMoveCommon.Math;
using SafeMoveCommon;

namespace SafeMoveAlgorithms
{
    public static class Polygon2DAlgorithmExtensions
    {
        /// <summary>
        /// Moves every vertex by magnitude along the normalized Vector2D.InBetween of the
        /// counter-clockwise normals of its incoming and outgoing edges; magnitude 0 returns the
        /// same instance. Since i runs 1..Count with wrap-around, the output starts with vertex 1
        /// and ends with vertex 0 (for 4 points: 1, 2, 3, 0).
        /// </summary>
        public static Polygon2D Expand(this Polygon2D polygon, double magnitude)
        {
            if (magnitude == 0)
                return polygon;

            // Calculate new points for polygon
            List<Vector2D> newPoints = new List<Vector2D>();
            for (int i = 1; i < polygon.Points.Count + 1; ++i)
            {
                var p1 = polygon.Points[(i - 1) % polygon.Points.Count];
                var p3 = polygon.Points[(i + 1) % polygon.Points.Count];
                var p2 = polygon.Points[i % polygon.Points.Count];
                var d1 = p2 - p1;
                var d2 = p3 - p2;

                var c1 = d1.GetCounterClockwizeNormal();
                var c2 = d2.GetCounterClockwizeNormal();
                var inbetween = Vector2D.InBetween(c1, c2).Normalized();

                var newPoint = p2 + inbetween * magnitude;
                newPoints.Add(newPoint);

            }

            // Make polygon
            Polygon2D expandedPolygon = new Polygon2D(newPoints);
            return expandedPolygon;
        }

        /// <summary>
        /// Keeps a vertex, then skips every following vertex closer than maxRadius to it, comparing
        /// squared lengths against maxDistanceSquared. Vertex 0 first trims trailing vertices
        /// within maxRadius of it by lowering nPoints. With maxRadius 1.5 and
        /// (0,0),(1,0),(2,0),(2,2),(0,1): (0,1) is trimmed, (1,0) is skipped, and the result is
        /// (0,0),(2,0),(2,2); an empty polygon gives an empty one.
        /// </summary>
        public static Polygon2D ReduceVertexCount_Radius(this Polygon2D polygon, double maxRadius)
        {
            double maxDistanceSquared = maxRadius * maxRadius;
            List<Vector2D> newPoints = new List<Vector2D>(polygon.Points.Count / 2);

            int nPoints = polygon.Points.Count;
            int i = 0;
            while (i < nPoints)
            {
                Vector2D p = polygon.Points[i];
                newPoints.Add(p);

                Vector2D point = new Vector2D();
                Vector2D delta;
                if (i == 0)
                {
                    // Stops at the first vertex from the end that is at least maxRadius away, or
                    // at index 0; nPoints = j + 1 keeps that vertex and cuts off those after it.
                    int j = nPoints;
                    do
                    {
                        point = polygon.Points[--j % nPoints];
                        delta = p - point;
                    } while (delta.LengthSqrt < maxDistanceSquared && j > 0);
                    nPoints = j + 1;
                }

                // At i == nPoints the modulo reads vertex 0, keeping the index in range while the
                // loop condition ends the walk.
                do
                {
                    point = polygon.Points[++i % nPoints];
                    delta = p - point;
                } while (delta.LengthSqrt < maxDistanceSquared && i < nPoints);
            }

            return new Polygon2D(newPoints);
        }

        /// <summary>
        /// Splits the ring at the vertex farthest from vertex 0, simplifies both open chains and
        /// joins them, so vertex 0, the split vertex and the last vertex always survive. An empty
        /// polygon throws from points.First() in the overload.
        /// </summary>
        public static Polygon2D ReduceVertexcCount_Ramer_Douglas_Peucker(this Polygon2D polygon, double epsilon)
        {
            int splitIndex = FindPolygonVerticesSplitPointForRamerDouglasPeucker(polygon.Points.ToList());
            List<Vector2D> aList = polygon.Points.Take(splitIndex + 1).ToList();
            List<Vector2D> bList = polygon.Points.Skip(splitIndex).ToList();

            double a;
            double b;

            aList = ReduceVertexcCount_Ramer_Douglas_Peucker(aList, epsilon, out a);
            bList = ReduceVertexcCount_Ramer_Douglas_Peucker(bList, epsilon, out b);

            // bList begins with the split vertex that already ends aList, so it is skipped to
            // appear once.
            aList.AddRange(bList.Skip(1));
            return new Polygon2D(aList);
        }

        /// <summary>
        /// Index of the vertex with the largest squared distance from points[0]; ties keep the
        /// earliest, and 0 is returned if none is farther.
        /// </summary>
        private static int FindPolygonVerticesSplitPointForRamerDouglasPeucker(List<Vector2D> points)
        {
            double dMax = 0;
            int index = 0;

            for (int i = 1; i < points.Count; i++)
            {
                double d = (points[i] - points[0]).LengthSqrt;
                if (d > dMax)
                {
                    index = i;
                    dMax = d;
                }
            }

            return index;
        }

        /// <summary>
        /// Keeps the chain's endpoints and splits recursively at the interior point farthest from
        /// the line between them while that distance, as PerpendicularDistance gives it, exceeds
        /// epsilon: with epsilon 0.5 a point 0.1 off is dropped, one 0.8 off is kept. nextEpsilon
        /// is the smallest distance that caused a split in this call or below it, or
        /// double.MaxValue if none did.
        /// </summary>
        private static List<Vector2D> ReduceVertexcCount_Ramer_Douglas_Peucker(List<Vector2D> points, double epsilon, out double nextEpsilon)
        {
            nextEpsilon = double.MaxValue;
            // Find the point with the maximum distance
            double dMax = 0;
            int index = 0;

            Line2D baseLine = new Line2D(points.First(), points.Last());

            for (int i = 1; i < points.Count - 1; i++)
            {
                double d = baseLine.PerpendicularDistance(points[i]);
                if (d > dMax)
                {
                    index = i;
                    dMax = d;
                }
            }

            // If max distance is greater than epsilon, recursively simplify
            if (dMax > epsilon)
            {
                // Recursive call
                double nextE1;
                List<Vector2D> aList = ReduceVertexcCount_Ramer_Douglas_Peucker(points.Take(index + 1).ToList(), epsilon, out nextE1);
                double nextE2;
                List<Vector2D> bList = ReduceVertexcCount_Ramer_Douglas_Peucker(points.Skip(index).ToList(), epsilon, out nextE2);

                // Build the result list

                nextEpsilon = Math.Min(Math.Min(nextE1, nextE2), dMax);

                aList.AddRange(bList.Skip(1));
                return aList;
            }

            // A chain of one point keeps it once.
            return points.Count == 1 ? points : new List<Vector2D>() { points.First(), points.Last() };
        }

        /// <summary>
        /// Returns false with a null result when maxVertices is below 3, and true with the same
        /// instance when no reduction is needed. Otherwise it keeps collapsing the live edge with
        /// the lowest finite cost until the count reaches the limit or every edge is blocked, then
        /// returns whether the rebuilt polygon fits the possibly lowered limit.
        /// </summary>
        public static bool TryReduceVertexCount_MinimalAreaIncrease(this Polygon2D polygon, int maxVertices, out Polygon2D result, IZoneValidator zoneValidator)
        {
            result = null;
            if (maxVertices < 3)
                return false;

            result = polygon;
            if (polygon.Points.Count <= maxVertices)
                return true;

            // copy polygon points
            List<Vector2D> points = polygon.Points.ToList();

            // build edges
            List<Edge> edges = new List<Edge>();
            int pointsCount = points.Count;
            for (int i = 0; i < pointsCount; i++)
                edges.Add(new Edge(i, (i + 1) % pointsCount, null));

            // setup edges
            int nEdges = edges.Count;
            // Links the ring; starting at 1 keeps edges[i - 1] in range while i % nEdges wraps the
            // last step to edge 0. From here on each edge's EndVertexIndex equals its NextEdge's
            // StartVertexIndex.
            for (int i = 1; i < nEdges + 1; i++)
            {
                Edge edge = edges[i % nEdges];
                edge.PrevEdge = edges[i - 1];
                edge.NextEdge = edges[(i + 1) % nEdges];
            }

            // calculate removal cost
            for (int i = 1; i < nEdges + 1; i++)
            {
                Edge edge = edges[i % nEdges];
                edge.RemovalCost = CalculateEdgeRemovalCost(points, edge);
            }

            List<Edge> ordered = null;
            while (nEdges > maxVertices)
            {
                // Removed edges have a null cost, so ordered holds exactly the nEdges live edges.
                ordered = edges
                    .Where(e => e.RemovalCost != null)
                    .OrderBy(e => e.RemovalCost.Cost)
                    .ToList();

                if (ordered.Count <= 0)
                    break;

                // remove edge with least area growth

                // test till we find one that fit
                int iterationsPerformed = 0;
                var cheapestEdge = ordered[iterationsPerformed];
                // Stored costs of edges away from the last removal may be stale because their
                // crossing tests saw an older ring, so each candidate is repriced with its own
                // BaseCost until one comes out finite.
                do
                {
                    cheapestEdge = ordered[iterationsPerformed++];

                    // calculate the cost again including base cost of removing the previous edge
                    cheapestEdge.RemovalCost = CalculateEdgeRemovalCost(points, cheapestEdge, cheapestEdge.RemovalCost.BaseCost);
                } while (double.IsInfinity(cheapestEdge.RemovalCost.Cost) && iterationsPerformed < nEdges);

                if (double.IsInfinity(cheapestEdge.RemovalCost.Cost))
                {
                    break;
                }

                // The merged vertex keeps the start slot: the next edge now starts there and the
                // previous edge already ends there, so the end/start rule still holds and the end
                // slot drops out of the ring.
                int victimPoint = cheapestEdge.StartVertexIndex;
                // replace startpoint to positon of endpoint and remove startpoint
                points[victimPoint] = cheapestEdge.RemovalCost.NewVertex;
                Edge next = cheapestEdge.NextEdge;
                next.StartVertexIndex = victimPoint;
                next.PrevEdge = cheapestEdge.PrevEdge;


                // update next and previous edges
                cheapestEdge.PrevEdge.NextEdge = cheapestEdge.NextEdge;
                // Neighbours get their BaseCost plus this removal's Cost: removing an edge of cost
                // 2 beside one with BaseCost 1 gives that neighbour BaseCost 3. Both lines read
                // cheapestEdge.RemovalCost, so they must run before it is cleared.
                cheapestEdge.PrevEdge.RemovalCost = CalculateEdgeRemovalCost(points, cheapestEdge.PrevEdge, cheapestEdge.PrevEdge.RemovalCost.BaseCost + cheapestEdge.RemovalCost.Cost);
                cheapestEdge.NextEdge.RemovalCost = CalculateEdgeRemovalCost(points, cheapestEdge.NextEdge, cheapestEdge.NextEdge.RemovalCost.BaseCost + cheapestEdge.RemovalCost.Cost);

                // remove removalCost from removed edge since we want to test move again
                cheapestEdge.RemovalCost = null;

                // decrease edgecount
                nEdges--;
                // A rejected shape lowers maxVertices so one more edge goes and the shape is
                // checked again; a limit below 4 is set to 4 and ends the loop. Starting at 6 with
                // every check failing, checks run at 6, 5 and 4, and the method returns true with
                // 4 points.
                if (nEdges == maxVertices)
                {
                    // check if new shape is valid, if not relax it
                    Polygon2D attempt = CreatePolygonFromEdges(edges.First(e => e.RemovalCost != null), points);
                    string reasons;
                    if(zoneValidator.Validate(attempt, out reasons) != ValidationStatus.None)
                    {
                        // relax restraints
                        maxVertices--;
                    }

                    // check if we relaxed to much
                    if(maxVertices < 4)
                    {
                        // accept what we got
                        maxVertices = 4;
                        break;
                    }
                    
                }
            }

            // rebuild a new polygon from whatever points we got left 
            var currentEdge = edges.First(e => e.RemovalCost != null);
            result = CreatePolygonFromEdges(currentEdge, points);

            // False after an early break on blocked edges, with result still holding the partly
            // reduced polygon.
            return result.Points.Count <= maxVertices;
        }

        /// <summary>
        /// startEdge must be on the ring: a removed edge still points into it but is never reached
        /// again, so the walk would not end.
        /// </summary>
        private static Polygon2D CreatePolygonFromEdges(Edge startEdge, List<Vector2D> points)
        {
            List<Vector2D> newPoints = new List<Vector2D>();
            Edge current = startEdge;
            do
            {
                newPoints.Add(points[current.StartVertexIndex]);
                current = current.NextEdge;
            } while (current != startEdge);

            return new Polygon2D(newPoints);
        }

        /// <summary>
        /// A side of the ring given by indices into the shared points list; a null RemovalCost
        /// marks it as removed.
        /// </summary>
        class Edge
        {
            public int StartVertexIndex { get; set; }
            public int EndVertexIndex { get; set; }
            public EdgeRemovalCost RemovalCost { get; set; }
            public bool WillCauseZoneViolation { get; set; }
            public Edge PrevEdge { get; set; }
            public Edge NextEdge { get; set; }
            

            public Edge(int startVertexIndex, int endVertexIndex, EdgeRemovalCost removalCost)
            {
                StartVertexIndex = startVertexIndex;
                EndVertexIndex = endVertexIndex;
                RemovalCost = removalCost;
            }
        }

        /// <summary>
        /// Cost already includes BaseCost, the cost carried over from earlier nearby removals; an
        /// infinite raw cost stays infinite after the addition.
        /// </summary>
        class EdgeRemovalCost
        {
            public double Cost { get; private set; }
            public Vector2D NewVertex { get; private set; }

            public double BaseCost { get; private set; }

            public EdgeRemovalCost(double cost, double baseCost, Vector2D newVertex)
            {
                Cost = cost + baseCost;
                BaseCost = baseCost;
                NewVertex = newVertex;
            }
        }

        /// <summary>
        /// Prices collapsing p→q against its neighbours a→p and q→d. The edge normal's sign against
        /// the neighbour directions picks the case: both flags put the new vertex halfway along the
        /// edge and charge triangles a,p,new and q,d,new; only aCross keeps p and charges p,q,d;
        /// only bCross keeps q and charges a,p,q; neither moves it to where the extended neighbours
        /// meet, if that lies on the normal's side, and charges p,q,meet. Area is scaled by corner
        /// smoothness; a crossing segment or no usable vertex leaves it infinite.
        /// </summary>
        private static EdgeRemovalCost CalculateEdgeRemovalCost(List<Vector2D> points, Edge edge, double baseCost = 0)
        {
            int prevStartIndex = edge.PrevEdge.StartVertexIndex;
            int startIndex = edge.StartVertexIndex;
            int endIndex = edge.EndVertexIndex;
            int nextEndIndex = edge.NextEdge.EndVertexIndex;

            Vector2D previousStart = points[prevStartIndex];
            Vector2D p = points[startIndex];
            Vector2D q = points[endIndex];
            Vector2D nextEnd = points[nextEndIndex];

            Line2D edgeLine = new Line2D(p, q);
            Line2D previousLine = new Line2D(previousStart, p);
            Line2D nextLine = new Line2D(q, nextEnd);

            bool bCrossConvexViolation = edgeLine.CounterClockwizeNormal * previousLine.Direction < 0;
            bool aCrossConvexViolation = edgeLine.CounterClockwizeNormal * nextLine.Direction > 0;
            
            double newArea = double.PositiveInfinity;
            double smoothness = 1;

            Vector2D newVertex = new Vector2D();

            if (aCrossConvexViolation && bCrossConvexViolation)
            {
                newVertex = edgeLine.Start + edgeLine.Direction * (edgeLine.Length / 2);

                double ta1 = TriangleArea(previousStart, p, newVertex);
                double ta2 = TriangleArea(q, nextEnd, newVertex);

                smoothness = CalculateCornerSmoothness(previousStart, newVertex, nextEnd);

                newArea = ta1 + ta2;

                if (IsLineIntersectingPolygon(points, edge, previousStart, newVertex, prevStartIndex, startIndex) ||
                    IsLineIntersectingPolygon(points, edge, newVertex, nextEnd, nextEndIndex, startIndex))
                    newArea = double.PositiveInfinity;
            }
            else if (aCrossConvexViolation)
            {
                newVertex = points[startIndex];

                smoothness = CalculateCornerSmoothness(previousStart, newVertex, nextEnd);

                newArea = TriangleArea(p, q, nextEnd);

                if (IsLineIntersectingPolygon(points, edge, newVertex, nextEnd, nextEndIndex, startIndex))
                    newArea = double.PositiveInfinity;
            }
            else if (bCrossConvexViolation)
            {
                newVertex = points[endIndex];

                smoothness = CalculateCornerSmoothness(previousStart, newVertex, nextEnd);

                newArea = TriangleArea(previousStart, p, q);

                if (IsLineIntersectingPolygon(points, edge, previousStart, newVertex, prevStartIndex, edge.EndVertexIndex))
                    newArea = double.PositiveInfinity;
            }
            else
            {
                Vector2D intersection;
                double k, l;
                bool areParallel;
                previousLine.Intersects(nextLine, out intersection, out k, out l, out areParallel);

                // Parallel neighbours never meet, and a meeting point on the far side of the edge
                // is not used; both keep the cost infinite.
                if (!areParallel && (intersection - p) * edgeLine.CounterClockwizeNormal > 0)
                {
                    newVertex = intersection;

                    smoothness = CalculateCornerSmoothness(previousStart, newVertex, nextEnd);

                    newArea = TriangleArea(p, q, intersection);

                    if (IsLineIntersectingPolygon(points, edge, p, newVertex, startIndex, startIndex) ||
                        IsLineIntersectingPolygon(points, edge, newVertex, q, endIndex, endIndex))
                        newArea = double.PositiveInfinity;
                }
            }
            
            return new EdgeRemovalCost(newArea * smoothness, baseCost, newVertex);
        }

        /// <summary>
        /// The factor e^(1 + cos) rises as the corner at p2 folds back: a straight angle (cos −1)
        /// gives 1, a right angle about 2.72 and a full fold about 7.39, each times both arm
        /// lengths. A zero-length arm makes cos 0/0, so the result is NaN.
        /// </summary>
        public static double CalculateCornerSmoothness(Vector2D p1, Vector2D p2, Vector2D p3)
        {
            var v1 = p1 - p2;
            var v2 = p3 - p2;

            double length1 = v1.Length;
            double length2 = v2.Length;

            double cos = (v1 * v2) / (length1 * length2);

            return Math.Pow(Math.E, 1 + cos) * (length1 * length2);
        }

        /// <summary>
        /// Walks from the edge after edge round to edge itself, testing each ring edge once, and
        /// skips edges with an endpoint at either excluded index since they meet the segment at a
        /// shared vertex.
        /// </summary>
        private static bool IsLineIntersectingPolygon(List<Vector2D> points, Edge edge, Vector2D p1, Vector2D p2, int excludeIndex1, int excludeIndex2)
        {
            Edge current = edge.NextEdge;
            Edge prev = current;

            while (prev != edge)
            {
                prev = current;
                current = current.NextEdge;

                if (prev.StartVertexIndex != excludeIndex1 &&
                    prev.EndVertexIndex != excludeIndex1 &&
                    prev.StartVertexIndex != excludeIndex2 &&
                    prev.EndVertexIndex != excludeIndex2 &&
                    Line2D.Intersects(p1, p2, points[prev.StartVertexIndex], points[prev.EndVertexIndex]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Half the absolute cross product, so winding doesn't matter: (0,0),(2,0),(0,3) gives |2·3
        /// − 0·0| / 2 = 3.
        /// </summary>
        private static double TriangleArea(Vector2D p1, Vector2D p2, Vector2D p3)
        {
            var d1 = p2 - p1;
            var d2 = p3 - p1;

            return (Math.Abs(d1.X * d2.Y - d2.X * d1.Y) / 2);
        }
    }
}
