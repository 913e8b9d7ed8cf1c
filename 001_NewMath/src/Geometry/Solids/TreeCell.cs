namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// One parameter value of a body: the formula as entered and its computed value, both as text.
    /// </summary>
    public class TreeCell
    {
        public string Formula;
        public string NumericValue;
    }
}
