namespace SafeMoveAlgorithms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ABB.Robotics.Math;
    
    /// <summary>
    /// Greedily picks outermost points: each pick is the point farthest from the previous rotation
    /// line, weighted by its distances to earlier picks.
    /// </summary>
    public class PointToolEncapsulator
    {

        /// <summary>
        /// Creates an encapsulation of the tool with a specific number of vertices from points on the tools polygon or polyhedron. 
        /// </summary>
        /// <param name="points">The points on the tool polygon or polyhedron boundary</param>
        /// <param name="numEncapsulationPoints">The desired number of points for the encapsulation.</param>
        /// <returns>The resulting point cloud representing the encapsulation</returns>
        /// <remarks>This algorithm will work for both 2D and 3D.</remarks>
        public static IEnumerable<Vector3> EncapsulateTool(IEnumerable<Vector3> points, int numEncapsulationPoints)
        {
            List<VertexInfo> extremePoints = new List<VertexInfo>();
            List<VertexInfo> candidatePoints = new List<VertexInfo>();

            int pointIndex = 0;
            foreach (Vector3 p in points)
            {
                candidatePoints.Add(new VertexInfo(p, pointIndex++));
            }

            Queue<RotationLine> currentRotationLines = new Queue<RotationLine>();
            // The first line is the z axis through the origin, so the first pick is the point
            // farthest from that axis in the xy plane.
            currentRotationLines.Enqueue(new RotationLine {Direction = new Vector3(0, 0, 1), Start = new Vector3(0, 0, 0) });

            VertexInfo lastPoint = null;
            for (int i = 0; i < numEncapsulationPoints; i++)
            {
                RotationLine currentRotationLine = currentRotationLines.Dequeue();
                if (lastPoint != null)
                    lastPoint.Distances = new List<double>(pointIndex);

                double maxFitness = double.MinValue;
                int maxFitnessIndex = 0;
                Vector3 newRotationAxis = new Vector3();
                Vector3 newPoint = new Vector3();
                for (int j = 0; j < pointIndex; j++)
                {
                    // dif runs from the point to its foot on the rotation line, so its length is
                    // the point's distance from the line.
                    Vector3 dif = currentRotationLine.Start + currentRotationLine.Direction * currentRotationLine.Direction.Dot(candidatePoints[j].Point - currentRotationLine.Start) - candidatePoints[j].Point;
                    if (lastPoint != null)
                        lastPoint.Distances.Add(dif.Length());


                    /**** Fitness Function ****/

                    double functionResult = 1; //Function Variable: 1 + the sum of the absolute |differences| of the distances of all points from the other convex hull vertices

                    for (int k = 0; k < extremePoints.Count; k++)
                    {
                        for (int l = k + 1; l < extremePoints.Count; l++)
                        {
                            // Each earlier pick's list is filled in the pass after it was chosen.
                            // So when lastPoint is set, every entry of extremePoints already has a
                            // full Distances list.
                            double distanceDif = Math.Abs(extremePoints[k].Distances[j] - extremePoints[l].Distances[j]);
                            functionResult += distanceDif;
                        }
                    }


                    /*************************/


                    double newFitness = 0;
                    if (lastPoint != null)
                    {
                        // Scores a candidate as its distance from the origin times its mean
                        // distance to the picked lines, divided by 1 plus how unevenly those
                        // distances are spread.
                        newFitness = candidatePoints[j].Length * (extremePoints.Sum(e => e.Distances[j]) / extremePoints.Count / functionResult);
                    }
                    else
                    {
                        newFitness = dif.Length();
                    }
                    if (newFitness > maxFitness)
                    {
                        maxFitness = newFitness;
                        maxFitnessIndex = j;
                        newRotationAxis = dif;
                        newPoint = candidatePoints[j].Point;
                    }
                }

                // The next line passes through the new point along this direction. If the point
                // lies on the current line, dif is zero and normalising gives no direction.
                newRotationAxis.Normalize();
                currentRotationLines.Enqueue(new RotationLine {Direction = newRotationAxis, Start = newPoint });

                // Each pick gets its own entry, so a point picked again keeps the distances of its
                // earlier line.
                lastPoint = new VertexInfo(newPoint, maxFitnessIndex);
                extremePoints.Add(lastPoint);
            }
            // A point may be picked more than once, since picked candidates are never removed.
            return extremePoints.Select(p => p.Point).ToArray();
        }

        private struct RotationLine
        {
            public Vector3 Direction { get; set; }
            public Vector3 Start { get; set; }
        }

        private struct ExtremePointDistance
        {
            public int Index { get; set; }
            public double distance { get; set; }
        }

        private struct ExtremePointRelation
        {
            public VertexInfo Target { get; set; }
            public double Distance { get; set; }
        }

        private class VertexInfo
        {
            public VertexInfo(Vector3 point, int index)
            {
                this.Index = index;
                this.Point = point;
                this.Length = point.Length();
            }

            public int Index { get; private set; }
            public Vector3 Point { get; private set; }

            public double Length { get; private set; }

            public List<double> Distances { get; set; }
        }
    }
}
