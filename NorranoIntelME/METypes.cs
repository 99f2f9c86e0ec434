/*
 * Names the Intel ME firmware kinds, Consumer and Corporate, with Unknown as zero.
 */
using Norrano.Processor.Intel;
using Norrano.IntelME.HotFix;

namespace Norrano.IntelME
{
    public enum METypes
    {
        Unknown = 0,
        Consumer,
        Corporate
    }
}
