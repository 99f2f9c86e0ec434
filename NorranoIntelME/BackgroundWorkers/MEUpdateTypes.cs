/*
 * Lists the kinds of Intel ME update step, with Unknown as the zero default.
 */
namespace Norrano.IntelME.BackgroundWorkers
{
    public enum MEUpdateTypes
    {
        Unknown = 0,
        ShowInformation,
        InstallSetupFile,
        BurnInBinFile
    }

}
