/*
 * Tests LicenseHelper. Most feature properties come from the licence type alone, while seven flags
 * are taken from the constructor arguments. The tests also check that the Standard type is
 * refused, which types have Flexnet licence names, and how the model hash is computed. Create
 * passes one bool for all ten flags, so the same type can be built with flags all on or all off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UniversalPlantDesignerShared.Licensing;
using Xunit;

namespace UniversalPlantDesignerShared.Tests
{
    public class LicensingTests
    {
        private static LicenseHelper Create(LicenseType type, bool flags = false)
        {
            return new LicenseHelper(type, flags, flags, flags, flags, flags, flags, flags, flags, flags, flags);
        }

        /// <summary>
        /// Lists the type-driven features in fixed order, separated by spaces, so one string
        /// comparison checks all of them.
        /// </summary>
        private static string LevelFeatures(ILicenseHelper l)
        {
            var features = new List<string>();
            if (l.IsDemoLicense) features.Add("Demo");
            if (l.HasPackagesLicense) features.Add("Packages");
            if (l.HasBatchmodeLicense) features.Add("Batchmode");
            if (l.HasReportingLicense) features.Add("Reporting");
            if (l.HasDocumentLicense) features.Add("Document");
            if (l.HasLinkingLicense) features.Add("Linking");
            if (l.HasDocumentHotspotLicense) features.Add("Hotspot");
            if (l.HasMobileDeviceLicense) features.Add("Mobile");
            if (l.HasSketchingLicense) features.Add("Sketching");
            if (l.HasIntelliPidSketchingLicense) features.Add("IntelliPid");
            if (l.HasApiLicense) features.Add("Api");
            return string.Join(" ", features);
        }

        private const string AllLevelFeatures = "Packages Batchmode Reporting Document Linking Hotspot Mobile Sketching IntelliPid Api";

        [Theory]
        [InlineData(LicenseType.Company, AllLevelFeatures)]
        [InlineData(LicenseType.FloatingUnlimited, AllLevelFeatures)]
        [InlineData(LicenseType.Small, "")]
        [InlineData(LicenseType.Medium, "Reporting Document Linking Mobile Api")]
        [InlineData(LicenseType.Demo, "Demo Batchmode Mobile")]
        [InlineData(LicenseType.LaserScanViewAndWork, "Batchmode Mobile Sketching")]
        [InlineData(LicenseType.Floating, "Packages")]
        public void FeaturesFollowTheLicenceTypeAndNotTheExplicitFlags(LicenseType type, string expected)
        {
            Assert.Equal(expected, LevelFeatures(Create(type)));
            // With every flag true the list stays the same, so these features ignore the
            // constructor arguments.
            Assert.Equal(expected, LevelFeatures(Create(type, true)));
        }

        [Fact]
        public void StandardLicenceIsRefused()
        {
            // The numeric value 8 is pinned, and the constructor throws for this type even with
            // every flag on.
            Assert.Equal(8, (int)LicenseType.Standard);
            Assert.Throws<ArgumentOutOfRangeException>(() => Create(LicenseType.Standard, true));
        }

        [Fact]
        public void PlainFlagsComeFromTheCaller()
        {
            // A Small licence with all flags on and a Company licence with all flags off show that
            // these seven properties follow the arguments, whatever the type.
            var on = Create(LicenseType.Small, true);
            var off = Create(LicenseType.Company);

            Assert.True(on.IsEvaluationLicense && on.HasDrawingLicense && on.HasWorkCardLicense && on.HasVRExportLicense
                        && on.HasTwoDThreeDMappingImportLicense && on.HasAdvancedFeaturesLicense && on.HasAppControlsLicense);
            Assert.False(off.IsEvaluationLicense || off.HasDrawingLicense || off.HasWorkCardLicense || off.HasVRExportLicense
                         || off.HasTwoDThreeDMappingImportLicense || off.HasAdvancedFeaturesLicense || off.HasAppControlsLicense);
        }

        [Theory]
        [InlineData(LicenseType.Small, "UniversalPlantDesigner_Small")]
        [InlineData(LicenseType.Medium, "UniversalPlantDesigner_Medium")]
        [InlineData(LicenseType.Large, "UniversalPlantDesigner_Large")]
        public void LicenceNamesOfTheSizedTypes(LicenseType type, string name)
        {
            // Only Small, Medium and Large have a licence name; the other types throw
            // ArgumentOutOfRangeException.
            Assert.Equal(name, LicenseHelper.GetFlexnetLicenseName(type));
        }

        [Fact]
        public void OtherTypesHaveNoLicenceName()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => LicenseHelper.GetFlexnetLicenseName(LicenseType.Company));
        }

        [Fact]
        public void ModelHashIsTheSaltedDoubleSha256()
        {
            var data = new byte[] { 1, 2, 3 };
            var salt = new byte[16];
            // The data is hashed once, the digest is placed between two copies of the 16-byte
            // salt, and that is hashed again.
            var expected = SHA256.HashData(salt.Concat(SHA256.HashData(data)).Concat(salt).ToArray());

            Assert.Equal(expected, LicenseHelper.CalculateModelHash(new MemoryStream(data)));
        }
    }
}
