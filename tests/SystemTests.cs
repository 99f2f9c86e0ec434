/*
 * Checks the mapping from a processor signature to a code name. Also checks that AppRunOnce writes
 * a named value under the machine-wide RunOnce key.
 */
using Microsoft.Win32;
using Norrano.Processor.Intel;
using Norrano.SystemManagement;
using Xunit;

namespace FendeDor.Tests
{
    public class SystemTests
    {
        /// <summary>
        /// A signature not matched by the parser, as in the last row, is expected to give Unknown.
        /// </summary>
        [Theory]
        [InlineData(0x50654u, IntelCodeNames.SkyLakeX)]
        [InlineData(0x906E9u, IntelCodeNames.KabyLm)]
        [InlineData(0x806EBu, IntelCodeNames.CofffeeLakeU)]
        [InlineData(0x906EAu, IntelCodeNames.CofffeeLakeH)]
        [InlineData(0x906ECu, IntelCodeNames.CoffeeLake)]
        [InlineData(0x506E3u, IntelCodeNames.Unknown)]
        public void ProcessorSignatureGivesItsCodeName(uint signature, IntelCodeNames codeName)
        {
            IntelCodeNames parsed;

            IntelCPUParser.ToCodeName(signature, out parsed);

            Assert.Equal(codeName, parsed);
        }

        [Fact]
        public void RunOnceHoldsTheResumeCommand()
        {
            const string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
            const string name = "FendeDorTestResume";

            // This writes under HKEY_LOCAL_MACHINE, so the test needs the right to change that
            // key.
            new AppRunOnce().Write(name, "\"C:\\FendeDor\\FendeDor.exe\" --AutoRun");
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    Assert.Equal("\"C:\\FendeDor\\FendeDor.exe\" --AutoRun", key.GetValue(name));
                }
            }
            finally
            {
                // Reopened writable for cleanup. Passing false stops DeleteValue from throwing
                // when the value was never written.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true))
                {
                    key.DeleteValue(name, false);
                }
            }
        }
    }
}
