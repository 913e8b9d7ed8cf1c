/*
 * Carries one flag, Added, describing a server-list change.
 */
namespace Signaling.Shared.Data
{
    public class ServerListUpdateDto
    {
        public bool Added;
    }
}
