/*
 * Answers whether a processor code name appears in a given list, and whether a Coffee Lake machine
 * carries one particular PCI device at bus 0, device 0x1F, function 0.
 * IsProcessorSupport4CoffeeLake reads that device's 32-bit identifier through the PCI
 * configuration ports 0xCF8 and 0xCFC with NativeYccMethods and compares it with a fixed value.
 */
using System;
using System.Collections.Generic;
using Norrano.Processor.Intel;
using Norrano.NativeFunctions;

namespace Norrano.IntelME.Preferences
{
    public static class MEUpdateRule
    {
        /// <summary>
        /// True when the list holds the code name; an empty list gives false and a null list
        /// throws. IsProcessorSupport below works the same way.
        /// </summary>
        public static bool IsProcessorUnsupported(
                List<IntelCodeNames> sourceList,
                IntelCodeNames targetCodeName)
        {
            bool result = false;

            if (sourceList.Count == 0)
            {
                return result;
            }

            result = (sourceList.IndexOf(targetCodeName) >= 0);
            return result;
        }

        public static bool IsProcessorSupport(
                List<IntelCodeNames> sourceList, 
                IntelCodeNames targetCodeName)
        {
            bool result = false;

            if (sourceList.Count == 0)
            {
                return result;
            }

            result = (sourceList.IndexOf(targetCodeName) >= 0);
            return result;
        }

        /// <summary>
        /// Any other code name gives false without touching hardware. For CoffeeLake a failed or
        /// zero read leaves the ID at 0, which never matches, so it also gives false.
        /// </summary>
        public static bool IsProcessorSupport4CoffeeLake(
            IntelCodeNames targetCodeName)
        {
            bool result = false;
            UInt32 _deviceVendorID = 0;
            UInt32 _targetDeviceVendorID = 0xA2C98086;

            // if acode name is not cofee lake, default return no need to support, risk
            if (targetCodeName != IntelCodeNames.CoffeeLake)
            {
                return result;
            }

            RetrieveISABridgeDeviceVendorID(out _deviceVendorID);

            result = (_deviceVendorID == _targetDeviceVendorID);
            return result;
        }


        private static void RetrieveISABridgeDeviceVendorID(out UInt32 pDeviceVendorID)
        {
            UInt32 _Bus = 0;
            UInt32 _Dev = 0x1f;
            UInt32 _Fun = 0;
            UInt32 _Reg = 0;
            UInt32 _IoAccess_Default = 0x80000000;
            UInt32 _IoAccess = 0;
            

            pDeviceVendorID = 0;

            try
            {
                // setup isa bridge bdf
                {
                    _Bus = 0;
                    _Dev = 0x1F;
                    _Fun = 0;
                    _Reg = 0;

                    // Builds the configuration address: enable bit 0x80000000, bus from bit 16,
                    // device from bit 11, function from bit 8, register in the low byte; here
                    // 0x80000000 | (0x1F << 11) = 0x8000F800.
                    _IoAccess = _IoAccess_Default | (_Bus << 16) | (_Dev << 11) | (_Fun << 8) | (_Reg);
                }

                // The address must be written to 0xCF8 before reading 0xCFC, which then returns
                // the dword at that address.
                NativeYccMethods.gb_outpd(0xCF8, _IoAccess);

                UInt32 _deviceVendorID = NativeYccMethods.gb_inpd(0xCFC);

                // A zero read leaves the output at 0, the same value a failed call gets in the
                // catch.
                if (_deviceVendorID == 0)
                {
                    return ;
                }

                pDeviceVendorID = _deviceVendorID;
            }
            catch
            {
                pDeviceVendorID = 0;
            }
        }
    }
}
