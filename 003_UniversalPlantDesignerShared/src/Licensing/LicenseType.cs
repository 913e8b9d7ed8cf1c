/*
 * Members have implicit values, so Company is 0 and reordering renumbers the rest.
 */
namespace UniversalPlantDesignerShared.Licensing
{
    public enum LicenseType
    {
        Company,
        Small,
        Medium,
        Large,

        Demo,
        LaserScanViewAndWork,

        Floating,
        FloatingUnlimited,

        Standard
    }
}
