/*
 * Declares a class with no members in the shared data namespace.
 */
namespace Signaling.Shared.Data
{
    public class UpvInstanceData
    {
    }
}
