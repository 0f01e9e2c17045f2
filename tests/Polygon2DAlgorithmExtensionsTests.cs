/*
 * Tests the extensions Expand, ReduceVertexCount_Radius, ReduceVertexcCount_Ramer_Douglas_Peucker
 * and TryReduceVertexCount_MinimalAreaIncrease on clockwise inputs. AssertPoints compares corner
 * counts, then each coordinate to six decimal places. It therefore also fixes the order and the
 * starting corner of every result.
 */
using System;
using System.Linq;
using SafeMoveAlgorithms;
using SafeMoveCommon.Math;
using Xunit;

namespace ZoneGeometry.Tests
{
    public class Polygon2DAlgorithmExtensionsTests
    {
        /// <summary>
        /// The unit square, clockwise like the polygons that the library builds.
        /// </summary>
        private static readonly Vector2D[] Square = { new Vector2D(0, 0), new Vector2D(0, 1), new Vector2D(1, 1), new Vector2D(1, 0) };

        /// <summary>
        /// A clockwise 32-gon of radius 1.
        /// </summary>
        private static readonly Polygon2D Circle = new Polygon2D(Enumerable.Range(0, 32).Select(i => new Vector2D(Math.Cos(-i * Math.PI / 16), Math.Sin(-i * Math.PI / 16))));

        private static void AssertPoints(Vector2D[] expected, Polygon2D actual)
        {
            Assert.Equal(expected.Length, actual.Points.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].X, actual.Points[i].X, 6);
                Assert.Equal(expected[i].Y, actual.Points[i].Y, 6);
            }
        }

        [Fact]
        public void ExpandMovesCornersOutward()
        {
            // d is about 0.7071, so each corner moves a distance of exactly 1 along its diagonal,
            // for example (0, 1) to (-0.7071, 1.7071).
            double d = Math.Sqrt(0.5);

            Polygon2D expanded = new Polygon2D(Square).Expand(1);

            // The result starts at the square's second corner.
            AssertPoints(new[] { new Vector2D(-d, 1 + d), new Vector2D(1 + d, 1 + d), new Vector2D(1 + d, -d), new Vector2D(-d, -d) }, expanded);
        }

        [Fact]
        public void ReduceVertexCount_RadiusDropsNearPointsAcrossTheWrap()
        {
            // (0, 0.005) lies 0.005 from (0, 0), and the last point (0.005, 0) lies 0.005 from the
            // first, across the wrap; both are within the radius 0.01 and drop out.
            Polygon2D polygon = new Polygon2D(new[] { new Vector2D(0, 0), new Vector2D(0, 0.005), new Vector2D(0, 1), new Vector2D(1, 1), new Vector2D(1, 0), new Vector2D(0.005, 0) });

            AssertPoints(Square, polygon.ReduceVertexCount_Radius(0.01));
        }

        [Fact]
        public void ReduceVertexcCount_Ramer_Douglas_PeuckerKeepsCorners()
        {
            // (0, 0.5) and (1, 0.5) lie on the square's sides and (0.5, 1.005) only 0.005 off its
            // top, all under the tolerance 0.01, so only the four corners remain.
            Polygon2D polygon = new Polygon2D(new[] { new Vector2D(0, 0), new Vector2D(0, 0.5), new Vector2D(0, 1), new Vector2D(0.5, 1.005), new Vector2D(1, 1), new Vector2D(1, 0.5), new Vector2D(1, 0) });

            AssertPoints(Square, polygon.ReduceVertexcCount_Ramer_Douglas_Peucker(0.01));

            // The vertex farthest from point 0 is the last one, so the second chain holds it alone.
            Vector2D[] triangle = { new Vector2D(0, 0), new Vector2D(0, 1), new Vector2D(3, 0) };
            AssertPoints(triangle, new Polygon2D(triangle).ReduceVertexcCount_Ramer_Douglas_Peucker(0.01));
        }

        [Fact]
        public void TryReduceVertexCount_MinimalAreaIncreaseGrowsToMaxVertices()
        {
            // The 32 corners come down to 8, and every original corner must lie inside the result
            // within 1e-9.
            Assert.True(Circle.TryReduceVertexCount_MinimalAreaIncrease(8, out Polygon2D result, VertexCountValidator.AcceptAll));

            Assert.Equal(8, result.Points.Count);
            ZoneAssert.Encloses(result, Circle.Points, 1e-9);
        }

        [Fact]
        public void TryReduceVertexCount_MinimalAreaIncreaseRelaxesForValidatorAndRefusesBelowThree()
        {
            // With new VertexCountValidator(5) the result has five corners although eight are
            // allowed, and it still encloses the circle.
            Assert.True(Circle.TryReduceVertexCount_MinimalAreaIncrease(8, out Polygon2D relaxed, new VertexCountValidator(5)));
            Assert.Equal(5, relaxed.Points.Count);
            ZoneAssert.Encloses(relaxed, Circle.Points, 1e-9);

            Assert.False(Circle.TryReduceVertexCount_MinimalAreaIncrease(2, out Polygon2D refused, VertexCountValidator.AcceptAll));
            Assert.Null(refused);
        }
    }
}
