/*
 * Names the outcomes of checking an ME update, with NoNeedToUpdate as the zero default.
 */
using Norrano.Processor.Intel;

namespace Norrano.IntelME.Preferences
{
    public enum MEUpdateSupportTypes
    {
        NoNeedToUpdate,
        Support,
        NotSupport
    }
}
