using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// Runs a console tool without a shell and collects both of its output streams.
    /// </summary>
    public class AppProcessRedirection
    {
        public AppProcessRedirection()
        {
            this.FilePath = string.Empty;
        }

        public string FilePath { get; set; }

        public bool IsExist
        {
            get
            {
                return (string.IsNullOrWhiteSpace(this.FilePath) == false) && File.Exists(this.FilePath);
            }
        }

        /// <summary>
        /// Waits for the tool to exit. Standard error is read on its own task while standard
        /// output is read here, so neither pipe can fill up and block the tool.
        /// </summary>
        public void Start(bool bCreateNoWindow, string arguments, out string standardOutput, out string standardError)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(this.FilePath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = bCreateNoWindow,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (Process process = Process.Start(startInfo))
            {
                Task<string> errorTask = process.StandardError.ReadToEndAsync();

                standardOutput = process.StandardOutput.ReadToEnd();
                standardError = errorTask.Result;
                process.WaitForExit();
            }
        }
    }
}
