/*
 * Tests the non-WPF parts of FendeDor, all of which depend on files in the program's folder. The
 * command line is parsed with CommandLineParser into MEUpdateOptions. GuiSkinInfo is checked while
 * the test rewrites SkinColor.xml under it. The shipped preferences and hotfix package list are
 * pinned to their values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CommandLine;
using FendeDor.Utilities.CommandArguments;
using Norrano.IntelME.HotFix;
using Norrano.IntelME.Preferences;
using Norrano.Processor.Intel;
using Norrano.SkinColor;
using Norrano.SystemManagement;
using Xunit;

namespace FendeDor.Tests
{
    /// <summary>
    /// The parts of the WPF program that run without WPF: its command line, its skin settings and
    /// the data it ships.
    /// </summary>
    public class FendeDorTests
    {
        /// <summary>
        /// The same folder and file name that GuiSkinInfo builds, so the test edits the file the
        /// class watches.
        /// </summary>
        private static readonly string SkinColorPath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "SkinColor.xml");

        // As DtAutoRun_Tick parses Environment.GetCommandLineArgs().
        private static bool ParseAutoRun(params string[] commandLine)
        {
            // Checking Tag first makes a parse error show up as an error rather than as AutoRun
            // false.
            ParserResult<MEUpdateOptions> parserResult = Parser.Default.ParseArguments<MEUpdateOptions>(commandLine);
            Assert.Equal(ParserResultType.Parsed, parserResult.Tag);
            return parserResult.Value.AutoRun;
        }

        [Fact]
        public void AutoRunIsSetOnlyByItsSwitch()
        {
            // The program's own path comes first, as in Environment.GetCommandLineArgs.
            Assert.True(ParseAutoRun(@"C:\FendeDor\FendeDor.exe", "--AutoRun"));
            Assert.False(ParseAutoRun(@"C:\FendeDor\FendeDor.exe"));
        }

        [Fact]
        public void SkinInfoReadsTheSkinFileAndRaisesAColourChange()
        {
            // The shipped text is the base for every edited copy below.
            string shipped = File.ReadAllText(SkinColorPath);
            // The shipped file is moved aside and put back on dispose, even after a failed
            // assertion.
            using (new FileAside(SkinColorPath))
            {
                // Only the board changes, so GAMING proves the written copy is read; the shipped
                // file must hold Blue and Light for the next asserts.
                File.WriteAllText(SkinColorPath, shipped.Replace(">NorranoMotherboard<", ">GAMING<"));
                using (GuiSkinInfo skinInfo = new GuiSkinInfo())
                {
                    GuiAccentColors accentColor;
                    AppThemeTypes appTheme;
                    MotherboardProductTypes boardType;
                    List<GuiAccentColors> raised = new List<GuiAccentColors>();
                    ManualResetEvent changed = new ManualResetEvent(false);

                    // These calls record Blue and Light, so writing Red below counts as a change.
                    skinInfo.GetColor(out accentColor);
                    skinInfo.GetAppTheme(out appTheme);
                    skinInfo.GetMotherboardType(out boardType);
                    Assert.Equal(GuiAccentColors.Blue, accentColor);
                    Assert.Equal(AppThemeTypes.Light, appTheme);
                    Assert.Equal(MotherboardProductTypes.GAMING, boardType);

                    // Runs on a watcher thread, so the list is locked and the event signals the
                    // waiting test thread.
                    skinInfo.GuiAccentColorChanged += (sender, e) =>
                    {
                        lock (raised)
                        {
                            raised.Add(e.AccentColor);
                        }
                        changed.Set();
                    };
                    // Only the colour differs; the theme stays Light, so no theme change is
                    // raised.
                    File.WriteAllText(SkinColorPath, shipped.Replace(">Blue<", ">Red<"));

                    // Twenty seconds allows for a slow watcher; a write caught half done raises
                    // nothing, and a later event raises the change.
                    Assert.True(changed.WaitOne(TimeSpan.FromSeconds(20)), "no colour change was raised");
                    lock (raised)
                    {
                        // Only the first entry is checked, since later events for the same write
                        // would find Red again and add nothing.
                        Assert.Equal(GuiAccentColors.Red, raised[0]);
                    }

                    // An unclosed root cannot be deserialised, so GetColor throws, while the
                    // watcher event for this write raises nothing.
                    File.WriteAllText(SkinColorPath, "<GuiSkinSetting>");
                    Assert.Throws<InvalidDataException>(() => skinInfo.GetColor(out accentColor));
                }
            }
        }

        [Fact]
        public void ShippedDataHoldsTheListsAndPackagesOfTheGenerators()
        {
            // The arrays are compared in order, so the shipped lists must keep this order.
            AppPreferences preferences = new AppPreferences();
            Assert.Equal("B17.1218.1", preferences.Version);
            Assert.Equal(new[] { IntelCodeNames.KabyLm, IntelCodeNames.CofffeeLakeU, IntelCodeNames.CofffeeLakeH }, preferences.ProcessorSupportList.ToArray());
            Assert.Equal(new[] { IntelCodeNames.SkyLakeX, IntelCodeNames.KabyLakeX }, preferences.ProcessorUnsupportedList.ToArray());

            List<MEHotFixPlatformPackage> packages = new List<MEHotFixPlatformPackage>();
            // Reads the shipped package list; the asserts below depend on its order, with the
            // KabyLm package first.
            Assert.True(MEHotFixPlatformPackageListFile.Instance.Read(ref packages));
            Assert.Equal(new[] { IntelCodeNames.KabyLm, IntelCodeNames.CofffeeLakeU, IntelCodeNames.CofffeeLakeH }, packages[0].ProcessorSupportList.ToArray());
            Assert.Equal("11.8.50.3425", packages[0].Corporate.BinFile.Version);
            Assert.Equal(@"HotFix\200\consumer\SetupME.exe", packages[0].Consumer.SetupFile.Path);
            Assert.Equal(new[] { IntelCodeNames.SkyLakeX, IntelCodeNames.KabyLakeX }, packages[1].ProcessorSupportList.ToArray());
            Assert.Equal("11.11.50.1436", packages[1].Consumer.BinFile.Version);
            // Exactly two packages are shipped.
            Assert.Equal(2, packages.Count);
        }
    }
}
