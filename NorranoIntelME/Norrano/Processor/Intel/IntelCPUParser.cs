using System;

namespace Norrano.Processor.Intel
{
    /// <summary>
    /// Maps a CPUID leaf 1 signature (family, model and stepping) to a code name, after Intel's
    /// published signatures. A signature shared by two parts gives the first of them.
    /// </summary>
    public static class IntelCPUParser
    {
        public static void ToCodeName(UInt32 sourceProcessorSignature, out IntelCodeNames pCodeName)
        {
            switch (sourceProcessorSignature)
            {
                case 0x50654:
                    pCodeName = IntelCodeNames.SkyLakeX;
                    break;

                case 0x906E9:
                case 0x806E9:
                    pCodeName = IntelCodeNames.KabyLm;
                    break;

                case 0x806EA:
                case 0x806EB:
                    pCodeName = IntelCodeNames.CofffeeLakeU;
                    break;

                case 0x906EA:
                    pCodeName = IntelCodeNames.CofffeeLakeH;
                    break;

                case 0x906EB:
                case 0x906EC:
                case 0x906ED:
                    pCodeName = IntelCodeNames.CoffeeLake;
                    break;

                default:
                    pCodeName = IntelCodeNames.Unknown;
                    break;
            }
        }
    }
}
