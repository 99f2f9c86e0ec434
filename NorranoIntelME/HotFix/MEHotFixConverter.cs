/*
 * Finds hot-fix packages by processor code name and turns a package's version strings into an
 * MEVersionPair. The package IndexOf returns the first package whose ProcessorSupportList contains
 * the code name, using the code-name IndexOf on each list. Copy uses it to replace the caller's
 * package with a clone of the match. To picks the Consumer or Corporate package by ME type and
 * parses its bin and setup versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Norrano.SystemManagement;
using Norrano.Xml;
using Norrano.Processor.Intel;


namespace Norrano.IntelME.HotFix
{
    public static class MEHotFixConverter
    {
        /// <summary>
        /// The firmware version comes from BinFile and the driver version from SetupFile of the
        /// chosen package; for example Consumer strings "11.8" and "1.2" give Firmware 11.8 and
        /// Driver 1.2. The out value stays null for Unknown or a blank string, and a string Version
        /// can't parse throws.
        /// </summary>
        public static void To(METypes sourceMEType, MEHotFixPlatformPackage sourceMEHotFixPlatformPackage, out MEVersionPair destinationMEVersionPair)
        {
            string _temporaryFirmwareVersion = string.Empty;
            string _temporaryDriverVersion = string.Empty;

            destinationMEVersionPair = null;

            if (sourceMEType == METypes.Unknown)
            {
                return;
            }

            // A type other than Consumer or Corporate leaves both strings empty, so the checks
            // below return with null.
            switch (sourceMEType)
            {
                case METypes.Consumer:
                    {
                        _temporaryFirmwareVersion = sourceMEHotFixPlatformPackage.Consumer.BinFile.Version;
                        _temporaryDriverVersion = sourceMEHotFixPlatformPackage.Consumer.SetupFile.Version;
                    }
                    break;

                case METypes.Corporate:
                    {
                        _temporaryFirmwareVersion = sourceMEHotFixPlatformPackage.Corporate.BinFile.Version;
                        _temporaryDriverVersion = sourceMEHotFixPlatformPackage.Corporate.SetupFile.Version;
                    }
                    break;
            }

            if (string.IsNullOrEmpty(_temporaryFirmwareVersion) || string.IsNullOrWhiteSpace(_temporaryFirmwareVersion))
            {
                return;
            }
            if (string.IsNullOrEmpty(_temporaryDriverVersion) || string.IsNullOrWhiteSpace(_temporaryDriverVersion))
            {
                return;
            }

            destinationMEVersionPair = new MEVersionPair();
            destinationMEVersionPair.Firmware = new Version(_temporaryFirmwareVersion);
            destinationMEVersionPair.Driver = new Version(_temporaryDriverVersion);
        }

        /// <summary>
        /// destinationData and its Consumer, Corporate and SetupFile objects must exist, since the
        /// list and both setup files are cleared before anything is checked. On false the caller
        /// keeps that partly blanked package with its BinFile values intact. On true it gets a
        /// shallow clone that shares its list and its Consumer and Corporate objects with the entry
        /// in sourceData.
        /// </summary>
        public static bool Copy(IntelCodeNames sourceProcessorCodeName, METypes sourceMEType, List<MEHotFixPlatformPackage> sourceData, ref MEHotFixPlatformPackage destinationData)
        {
            bool result = false;

            int targetIndex = -1;

            destinationData.ProcessorSupportList.Clear();
            destinationData.Consumer.SetupFile.Version = string.Empty;
            destinationData.Consumer.SetupFile.Path = string.Empty;
            destinationData.Corporate.SetupFile.Version = string.Empty;
            destinationData.Corporate.SetupFile.Path = string.Empty;

            if (sourceProcessorCodeName == IntelCodeNames.Unknown)
            {
                return result;
            }

            // find matching package
            targetIndex = MEHotFixConverter.IndexOf(sourceProcessorCodeName, sourceData);

            if (targetIndex == -1)
            {
                return result;
            }

            if (targetIndex >= sourceData.Count)
            {
                return result;
            }

            destinationData = (MEHotFixPlatformPackage)(sourceData[targetIndex].Clone());

            result = true;
            return result;
        }

        /// <summary>
        /// Returns the first package whose ProcessorSupportList holds the code name; if only the
        /// second of three packages lists it, the result is 1. An empty list or an Unknown code
        /// name gives -1, and a null list throws.
        /// </summary>
        public static int IndexOf(IntelCodeNames sourceProcessorCodeName, List<MEHotFixPlatformPackage> sourceMEHotFixPlatformPackages)
        {
            int result = -1;

            if (sourceProcessorCodeName == IntelCodeNames.Unknown)
            {
                return result;
            }

            if (sourceMEHotFixPlatformPackages.Count == 0)
            {
                return result;
            }

            for (int i = 0; i < sourceMEHotFixPlatformPackages.Count; i++)
            {
                // find matching package by code name check

                if (MEHotFixConverter.IndexOf(sourceProcessorCodeName, sourceMEHotFixPlatformPackages[i].ProcessorSupportList) == -1)
                {
                    continue;
                }

                result = i;

                break;
            }

            return result;

        }

        /// <summary>
        /// Returns the first position of the code name, so a later duplicate is never reported;
        /// Unknown entries are skipped and an Unknown target always gives -1.
        /// </summary>
        public static int IndexOf(IntelCodeNames sourceProcessorCodeName, List<IntelCodeNames> sourceIntelCodeNames)
        {
            int result = -1;

            if (sourceProcessorCodeName == IntelCodeNames.Unknown)
            {
                return result;
            }


            if (sourceIntelCodeNames.Count == 0)
            {
                return result;
            }

            for (int i = 0; i < sourceIntelCodeNames.Count; i++)
            {
                if (sourceIntelCodeNames[i] == IntelCodeNames.Unknown)
                {
                    continue;
                }

                if (sourceIntelCodeNames[i] != sourceProcessorCodeName)
                {
                    continue;
                }

                result = i;
                break;
            }

            return result;
        }
    }
}
