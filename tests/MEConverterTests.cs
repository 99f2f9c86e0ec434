/*
 * Checks the conversion helpers against fixed versions and canned output text, with no tool run.
 * The theory compares installed firmware and driver versions with one fixed target pair through
 * MEUpdateSelectionConverter.Parse, then checks the chosen update and both compare states. The
 * other tests pass a tool banner followed by one line to the MEInfo and firmware converters, and
 * check the features, versions, progress values and error lines they extract.
 */
using System;
using System.Collections.Generic;
using Norrano.IntelME;
using Xunit;

namespace FendeDor.Tests
{
    public class MEConverterTests
    {
        /// <summary>
        /// Builds a pair from two dotted strings. new Version throws on a malformed string, so
        /// every test row must give two to four numeric parts.
        /// </summary>
        private static MEVersionPair Pair(string firmware, string driver)
        {
            return new MEVersionPair { Firmware = new Version(firmware), Driver = new Version(driver) };
        }

        [Theory]
        [InlineData("11.8.0.1000", "11.7.0.1000", MEUpdateSelections.Both, MEVersionCompareStates.Same, MEVersionCompareStates.Same)]
        [InlineData("11.8.0.1000", "11.7.0.1045", MEUpdateSelections.Firmware, MEVersionCompareStates.Same, MEVersionCompareStates.Same)]
        [InlineData("11.8.50.3425", "11.7.0.1000", MEUpdateSelections.None, MEVersionCompareStates.Same, MEVersionCompareStates.Same)]
        [InlineData("10.0.0.1000", "12.0.0.1000", MEUpdateSelections.None, MEVersionCompareStates.MarjorVersionNewerThan, MEVersionCompareStates.MajorVersionOlderThan)]
        [InlineData("0.0.0.0", "11.7.0.1000", MEUpdateSelections.None, MEVersionCompareStates.Same, MEVersionCompareStates.None)]
        public void UpdateSelectionFollowsTheVersions(string currentFirmware, string currentDriver, MEUpdateSelections selection, MEVersionCompareStates driverState, MEVersionCompareStates firmwareState)
        {
            MEUpdateSelections newSelection;
            MEVersionCompareStates newDriverState;
            MEVersionCompareStates newFirmwareState;

            MEUpdateSelectionConverter.Parse(
                Pair(currentFirmware, currentDriver),
                Pair("11.8.50.3425", "11.7.0.1045"),
                out newSelection,
                out newDriverState,
                out newFirmwareState);

            Assert.Equal(selection, newSelection);
            Assert.Equal(driverState, newDriverState);
            Assert.Equal(firmwareState, newFirmwareState);
        }

        [Fact]
        public void MEInfoOutputGivesFeaturesTypeAndVersions()
        {
            const string banner = "Intel(R) MEInfo Version: 11.8.50.3425\r\nCopyright(C) 2005 - 2017, Intel Corporation. All rights reserved.\r\n\r\n";
            string errorText;
            MECodeVersion feature;
            List<MECodeVersion> features = new List<MECodeVersion>();

            // Each line gets its own output so every feature is parsed alone. The name is the text
            // before the first colon, for example "FW Version".
            foreach (string line in new[] { "MEBx Version: 0.0.0.0000", "FW Version: 11.8.50.3425 H Consumer", "LMS Version: N/A", "MEI Driver Version: 11.7.0.1045" })
            {
                string output = banner + line + "\r\n";
                string name = line.Substring(0, line.IndexOf(':'));

                Assert.True(MEInfoConverter.IsSuccess(output, out errorText));
                MEInfoConverter.To(name, output, out feature);
                features.Add(feature);
            }

            Assert.Equal("N/A", features[2].Value);

            METypes meType;
            // The type is read from an MEBx entry: 0.0.0.0000 is expected as Consumer and
            // 11.0.0.0010 as Corporate. The FW Version entry gives Unknown even though its text
            // ends in Consumer.
            MEInfoConverter.To(features[0], out meType);
            Assert.Equal(METypes.Consumer, meType);
            MEInfoConverter.To(new MECodeVersion { Name = "MEBx Version", Value = "11.0.0.0010" }, out meType);
            Assert.Equal(METypes.Corporate, meType);
            MEInfoConverter.To(features[1], out meType);
            Assert.Equal(METypes.Unknown, meType);

            MEVersionPair pair;
            // Firmware is taken from the FW Version entry, whose trailing "H Consumer" still reads
            // as 11.8.50.3425. Driver is taken from the MEI Driver Version entry.
            MEInfoConverter.To(features, out pair);
            Assert.Equal(new Version("11.8.50.3425"), pair.Firmware);
            Assert.Equal(new Version("11.7.0.1045"), pair.Driver);

            // A missing feature reads as version 0.
            MEInfoConverter.To(features.GetRange(0, 1), out pair);
            Assert.Equal(new Version(0, 0, 0, 0), pair.Firmware);

            // An error line makes IsSuccess false and is returned as errorText without its line
            // break. Output without the banner fails too.
            Assert.False(MEInfoConverter.IsSuccess(banner + "Error 9458: Communication error between application and Intel(R) ME module\r\n", out errorText));
            Assert.Equal("Error 9458: Communication error between application and Intel(R) ME module", errorText);
            Assert.False(MEInfoConverter.IsSuccess("FW Version: 11.8.50.3425", out errorText));
        }

        /// <summary>
        /// The percentage is read whatever the spacing inside the brackets, including "0 %". The
        /// success sentence counts as 100, and lines with no percentage return false with value 0.
        /// </summary>
        [Theory]
        [InlineData("FW Update:  [  0 % ]", true, 0)]
        [InlineData("FW Update:  [ 5% (-)]", true, 5)]
        [InlineData("FW Update:  [ 100% (-)]", true, 100)]
        [InlineData("FW Update:  [  5% (-)]", true, 5)]
        [InlineData("FW Update:  [100% (-)]", true, 100)]
        [InlineData("FW Update is completed successfully.", true, 100)]
        [InlineData("Sending the update image to FW for verification:  [COMPLETE]", false, 0)]
        [InlineData("Communication Mode: MEI", false, 0)]
        public void FirmwareUpdateProgressIsReadFromTheToolLines(string line, bool bProgress, int progress)
        {
            int value;

            Assert.Equal(bProgress, MEFirmwareConverter.GetFirmwareUpdateProgressValue(line, out value));
            Assert.Equal(progress, value);
        }

        [Fact]
        public void FirmwareToolOutputFailsOnAnErrorLine()
        {
            const string banner = "Intel(R) Firmware Update Utility Version: 11.8.50.3425\r\n";
            string errorText;

            // Output with the banner and no error line succeeds. With no banner it fails, and
            // errorText is the empty string rather than null.
            Assert.True(MEFirmwareConverter.IsSuccess(banner + "FW Version: 11.8.50.3425\r\n", out errorText));
            Assert.False(MEFirmwareConverter.IsSuccess(banner + "\r\nError 8714: Firmware update not initiated due to file open or read failure\r\n", out errorText));
            Assert.Equal("Error 8714: Firmware update not initiated due to file open or read failure", errorText);
            Assert.False(MEFirmwareConverter.IsSuccess("FW Version: 11.8.50.3425", out errorText));
            Assert.Equal(string.Empty, errorText);
        }
    }
}
