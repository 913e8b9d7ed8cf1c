/*
 * Enum without members, so its values come only from numeric casts.
 */
namespace Signaling.Shared.Hubs
{
    public enum StartupType
    {
    }
}
