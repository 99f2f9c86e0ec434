/*
 * Writes its own MeHotFix.xml under HotFix beside the program and reads it back through
 * MEHotFixPlatformPackageListFile. MEHotFixConverter.Copy then picks the package listing a code
 * name, and To turns that package into a firmware and driver version pair for an ME type.
 * FileAside restores the shipped file after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Norrano.IntelME;
using Norrano.IntelME.HotFix;
using Norrano.Processor.Intel;
using Norrano.SystemManagement;
using Norrano.Xml;
using Xunit;

namespace FendeDor.Tests
{
    public class HotFixTests
    {
        /// <summary>
        /// The test writes here and expects MEHotFixPlatformPackageListFile to read from here.
        /// </summary>
        private static readonly string HotFixPath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "HotFix", "MeHotFix.xml");

        /// <summary>
        /// Corporate versions are the consumer ones with 1 appended, so the two can be told apart:
        /// 11.8.50.3425 becomes 11.8.50.34251.
        /// </summary>
        private static MEHotFixPlatformPackage Package(string firmware, string driver, bool bCorporate, params IntelCodeNames[] codeNames)
        {
            MEHotFixPlatformPackage package = new MEHotFixPlatformPackage();
            package.ProcessorSupportList.AddRange(codeNames);
            package.Consumer.BinFile.Version = firmware;
            package.Consumer.SetupFile.Version = driver;
            // Without bCorporate, the corporate versions keep the values a new package has.
            if (bCorporate)
            {
                package.Corporate.BinFile.Version = firmware + "1";
                package.Corporate.SetupFile.Version = driver + "1";
            }
            return package;
        }

        [Fact]
        public void HotFixListGivesThePackageOfAProcessor()
        {
            using (new FileAside(HotFixPath))
            {
                // XmlSerializer names the root of this list ArrayOfMEHotFixPlatformPackage, the
                // tag used for the broken file below.
                new GenericConfigurationFile<List<MEHotFixPlatformPackage>>(HotFixPath).Write(new List<MEHotFixPlatformPackage>
                {
                    Package("11.8.50.3425", "11.7.0.1045", true, IntelCodeNames.KabyLm, IntelCodeNames.CofffeeLakeU),
                    Package("11.11.50.1436", "11.7.0.1065", false, IntelCodeNames.SkyLakeX),
                });

                List<MEHotFixPlatformPackage> packages = new List<MEHotFixPlatformPackage>();
                Assert.True(new MEHotFixPlatformPackageListFile().Read(ref packages));
                Assert.Equal(2, packages.Count);

                MEHotFixPlatformPackage package = new MEHotFixPlatformPackage();
                MEVersionPair pair;
                // CofffeeLakeU is listed only in the first package, so that package is copied.
                Assert.True(MEHotFixConverter.Copy(IntelCodeNames.CofffeeLakeU, METypes.Consumer, packages, ref package));
                MEHotFixConverter.To(METypes.Consumer, package, out pair);
                Assert.Equal(new Version("11.8.50.3425"), pair.Firmware);
                Assert.Equal(new Version("11.7.0.1045"), pair.Driver);
                MEHotFixConverter.To(METypes.Corporate, package, out pair);
                // 34251 still fits the revision part of a Version, so the appended 1 parses.
                Assert.Equal(new Version("11.8.50.34251"), pair.Firmware);
                Assert.Equal(new Version("11.7.0.10451"), pair.Driver);

                // A package without corporate versions gives no pair, and neither does Unknown.
                Assert.True(MEHotFixConverter.Copy(IntelCodeNames.SkyLakeX, METypes.Corporate, packages, ref package));
                MEHotFixConverter.To(METypes.Corporate, package, out pair);
                Assert.Null(pair);
                MEHotFixConverter.To(METypes.Unknown, package, out pair);
                Assert.Null(pair);

                // CoffeeLake is in no package; the empty list shows that a miss also resets the
                // package passed in, which held SkyLakeX before.
                Assert.False(MEHotFixConverter.Copy(IntelCodeNames.CoffeeLake, METypes.Consumer, packages, ref package));
                Assert.Empty(package.ProcessorSupportList);
            }
        }

        [Fact]
        public void HotFixListWithoutAFileReadsNothing()
        {
            using (new FileAside(HotFixPath))
            {
                // Seeded with one entry to show that a failed read empties the list, unlike
                // GenericConfigurationFile.Read, which leaves the caller's object as it was.
                List<MEHotFixPlatformPackage> packages = new List<MEHotFixPlatformPackage> { new MEHotFixPlatformPackage() };

                // The file is missing because FileAside moved it away.
                Assert.False(new MEHotFixPlatformPackageListFile().Read(ref packages));
                Assert.Empty(packages);

                // An unclosed root is broken XML, which also reads as false.
                File.WriteAllText(HotFixPath, "<ArrayOfMEHotFixPlatformPackage>");
                Assert.False(new MEHotFixPlatformPackageListFile().Read(ref packages));
            }
        }
    }
}
