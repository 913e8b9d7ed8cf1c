/*
 * Settings for BaseIdentityServiceConnection: SignalingUrl is joined with /AuthenticationSettings,
 * and IgnoreCertificateErrors turns off certificate checks on that connection's handler.
 */
namespace Signaling.Shared
{
    public class IdentityServiceConnectionSettings
    {
        public bool IgnoreCertificateErrors { get; set; }

        public string ClientId { get; set; } = "signaling-api";
        public string ClientSecret { get; set; }
        public string SignalingUrl { get; set; }
        public string Scope { get; set; } = "wfs_api";
    }
}
