/*
 * Logger contract with a single method, for error messages.
 */
namespace Signaling.Shared
{
    public interface IIdentityServiceLogger
    {
        void Error(string message);
    }
}
