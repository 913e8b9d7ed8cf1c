/*
 * Log level enum with a single member, Debug, which is zero.
 */
namespace Signaling.Controllers.Hubs
{
    public enum StatusLogLevel
    {
        Debug
    }
}
