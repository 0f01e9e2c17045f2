namespace SafeMoveCommon.Geometries
{
    /// <summary>
    /// A shape in the tool's or arm's own frame.
    /// </summary>
    public interface IGeometry
    {
        BoundingBox GetBoundingBox();
    }
}
