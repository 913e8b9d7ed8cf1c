namespace NewMath.Smart3D
{
    /// <summary>
    /// The aspect a command belongs to. It has no named members: a value such as (Aspects)1
    /// prints as its number, which PrimitivesReader reads back with Helper.ToInt.
    /// </summary>
    public enum Aspects
    {
    }
}
