/*
 * The six cube faces by axis and sign, with Undefined as 0.
 */
namespace UniversalPlantDesignerShared.Texture
{
    public enum CubemapFace
    {
        Undefined,
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY,
        PositiveZ,
        NegativeZ
    }
}
