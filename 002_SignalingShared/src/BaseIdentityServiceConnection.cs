using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Signaling.Shared.Data;

namespace Signaling.Shared
{
    /// <summary>
    /// Base for identity service connections. Subclasses supply token retrieval and the HttpClient,
    /// and this class decides when a token is valid or needs refreshing.
    /// </summary>
    public abstract class BaseIdentityServiceConnection
    {
        protected readonly IdentityServiceConnectionSettings Settings;
        protected readonly IIdentityServiceLogger Logger;
        protected string IdentityServerUrl;
        /// <summary>
        /// The handler for this connection's HttpClient, which GetHttpClient builds on; it holds
        /// the certificate setting, so the setting reaches no other connection.
        /// </summary>
        protected readonly HttpClientHandler Handler = new HttpClientHandler();
        public abstract string Token { get; protected set; }
        public abstract DateTime ExpiryDate { get; protected set; }
        public abstract Task<string> GetTokenAsync();
        protected abstract HttpClient GetHttpClient();

        /// <summary>
        /// An empty token never counts as expired, so HasValidToken has to check for emptiness on
        /// its own.
        /// </summary>
        protected bool IsExpired
        {
            get { return !string.IsNullOrEmpty(Token) && DateTime.UtcNow > ExpiryDate; }
        }

        /// <summary>
        /// Null means unknown: the settings have not been fetched yet, or the last fetch threw.
        /// </summary>
        public bool? AllowAnonymous { get; protected set; }

        /// <summary>
        /// Initializes values and sets up the webrequest mediator connection sessions.
        /// </summary>
        protected BaseIdentityServiceConnection(IdentityServiceConnectionSettings settings, IIdentityServiceLogger logger)
        {
            Settings = settings;
            Logger = logger;

            // Ignore the certificate error when configured to do so, for this connection only.
            if (Settings.IgnoreCertificateErrors)
            {
                Handler.ServerCertificateCustomValidationCallback =
                    (sender, certificate, chain, errors) => true;
            }
        }

        /// <summary>
        /// Determines if there is a valid token.
        /// </summary>
        public bool HasValidToken()
        {
            // When scheduled to allow anonymous, we should always return true here since token is not required.
            // This makes worry free programming possible where we determine the anonymous option depending on the environment and not in server connection logic
            if (AllowAnonymous.HasValue && AllowAnonymous.Value)
            {
                // Anonymous access skips the token checks entirely, so Token and ExpiryDate are
                // ignored.
                return true;
            }
            
            // empty token is not a validToken Regardless of expiry date
            if (string.IsNullOrEmpty(Token))
            {
                return false;
            }

            return !IsExpired;
        }

        /// <summary>
        /// Determines if there is no token or it has expired
        /// and returns whether the token needs updating.
        /// </summary>
        public async Task<bool> NeedsUpdateAsync()
        {
            // Returns true only when a refresh ran and left a valid token. It returns false both
            // when no refresh was needed and when the refresh failed.
            if (!HasValidToken())
            {
                // Reset the token so things dependent upon this will halt too.
                Token = string.Empty;
                // The returned string is discarded; the result is judged by reading Token again.
                await GetTokenAsync();
                return HasValidToken();
            }
            
            return false;
        }

        /// <summary>
        /// Grabs the identity server URL from the signaling server.
        /// </summary>
        public async Task<bool> FetchIdentityServerUrlAsync()
        {
            // A found authority is cached. An anonymous result leaves the URL empty, so every
            // later call fetches again.
            if (!string.IsNullOrEmpty(IdentityServerUrl))
            {
                return true;
            }

            var requestUri = new Uri(Settings.SignalingUrl + "/AuthenticationSettings");

            try
            {
                var response = await GetHttpClient().GetStringAsync(requestUri);
                // An empty body returns false and leaves AllowAnonymous unchanged.
                if (string.IsNullOrEmpty(response) == false)
                {
                    // A body of "null" deserializes to null. The next line then throws, and the
                    // catch below handles it.
                    var asset = JsonConvert.DeserializeObject<AuthenticationSettingsDto>(response);
                    IdentityServerUrl = asset.authority;
                    // An empty authority means no identity server is required. False is then
                    // returned, so callers must read AllowAnonymous to tell this apart from a
                    // failure.
                    AllowAnonymous = string.IsNullOrEmpty(IdentityServerUrl);
                    return !AllowAnonymous.Value;
                }
            }
            catch (Exception ex)
            {
                // Reset to unknown so HasValidToken falls back to checking the token.
                AllowAnonymous = null;
                Logger.Error($"Cannot fetch identity Server URL from {Settings.SignalingUrl}: {ex.Message}");
            }
            return false;
        }
    }
}
