/*
 * Logger contract with three methods: debug, warning and error messages.
 */
namespace Signaling.Shared
{
    public interface ISignalingLogger
    {
        void Debug(string message);
        void Warning(string message);
        void Error(string message);
    }
}
