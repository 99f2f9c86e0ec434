/*
 * Lists which parts an ME update covers: none, both, driver only or firmware only.
 */
using Norrano.SystemManagement;
using Norrano.Processor.Intel;
using Norrano.NativeFunctions;

namespace Norrano.IntelME
{
    public enum MEUpdateSelections
    {
        None = 0,
        Both,
        Driver,
        Firmware
    }
}
