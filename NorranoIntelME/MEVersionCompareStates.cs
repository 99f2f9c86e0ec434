/*
 * Names the results of comparing ME versions, with major-version differences as separate cases and
 * None as zero.
 */
using System.Xml.Serialization;
using Norrano.SystemManagement;
using Norrano.Xml;

namespace Norrano.IntelME
{
    public enum MEVersionCompareStates
    {
        None = 0,
        Same,
        OlderThan,
        NewerThan,
        MajorVersionOlderThan,
        MarjorVersionNewerThan
    }
}
