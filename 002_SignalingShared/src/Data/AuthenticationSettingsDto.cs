/*
 * Reply body of /AuthenticationSettings; an empty authority switches the connection to anonymous
 * access.
 */
namespace Signaling.Shared.Data
{
    public class AuthenticationSettingsDto
    {
        public string authority;
        public string licensingRedirectUrl;
    }
}
