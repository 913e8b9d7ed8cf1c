/*
 * Plain holder for a hub endpoint URL, an API credential and a certificate-error flag.
 */
namespace Signaling.Shared.Data {
	public class HubConnectorInfo
	{
		public string Url { get; set; }
		public string ApiCredential { get; set; }
		public bool IgnoreCertificateErrors { get; set; }
	}
}
