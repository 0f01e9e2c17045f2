/*
 * A test validator that rejects any polygon with more corners than its limit, returning Invalid
 * with a reason, and accepts the rest with None and an empty reason.
 */
using SafeMoveCommon;
using SafeMoveCommon.Math;

namespace ZoneGeometry.Tests
{
    /// <summary>
    /// A caller's validator: rejects zones with more than a given number of corners.
    /// </summary>
    internal class VertexCountValidator : IZoneValidator
    {
        /// <summary>
        /// No list count can exceed int.MaxValue, so this instance accepts every polygon.
        /// </summary>
        public static readonly VertexCountValidator AcceptAll = new VertexCountValidator(int.MaxValue);

        private readonly int maxCount;

        public VertexCountValidator(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public ValidationStatus Validate(Polygon2D polygon, out string reasons)
        {
            bool tooMany = polygon.Points.Count > maxCount;
            reasons = tooMany ? "too many corners" : string.Empty;
            return tooMany ? ValidationStatus.Invalid : ValidationStatus.None;
        }
    }
}
