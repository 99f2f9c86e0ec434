using Microsoft.Win32;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// Registers a command that Windows runs once at the next log-on.
    /// </summary>
    public class AppRunOnce
    {
        private const string TXT_RUN_ONCE_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";

        public void Write(string name, string commandLine)
        {
            using (RegistryKey runOnceKey = Registry.LocalMachine.CreateSubKey(TXT_RUN_ONCE_KEY))
            {
                runOnceKey.SetValue(name, commandLine, RegistryValueKind.String);
            }
        }
    }
}
