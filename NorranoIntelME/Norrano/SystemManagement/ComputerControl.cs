using System.Diagnostics;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// Restarts Windows at once; a forced restart closes running programs without asking.
    /// </summary>
    public class ComputerControl
    {
        public void Reboot(bool bForce)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("shutdown.exe", bForce ? "/r /t 0 /f" : "/r /t 0")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            Process.Start(startInfo);
        }
    }
}
