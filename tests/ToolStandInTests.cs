/*
 * Runs the library's ME tool wrappers and background workers end to end against a per-test ME
 * state file. The constructor writes that file, points the ME_STATE environment variable at it and
 * puts a firmware image beside the program; Dispose undoes all three. Readings go through
 * MEInfoInspection, and worker runs go through RunWorker. Several tests clear ME_STATE midway to
 * get the no-ME outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Norrano.IntelME;
using Norrano.IntelME.BackgroundWorkers;
using Norrano.IntelME.HotFix;
using Norrano.IntelME.Preferences;
using Norrano.Processor.Intel;
using Norrano.SystemManagement;
using Xunit;

namespace FendeDor.Tests
{
    /// <summary>
    /// The library's tool jobs, run through the stand-ins laid out beside the tests with an ME state
    /// file of the test's own.
    /// </summary>
    public class ToolStandInTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own state file and
        /// image name.
        /// </summary>
        private readonly string m_statePath = Path.Combine(Path.GetTempPath(), "me-state-" + Guid.NewGuid().ToString("N"));
        // Relative to the program's folder and in the hotfix list's own form, as the program hands it on.
        private readonly string m_imagePath = @"FWImages\" + Guid.NewGuid().ToString("N") + ".bin";

        public ToolStandInTests()
        {
            // This is the installed state the assertions start from: firmware 11.8.1.1000, older
            // than the image's 11.8.50.3425, and driver 11.6.0.1000.
            File.WriteAllLines(m_statePath, new[] { "MEBx Version: 0.0.0.0000", "FW Version: 11.8.1.1000", "LMS Version: N/A", "MEI Driver Version: 11.6.0.1000" });
            // The variable is process-wide, so Dispose must clear it or a later test would still
            // read this file.
            Environment.SetEnvironmentVariable("ME_STATE", m_statePath);
            Directory.CreateDirectory(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "FWImages"));
            // The image file holds only its version text, which reading the image's version is
            // expected to report.
            File.WriteAllText(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), m_imagePath), "11.8.50.3425\n");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ME_STATE", null);
            // File.Delete does not throw when the file is already gone.
            File.Delete(m_statePath);
            File.Delete(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), m_imagePath));
        }

        private static List<MECodeVersion> ReadMEInfo()
        {
            List<MECodeVersion> features = new List<MECodeVersion>();
            // ReadCodeVersion fills the list passed by ref. With ME_STATE cleared, the list is
            // expected to stay empty.
            MEInfoInspection.Instance.ReadCodeVersion(ref features);
            return features;
        }

        /// <summary>
        /// Returns the highest ProgressPercentage seen, or -1 if none was reported. The result is
        /// the completion's Error if set, else its Result, so a thrown exception fails a comparison
        /// with true.
        /// </summary>
        private static int RunWorker(BackgroundWorker worker, object argument, out object result)
        {
            int maxProgress = -1;
            object completedResult = null;
            ManualResetEvent reached100 = new ManualResetEvent(false);
            ManualResetEvent completed = new ManualResetEvent(false);

            worker.ProgressChanged += (sender, e) =>
            {
                // The handler can run on another thread, so the maximum is written and read under
                // the same lock.
                lock (reached100)
                {
                    maxProgress = Math.Max(maxProgress, e.ProgressPercentage);
                }
                if (e.ProgressPercentage == 100)
                {
                    reached100.Set();
                }
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                completedResult = e.Error ?? e.Result;
                completed.Set();
            };

            // Waits up to 60 seconds for completion, then up to 2 more seconds for a 100 report
            // that can arrive after the completed event. The second wait's outcome is ignored, so
            // a run that never reaches 100 only costs the delay.
            worker.RunWorkerAsync(argument);
            Assert.True(completed.WaitOne(TimeSpan.FromSeconds(60)), "the worker did not complete");
            reached100.WaitOne(TimeSpan.FromSeconds(2));
            result = completedResult;
            lock (reached100)
            {
                return maxProgress;
            }
        }

        [Fact]
        public void MEInfoReadsTheFourFeaturesOfThePC()
        {
            List<MECodeVersion> features = ReadMEInfo();

            Assert.Equal(new[] { "MEBx Version", "FW Version", "LMS Version", "MEI Driver Version" }, features.Select(f => f.Name).ToArray());
            Assert.Equal("N/A", features[2].Value);

            METypes meType;
            MEInfoConverter.To(features[0], out meType);
            Assert.Equal(METypes.Consumer, meType);

            MEVersionPair pair;
            MEInfoConverter.To(features, out pair);
            Assert.Equal(new Version("11.8.1.1000"), pair.Firmware);
            Assert.Equal(new Version("11.6.0.1000"), pair.Driver);
        }

        [Fact]
        public void MEInfoOnAPCWithoutMEReadsNothing()
        {
            Environment.SetEnvironmentVariable("ME_STATE", null);

            Assert.Empty(ReadMEInfo());
        }

        [Fact]
        public void FirmwareToolReadsTheInstalledAndTheImageVersionsAndRefusesAMissingImage()
        {
            string version;
            string errorText;

            // With no path the tool reports the installed firmware from the state file. With the
            // image path it reports the image's version, and a missing image fails with the 8714
            // error.
            Assert.True(MEFirmwareUpdateUtility.Instance.ReadFirmwareVersion(out version));
            Assert.Equal("11.8.1.1000", version);
            Assert.True(MEFirmwareUpdateUtility.Instance.ReadFirmwareVersion(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), m_imagePath), out version, out errorText));
            Assert.Equal("11.8.50.3425", version);
            Assert.False(MEFirmwareUpdateUtility.Instance.ReadFirmwareVersion(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "FWImages", "missing.bin"), out version, out errorText));
            Assert.StartsWith("Error 8714:", errorText);
        }

        [Fact]
        public void FirmwareWorkerFlashesTheImageWithProgress()
        {
            UpdateFirmwareBackgroundWorker worker = new UpdateFirmwareBackgroundWorker();
            object result;

            // The hotfix path is relative, like m_imagePath. After the run reaches 100, returns
            // true and leaves ErrorText empty, MEInfo is expected to show the image version as
            // installed.
            int maxProgress = RunWorker(worker, new MEHotFixFileInfo { Version = "11.8.50.3425", Path = m_imagePath }, out result);

            Assert.Equal(100, maxProgress);
            Assert.Equal(true, result);
            Assert.True(worker.UpdateCompleted);
            Assert.Equal(string.Empty, worker.ErrorText);
            Assert.Equal("11.8.50.3425", ReadMEInfo().Single(f => f.Name == "FW Version").Value);
        }

        [Fact]
        public void FirmwareWorkerFailsOnAMissingImageAndOnAToolError()
        {
            UpdateFirmwareBackgroundWorker worker = new UpdateFirmwareBackgroundWorker();
            object result;

            // With a missing image, the installed firmware is expected to stay at the
            // constructor's 11.8.1.1000.
            RunWorker(worker, new MEHotFixFileInfo { Version = "11.8.50.3425", Path = Path.Combine("FWImages", "missing.bin") }, out result);

            Assert.Equal(false, result);
            Assert.Equal("The ME Firmware file does not exist.", worker.ErrorText);
            Assert.Equal("11.8.1.1000", ReadMEInfo().Single(f => f.Name == "FW Version").Value);

            // On a PC with no ME the tool prints its error, then asks for a key: the run still ends.
            Environment.SetEnvironmentVariable("ME_STATE", null);
            // The same worker is run again, and its ErrorText must carry the tool's own error
            // line.
            RunWorker(worker, new MEHotFixFileInfo { Version = "11.8.50.3425", Path = m_imagePath }, out result);
            Assert.Equal("Error 1200: No Intel(R) MEI interface found", worker.ErrorText);
        }

        [Fact]
        public void DriverWorkerRunsTheSetupSilently()
        {
            object result;

            int maxProgress = RunWorker(new UpdateDriverBackgroundWorker(), new MEHotFixFileInfo { Path = Path.Combine("SetupME", "SetupME.exe") }, out result);

            Assert.Equal(100, maxProgress);
            Assert.Equal(true, result);
            // The expected driver version comes from SetupME.version beside the setup, so it is
            // not fixed in the test.
            string installed = File.ReadAllText(Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "SetupME", "SetupME.version")).Trim();
            Assert.Equal(installed, ReadMEInfo().Single(f => f.Name == "MEI Driver Version").Value);

            RunWorker(new UpdateDriverBackgroundWorker(), new MEHotFixFileInfo { Path = Path.Combine("SetupME", "missing.exe") }, out result);
            Assert.Equal(false, result);

            // A setup that runs but fails (no ME on this PC) is a failure too.
            Environment.SetEnvironmentVariable("ME_STATE", null);
            RunWorker(new UpdateDriverBackgroundWorker(), new MEHotFixFileInfo { Path = Path.Combine("SetupME", "SetupME.exe") }, out result);
            Assert.Equal(false, result);
        }

        [Fact]
        public void CoffeeLakeIsSupportedOnlyWithItsISABridge()
        {
            // YCC_PCI_ROOT is pointed at a unique temp folder holding one device config file, and
            // both are removed in finally.
            string pciRoot = Path.Combine(Path.GetTempPath(), "pci-" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(pciRoot, "0000:00:1f.0", "config");
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            Environment.SetEnvironmentVariable("YCC_PCI_ROOT", pciRoot);
            try
            {
                // With this config only CoffeeLake is accepted, not CofffeeLakeH. The shorter
                // config written next makes CoffeeLake fail as well.
                File.WriteAllBytes(config, new byte[] { 0x86, 0x80, 0xC9, 0xA2, 0x07, 0x00, 0x10, 0x02 });
                Assert.True(MEUpdateRule.IsProcessorSupport4CoffeeLake(IntelCodeNames.CoffeeLake));
                Assert.False(MEUpdateRule.IsProcessorSupport4CoffeeLake(IntelCodeNames.CofffeeLakeH));

                File.WriteAllBytes(config, new byte[] { 0x86, 0x80, 0x43, 0xA1 });
                Assert.False(MEUpdateRule.IsProcessorSupport4CoffeeLake(IntelCodeNames.CoffeeLake));
            }
            finally
            {
                Environment.SetEnvironmentVariable("YCC_PCI_ROOT", null);
                Directory.Delete(pciRoot, true);
            }
        }
    }
}
