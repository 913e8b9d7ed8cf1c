/*
 * Read-only license flags: IsDemoLicense and IsEvaluationLicense tell the license kind, and each
 * Has...License flag tells whether one feature area, such as batch mode, API access, drawing or VR
 * export, is licensed.
 */
namespace UniversalPlantDesignerShared.Licensing
{
    public interface ILicenseHelper
    {
        bool IsDemoLicense { get; }
        bool IsEvaluationLicense { get; }
        bool HasPackagesLicense { get; }
        bool HasBatchmodeLicense { get; }
        bool HasReportingLicense { get; }
        bool HasDocumentLicense { get; }
        bool HasLinkingLicense { get; }
        bool HasDocumentHotspotLicense { get; }
        bool HasMobileDeviceLicense { get; }
        bool HasSketchingLicense { get; }
        bool HasDrawingLicense { get; }
        bool HasIntelliPidSketchingLicense { get; }
        bool HasApiLicense { get; }
        bool HasWorkCardLicense { get; }
        bool HasVRExportLicense { get; }
        bool HasTwoDThreeDMappingImportLicense { get; }
        bool HasAdvancedFeaturesLicense { get; }
        bool HasAppControlsLicense { get; }
    }
}
