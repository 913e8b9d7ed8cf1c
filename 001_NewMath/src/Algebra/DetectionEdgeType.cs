namespace NewMath.Algebra
{
    public enum DetectionEdgeType
    {
        Default,

        /// <summary>
        /// Axis edge of a solid.
        /// </summary>
        CenterLine
    }
}
