/*
 * A startup request names a watchdog, a model path and a startup type; the ticket records the
 * outcome, with an id and start and expiry times in UTC.
 */
using System;

namespace Signaling.Shared.Hubs
{
    public class RegisterStartupDto
    {
        public string WatchdogId { get; set; }
        public string ModelPath { get; set; }
        public StartupType StartupType { get; set; }
    }
    
    public class StartupRegistrationTicket
    {
        public Guid Id { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public DateTime ExpiresUtc { get; set; }
        public string ModelPath { get; set; }
        public string WatchdogId { get; set; }
        public StartupType StartupType { get; set; }
    
        /// <summary>
        /// True when ErrorMessage is null or empty.
        /// </summary>
        public bool IsSuccess => string.IsNullOrEmpty(ErrorMessage);


    }
}
