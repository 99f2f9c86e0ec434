using System;
using System.Diagnostics;

namespace Norrano.Diagnostics
{
    /// <summary>
    /// Writes an exception with its severity to the trace output.
    /// </summary>
    public static class DebugConsole
    {
        public static void WriteLine(Exception ex, EventLogEntryType entryType)
        {
            Trace.WriteLine(string.Format("{0}: {1}", entryType, ex));
        }
    }
}
