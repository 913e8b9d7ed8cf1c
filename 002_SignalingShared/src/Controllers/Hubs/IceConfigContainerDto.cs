/*
 * Declares an empty transfer class that carries no members at all.
 */
namespace Signaling.Controllers.Hubs
{
    public class IceConfigContainerDto
    {
    }
}
