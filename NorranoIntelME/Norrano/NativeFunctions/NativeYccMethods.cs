using System;
using System.Runtime.InteropServices;

namespace Norrano.NativeFunctions
{
    /// <summary>
    /// Port I/O of the Ycc library: a dword written to or read from an I/O port.
    /// </summary>
    public static class NativeYccMethods
    {
        private const string TXT_MODULE_NAME = "Ycc";

        [DllImport(TXT_MODULE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void gb_outpd(UInt32 port, UInt32 value);

        [DllImport(TXT_MODULE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 gb_inpd(UInt32 port);
    }
}
