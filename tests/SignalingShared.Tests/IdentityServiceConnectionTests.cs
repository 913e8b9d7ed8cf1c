/*
 * Tests the base identity service connection through a subclass that hands out tokens itself and
 * builds each HttpClient over the base class's shared Handler. A local signaling host, made with
 * or without an identity authority, answers the identity URL fetch. The tests check the anonymous
 * flag, reuse of a known URL, and that ignoring certificate errors leaves the process-wide
 * callback alone. They also check that an unreachable server is logged once and how
 * NeedsUpdateAsync refetches a missing or expired token.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Signaling.Shared;
using SignalingServer;
using Xunit;

namespace SignalingShared.Tests
{
    public class IdentityServiceConnectionTests
    {
        /// <summary>
        /// Collects error messages so a test can assert exactly what was logged.
        /// </summary>
        private class RecordingLogger : IIdentityServiceLogger
        {
            public readonly List<string> Errors = new List<string>();
            public void Error(string message) { Errors.Add(message); }
        }

        // A caller's connection: the identity server itself is not part of 002, so the token is handed out here.
        private class Connection : BaseIdentityServiceConnection
        {
            /// <summary>
            /// Counts GetTokenAsync calls so tests can see when NeedsUpdateAsync actually fetched.
            /// </summary>
            public int TokenRequests;
            /// <summary>
            /// Setting this to null makes the next fetch hand back no token, which stands for a
            /// failed fetch.
            /// </summary>
            public string NextToken = "token";

            public Connection(string signalingUrl, IIdentityServiceLogger logger, bool ignoreCertificateErrors = false)
                : base(new IdentityServiceConnectionSettings { SignalingUrl = signalingUrl, IgnoreCertificateErrors = ignoreCertificateErrors }, logger)
            {
            }

            public override string Token { get; protected set; }
            public override DateTime ExpiryDate { get; protected set; }

            /// <summary>
            /// Lets a test put in an already expired token directly.
            /// </summary>
            public void SetToken(string token, DateTime expiryDate)
            {
                Token = token;
                ExpiryDate = expiryDate;
            }

            public override Task<string> GetTokenAsync()
            {
                TokenRequests++;
                // Each fetch gives a token valid for one hour, so HasValidToken holds right after
                // it.
                SetToken(NextToken, DateTime.UtcNow.AddHours(1));
                return Task.FromResult(Token);
            }

            protected override HttpClient GetHttpClient()
            {
                // Passing false keeps the shared Handler from being disposed with each client, so
                // later clients can still use it.
                return new HttpClient(Handler, false);
            }
        }

        /// <summary>
        /// An authority yields true and a required token; an empty authority yields false and
        /// anonymous access.
        /// </summary>
        [Theory]
        [InlineData("https://127.0.0.1/id", true)]
        [InlineData("", false)]
        public async Task FetchesTheIdentityServerUrl(string authority, bool expected)
        {
            using (var server = new SignalingServerHost(authority))
            {
                var connection = new Connection(server.Url, new RecordingLogger());

                Assert.Equal(expected, await connection.FetchIdentityServerUrlAsync());
                Assert.Equal(!expected, connection.AllowAnonymous);
                // anonymous access needs no token
                Assert.Equal(!expected, connection.HasValidToken());

                // a known url is not fetched again
                Assert.Equal(expected, await connection.FetchIdentityServerUrlAsync());
                // A found URL is reused, so the second call sends no request; with an empty
                // authority nothing is kept, so both calls reach the server.
                Assert.Equal(expected ? 1 : 2, server.Requests);
            }
        }

        [Fact]
        public async Task IgnoringCertificateErrorsStaysWithTheConnection()
        {
            using (var server = new SignalingServerHost("https://127.0.0.1/id"))
            {
                var connection = new Connection(server.Url, new RecordingLogger(), ignoreCertificateErrors: true);

                Assert.True(await connection.FetchIdentityServerUrlAsync());
#pragma warning disable SYSLIB0014
                Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
#pragma warning restore SYSLIB0014
            }
        }

        [Fact]
        public async Task UnreachableSignalingServerIsLogged()
        {
            // Port 0 binds any free port; stopping right away leaves nothing listening there, so
            // the fetch fails to connect.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            var logger = new RecordingLogger();
            var connection = new Connection(url, logger);

            Assert.False(await connection.FetchIdentityServerUrlAsync());
            // When the fetch fails, whether anonymous access is allowed stays unknown.
            Assert.Null(connection.AllowAnonymous);
            // Assert.Single also proves that exactly one error was logged.
            Assert.StartsWith($"Cannot fetch identity Server URL from {url}: ", Assert.Single(logger.Errors));
        }

        [Fact]
        public async Task NeedsUpdateFetchesAMissingOrExpiredToken()
        {
            var connection = new Connection("http://127.0.0.1", new RecordingLogger());

            // With no token the first call fetches and returns true; the second finds a valid
            // token and returns false without a fetch.
            Assert.True(await connection.NeedsUpdateAsync());
            Assert.False(await connection.NeedsUpdateAsync());
            Assert.Equal(1, connection.TokenRequests);

            connection.SetToken("old", DateTime.UtcNow.AddMinutes(-1));
            Assert.False(connection.HasValidToken());
            Assert.True(await connection.NeedsUpdateAsync());
            Assert.Equal("token", connection.Token);

            // a failed fetch leaves no token
            connection.SetToken("old", DateTime.UtcNow.AddMinutes(-1));
            connection.NextToken = null;
            // A null token makes the fetch fail, so NeedsUpdateAsync returns false and the
            // connection is left without a valid token.
            Assert.False(await connection.NeedsUpdateAsync());
            Assert.False(connection.HasValidToken());
            // Three fetches: the first, the refetch of the expired token and the failed one.
            Assert.Equal(3, connection.TokenRequests);
        }
    }
}
