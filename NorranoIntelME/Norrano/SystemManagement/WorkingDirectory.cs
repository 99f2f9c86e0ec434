using System;
using System.IO;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// True gives the program's own folder (the AppDomain's base directory), false the process's
    /// current directory.
    /// </summary>
    public static class WorkingDirectory
    {
        public static string GetCurrentDirectory(bool bApplicationDirectory)
        {
            if (bApplicationDirectory)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            return Directory.GetCurrentDirectory();
        }
    }
}
