/*
 * Lists the kinds of message to show: none, error or information.
 */
namespace FendeDor.Utilities
{
    public enum ShowMessageTypes
    {
        None,
        Error,
        Information
    };
}
