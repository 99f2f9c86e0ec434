/*
 * Tests writing the settings file beside the program, reading it back through AppPreferences, the
 * built-in values when no file has been written, and the list lookups of MEUpdateRule. Both
 * AppPreferences tests wrap their work in a FileAside on the same path.
 */
using System.Collections.Generic;
using System.IO;
using Norrano.IntelME.Preferences;
using Norrano.Processor.Intel;
using Norrano.SystemManagement;
using Xunit;

namespace FendeDor.Tests
{
    public class PreferencesTests
    {
        /// <summary>
        /// Resolved from the program's folder, the place AppPreferences is expected to read from.
        /// </summary>
        private static readonly string AppInfoPath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "AppInfo.xml");

        [Fact]
        public void AppPreferencesReadsTheAppInfoFileBesideTheProgram()
        {
            using (new FileAside(AppInfoPath))
            {
                AppInformation written = new AppInformation { Header = "Test title", Version = "T1.2" };
                written.ProcessorSupportList.Add(IntelCodeNames.KabyLm);
                written.ProcessorSupportList.Add(IntelCodeNames.CofffeeLakeH);
                written.ProcessorUnsupportedList.Add(IntelCodeNames.SkyLakeX);
                // Written before AppPreferences is built, so its constructor sees the new file.
                // The lists must come back in the order they were written.
                new AppInformationFile(AppInfoPath).Write(written);

                AppPreferences preferences = new AppPreferences();

                Assert.Equal("Test title", preferences.Header);
                Assert.Equal("T1.2", preferences.Version);
                Assert.Equal(new[] { IntelCodeNames.KabyLm, IntelCodeNames.CofffeeLakeH }, preferences.ProcessorSupportList.ToArray());
                Assert.Equal(new[] { IntelCodeNames.SkyLakeX }, preferences.ProcessorUnsupportedList.ToArray());
            }
        }

        [Fact]
        public void AppPreferencesKeepsTheBuiltInTitleWithoutAFile()
        {
            using (new FileAside(AppInfoPath))
            {
                // No file is written in this block, so the assertions expect the built-in header
                // and version and an empty support list.
                AppPreferences preferences = new AppPreferences();

                Assert.Equal("Norrano Intel ME Critical FW Update", preferences.Header);
                Assert.Equal("B17.1213.1", preferences.Version);
                Assert.Empty(preferences.ProcessorSupportList);
            }
        }

        [Fact]
        public void AppInformationFileRefusesAnEmptyPath()
        {
            // A parameterless AppInformationFile has no path, and writing it is expected to throw
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new AppInformationFile().Write(new AppInformation()));
        }

        [Fact]
        public void UpdateRuleFindsACodeNameOnlyInANonEmptyList()
        {
            // Both lookups are membership tests. They return true only for a listed code name, and
            // false for an unlisted name or any name checked against an empty list.
            List<IntelCodeNames> listed = new List<IntelCodeNames> { IntelCodeNames.KabyLm, IntelCodeNames.CofffeeLakeU };

            Assert.True(MEUpdateRule.IsProcessorSupport(listed, IntelCodeNames.CofffeeLakeU));
            Assert.False(MEUpdateRule.IsProcessorSupport(listed, IntelCodeNames.SkyLakeX));
            Assert.False(MEUpdateRule.IsProcessorSupport(new List<IntelCodeNames>(), IntelCodeNames.KabyLm));
            Assert.True(MEUpdateRule.IsProcessorUnsupported(listed, IntelCodeNames.KabyLm));
            Assert.False(MEUpdateRule.IsProcessorUnsupported(listed, IntelCodeNames.CoffeeLake));
            Assert.False(MEUpdateRule.IsProcessorUnsupported(new List<IntelCodeNames>(), IntelCodeNames.KabyLm));
        }
    }
}
