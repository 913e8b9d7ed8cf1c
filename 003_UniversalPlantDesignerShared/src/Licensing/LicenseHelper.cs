/*
 * Turns a license type plus a set of per-feature flags into yes/no answers for each licensed
 * feature. The constructor ranks the type once into a feature level from 0 to 4. Most properties
 * compare that level against a threshold, and some add exceptions for particular types. For the
 * Standard type, several properties return the flag passed to the constructor instead. Separate
 * static helpers map some types to a license name and compute a salted SHA-256 hash of a model
 * stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace UniversalPlantDesignerShared.Licensing
{
	public class LicenseHelper : ILicenseHelper
	{
		/// <summary>
		/// CalculateFeatureLevel throws ArgumentOutOfRangeException for any type it does not rank,
		/// so such a type fails here rather than on a later property read.
		/// </summary>
		public LicenseHelper(LicenseType licenseType, bool hasSketchingLicense, bool hasIntelliPidSketchingLicense, bool hasApiLicense, bool hasWorkCardLicense, bool hasVrExportLicense, bool isEvaluationLicense, bool hasDrawingLicense, bool hasTwoDThreeDMappingImportLicense, bool hasAdvancedFeaturesLicense, bool hasAppControlsLicense)
		{
			_hasSketchingLicense = hasSketchingLicense;
			_hasIntelliPidSketchingLicense = hasIntelliPidSketchingLicense;
			_hasApiLicense = hasApiLicense;
			HasWorkCardLicense = hasWorkCardLicense;
			HasVRExportLicense = hasVrExportLicense;
			_featureLevel = CalculateFeatureLevel(licenseType);
			LicenseType = licenseType;
			IsEvaluationLicense = isEvaluationLicense;
			HasDrawingLicense = hasDrawingLicense;
			HasTwoDThreeDMappingImportLicense = hasTwoDThreeDMappingImportLicense;
			HasAdvancedFeaturesLicense = hasAdvancedFeaturesLicense;
			HasAppControlsLicense = hasAppControlsLicense;
		}

		public bool IsDemoLicense => LicenseType == LicenseType.Demo;
		public bool IsEvaluationLicense { get; }

		public bool HasPackagesLicense
		{
			get
			{
				// Floating ranks at level 0, so it needs its own case to pass, while
				// FloatingUnlimited would pass at level 4 anyway; Medium at level 3 gets false.
				if (LicenseType == LicenseType.Floating || LicenseType == LicenseType.FloatingUnlimited)
				{
					return true;
				}

				return HasMinimumFeatureLevel(4);
			}
		}

		/// <summary>
		/// Demo and LaserScanViewAndWork rank at level 2, below the threshold of 4, so they are
		/// named explicitly.
		/// </summary>
		public bool HasBatchmodeLicense => HasMinimumFeatureLevel(4) || LicenseType == LicenseType.Demo || LicenseType == LicenseType.LaserScanViewAndWork;
		public bool HasReportingLicense => HasMinimumFeatureLevel(3);
		public bool HasDocumentLicense => HasMinimumFeatureLevel(3);
		public bool HasLinkingLicense => HasMinimumFeatureLevel(3);
		public bool HasDocumentHotspotLicense => HasMinimumFeatureLevel(4);
		public bool HasMobileDeviceLicense => HasMinimumFeatureLevel(2);

		public bool HasSketchingLicense
		{
			get
			{
				// For Standard the constructor flag decides; every other type goes by level, with
				// LaserScanViewAndWork added even though its level is 2.
				if (LicenseType == LicenseType.Standard)
				{
					return _hasSketchingLicense;
				}

				return HasMinimumFeatureLevel(4) || LicenseType == LicenseType.LaserScanViewAndWork;
			}
		}

		public bool HasDrawingLicense { get; }

		public bool HasIntelliPidSketchingLicense
		{
			get
			{
				if (LicenseType == LicenseType.Standard)
				{
					return _hasIntelliPidSketchingLicense;
				}

				return HasMinimumFeatureLevel(4);
			}
		}

		/// <summary>
		/// Standard uses the constructor's API flag; any other type needs level 3, so Medium passes
		/// and Small does not.
		/// </summary>
		public bool HasApiLicense => HasExplicitCompanyLicenseOrMinimumFeatureLevel(_hasApiLicense, 3);
		public bool HasWorkCardLicense { get; }
		public bool HasVRExportLicense { get; }
		public bool HasTwoDThreeDMappingImportLicense { get; }
		public bool HasAdvancedFeaturesLicense { get; }
		public bool HasAppControlsLicense { get; }

		public readonly LicenseType LicenseType;
		private readonly int _featureLevel;
		private readonly bool _hasSketchingLicense;
		private readonly bool _hasIntelliPidSketchingLicense;
		private readonly bool _hasApiLicense;


		/// <summary>
		/// Returns a name only for Small, Medium and Large; Company, FloatingUnlimited and every
		/// other type throw ArgumentOutOfRangeException.
		/// </summary>
		public static string GetFlexnetLicenseName(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Small:
					return "UniversalPlantDesigner_Small";
				case LicenseType.Medium:
					return "UniversalPlantDesigner_Medium";
				case LicenseType.Large:
					return "UniversalPlantDesigner_Large";
				case LicenseType.Company:
				case LicenseType.FloatingUnlimited:
				default:
					throw new ArgumentOutOfRangeException(nameof(licenseType), licenseType, null);
			}
		}

		/// <summary>
		/// Levels run from 0 to 4, so a threshold of 4 is met only by Company, Large and
		/// FloatingUnlimited.
		/// </summary>
		private bool HasMinimumFeatureLevel(int requiredLevel)
		{
			return _featureLevel >= requiredLevel;
		}

		private bool HasExplicitCompanyLicenseOrMinimumFeatureLevel(bool hasExplicitLicense, int requiredLevel)
		{
			if (LicenseType != LicenseType.Standard)
			{
				return HasMinimumFeatureLevel(requiredLevel);
			}

			return hasExplicitLicense;
		}

		private static int CalculateFeatureLevel(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Small:
					return 1;
				case LicenseType.Demo:
				case LicenseType.LaserScanViewAndWork:
					return 2;
				case LicenseType.Medium:
					return 3;
				case LicenseType.Company:
				case LicenseType.Large:
				case LicenseType.FloatingUnlimited:
					return 4;
				case LicenseType.Floating:
					return 0;
				default:
					throw new ArgumentOutOfRangeException(nameof(licenseType), licenseType, null);
			}
		}


		// salt placeholder
		private static readonly byte[] _hashValue = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		/// <summary>
		/// Hashes the stream with SHA-256 from its current position to the end, places that digest
		/// between two copies of _hashValue, and hashes the joined bytes again, so the result
		/// depends on both the model bytes and the surrounding bytes.
		/// </summary>
		public static byte[] CalculateModelHash(Stream modelData)
		{
			using (SHA256 sha256 = new SHA256Managed())
			{
				byte[] modelHash = sha256.ComputeHash(modelData);
				byte[] modelHashWithSalt = _hashValue.Concat(modelHash).Concat(_hashValue).ToArray();
				return sha256.ComputeHash(modelHashWithSalt);
			}
		}
	}
}
