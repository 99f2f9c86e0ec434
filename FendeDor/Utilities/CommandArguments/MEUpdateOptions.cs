/*
 * Holds the command-line flags parsed by the CommandLine library: AutoRun, set by -a or --AutoRun.
 */
using CommandLine;
using CommandLine.Text;

namespace FendeDor.Utilities.CommandArguments
{
    class MEUpdateOptions
    {
        [Option('a', "AutoRun", HelpText = "Auto-Run APP")]
        public bool AutoRun { get; set; }

        public MEUpdateOptions()
        {
            AutoRun = false;
        }
    }
}
