namespace NewMath.Geometry.Projections
{
    /// <summary>
    /// Standard camera views: the four sides, top and bottom, and the eight isometric corners.
    /// </summary>
    public enum ViewDirection
    {
        FromNorth,
        FromEast,
        FromSouth,
        FromWest,
        FromTop,
        FromBottom,
        FromTopSouthWest,
        FromTopSouthEast,
        FromTopNorthWest,
        FromTopNorthEast,
        FromBottomSouthWest,
        FromBottomSouthEast,
        FromBottomNorthWest,
        FromBottomNorthEast
    }
}
