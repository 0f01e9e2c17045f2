using SafeMoveCommon.Math;

namespace SafeMoveCommon
{
    /// <summary>
    /// Judges whether a polygon may serve as a zone. The library's caller supplies it.
    /// </summary>
    public interface IZoneValidator
    {
        ValidationStatus Validate(Polygon2D polygon, out string reasons);
    }
}
