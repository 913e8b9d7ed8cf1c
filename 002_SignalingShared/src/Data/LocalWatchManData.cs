/*
 * Request and reply shapes for LocalWatchMan calls. Types deriving from LocalWatchManResponseDto
 * inherit BaseDto's errorMessage and HasError, while StopWatchdogDto derives from the empty
 * LocalWatchManDto and has no error field.
 */
using System.Collections.Generic;
namespace Signaling.Shared.Data {
	public class LocalWatchManDto
    {
    }
    
    // Standard response class
    public class LocalWatchManResponseDto : BaseDto
    {
    }

    public class RegisterWatchdogDto : LocalWatchManResponseDto
    {
        /// <summary>
        /// Starts at -1, so a reply that never set a process id can be told apart from id 0.
        /// </summary>
        public int ProcessId { get; set; } = -1;
        public string WatchdogId { get; set; }
        public System.DateTime StartTime { get; set; }
        public System.DateTime ExitTime { get; set; }
        public System.DateTime RegistrationTime { get; set; }
    }

    public class BootstrapInfoLocalWatchManDto : LocalWatchManResponseDto
    {
        public WatchdogBootstrapConfig BootstrapConfig { get; set; }
    }
    
    public class StopWatchdogDto : LocalWatchManDto
    {
        public bool StopActiveUpvs { get; set; }
        /// <summary>
        /// Defaults to zero seconds when the sender leaves it unset.
        /// </summary>
        public float WaitForSeconds { get; set; } = 0.0f;
    }

    public class UnregisterWatchdogDto : LocalWatchManResponseDto
    {
        public string WatchdogId { get; set; }
        public IEnumerable<UpvInstanceData> RemainingUpvs { get; set; }
        public IEnumerable<string> UntouchedUpvs { get; set; }
        public System.DateTime ExpectedQuitTime { get; set; }
    }
}
