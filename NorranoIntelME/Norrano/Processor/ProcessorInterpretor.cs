/*
 * Asks WMI for the Manufacturer and ProcessorId of Win32_Processor and uses only the first row. A
 * case-insensitive match of GenuineIntel sets the vendor, and the last eight hex digits of
 * ProcessorId become the code. Example: ProcessorId BFEBFBFF000906EA gives 0x906EA, which
 * IntelCPUParser maps to CofffeeLakeH.
 */
using System;
using System.Globalization;
using System.Management;

namespace Norrano.Processor
{
    /// <summary>
    /// Reads the first processor of Win32_Processor through WMI.
    /// </summary>
    public static class ProcessorInterpretor
    {
        private const string TXT_WMI_QUERY = "SELECT Manufacturer, ProcessorId FROM Win32_Processor";
        private const string TXT_VALUE_MANUFACTURER_INTEL = "GenuineIntel";

        /// <summary>
        /// The processor code is the CPUID leaf 1 signature: the last 8 hex digits of ProcessorId.
        /// Any failure leaves Unknown and 0.
        /// </summary>
        public static void GetManufacturer(out ProcessorVendors pProcessorVendor, out UInt32 pProcessorCode)
        {
            // Preset so that a query with no rows also returns Unknown and 0.
            pProcessorVendor = ProcessorVendors.Unknown;
            pProcessorCode = 0;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", TXT_WMI_QUERY))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        // A missing property gives an empty string here rather than an exception.
                        string manufacturer = Convert.ToString(obj["Manufacturer"]).Trim();
                        string processorId = Convert.ToString(obj["ProcessorId"]).Trim();

                        if (string.Compare(manufacturer, TXT_VALUE_MANUFACTURER_INTEL, true, CultureInfo.InvariantCulture) == 0)
                        {
                            pProcessorVendor = ProcessorVendors.Intel;
                        }

                        // A shorter ID leaves the code 0 while the vendor may still be Intel.
                        if (processorId.Length >= 8)
                        {
                            pProcessorCode = UInt32.Parse(processorId.Substring(processorId.Length - 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        }

                        break;
                    }
                }
            }
            catch
            {
                // Both are reset, because a parse failure after the match would otherwise leave
                // Intel with code 0.
                pProcessorVendor = ProcessorVendors.Unknown;
                pProcessorCode = 0;
            }
        }
    }
}
