/*
 * Checks that Package.ToInternal keys a package by its Name, and checks the text given for
 * consolidation modes.
 */
using System;
using System.Collections.Generic;
using UniversalPlantViewerApi.Model.SerializationContainer;
using Xunit;

namespace UniversalPlantViewerApiModel.Tests
{
    public class PackageTests
    {
        [Fact]
        public void ToInternalKeysTheConditionsByName()
        {
            var conditions = new List<PackageCondition> { new PackageCondition { Type = PackageConditionTypes.Attribute, Parameters = new object[] { "Size", "==", "250" } } };

            var packages = new Package { Name = "Pumps", Conditions = conditions }.ToInternal().Packages;

            // The condition list is handed over as the same instance, and the key must match Name
            // exactly, including case.
            Assert.Same(conditions, Assert.Single(packages).Value.Conditions);
            Assert.True(packages.ContainsKey("Pumps"));
            Assert.False(packages.ContainsKey("pumps"));
        }

        [Fact]
        public void ToInternalWithoutANameThrows()
        {
            Assert.Throws<ArgumentNullException>(() => new Package().ToInternal());
        }

        /// <summary>
        /// Enum values map to labels with spaces, and a value outside the enum gives an empty
        /// string.
        /// </summary>
        [Theory]
        [InlineData(ConsolidationMode.AndNot, "And Not")]
        [InlineData((ConsolidationMode)9, "")]
        public void ConsolidationModeToString(ConsolidationMode mode, string expected)
        {
            Assert.Equal(expected, PackageConstants.ConsolidationModeToString(mode));
        }
    }
}
