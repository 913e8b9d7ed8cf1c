/*
 * Wire shapes for the signaling RPC calls and their replies. Request types are flat bags of
 * fields. Reply types derive from BaseDto, whose errorMessage decides HasError and Success, so a
 * reply signals failure only by carrying a non-empty message.
 */
using Signaling.Controllers.Hubs;
using System;
using System.Web;

namespace Signaling.Shared.Data
{
    #region SignalR RPC functions

    [Serializable]
    public class RegisterClientIdDto
    {
        public string SessionId;
    }

    [Serializable]
    public class NewSessionRequestDto
    {
        public string streamingConnectionId;
        public string targetSessionId;
        public int maxClientIdleTime;
        public string streamingConnectionHostName;
        public string streamingConnectionModel;
        /// <summary>
        /// Defaults to "client" when the caller leaves the type unset.
        /// </summary>
        public string streamingConnectionType = "client";
        public bool streamingConnectionAllowScreenSharing;
        /// <summary>
        /// Stays Guid.Empty when no ticket id is supplied.
        /// </summary>
        public Guid startupRegistrationTicketId = Guid.Empty;
        public bool reInit = false;
        public string preferredVideoCodec;
    }

    [Serializable]
    public class DeleteSessionRequestDto
    {
        public string sessionId;
        public bool reInit = false;
    }

    [Serializable]
    public class OfferReqData
    {
        public string connectionId;
        public string sdp;
        public string targetSessionId;
    }

    [Serializable]
    public class AnswerReqData
    {
        public string connectionId;
        public string sdp;
    }

    [Serializable]
    public class CandidateReqData
    {
        /// <summary>
        /// connectionId picks the peer connection; sdpMid and sdpMLineIndex name the SDP media
        /// section the candidate belongs to, as in WebRTC's RTCIceCandidate.
        /// </summary>
        public string connectionId;
        public string candidate;
        public string sdpMid;
        public int sdpMLineIndex;
    }

    [Serializable]
    public class PingReqData
    {
        public string sessionId;
        public string connectionId;
    }

    [Serializable]
    public class CloseWindowReqData
    {
        public string sessionId; //The id of the session this closing session wants to close. For instance a browser trying to close a process
        public string targetId;
    }

    [Serializable]
    public class ResizeReqData
    {
        public string clientId;
        public string targetId;
        public string connectionId;
        public int width;
        public int height;
        public int clientWidth;
        public int clientHeight;
        public double dpi;
        public double sizeInInch;
        /// <summary>
        /// Produces e.g. "a -&gt; b (800; 600); (1024x768);96;15.6" for clientId a, targetId b, an
        /// 800x600 request, a 1024x768 client, dpi 96 and 15.6 inches; the doubles use the current
        /// culture, so a comma decimal separator may appear.
        /// </summary>
        public override string ToString() {
            return $"{clientId} -> {targetId} ({width}; {height});" +
                $" ({clientWidth}x{clientHeight});{dpi};{sizeInInch}";
        }
    }

    #endregion SignalR RPC functions

    #region Return DTOs

    public class None
    { }

    //Hard coded client/server negotiation dtos
    //JsonUtility requires serializable classes for other level members and cannot
    //serialize/deserialize primitives on the first level
    public class BaseDto
    {
        /// <summary>
        /// Null or empty means success; any other text marks the reply as failed.
        /// </summary>
        public string errorMessage;

        public bool HasError
        {
            get { return !string.IsNullOrEmpty(errorMessage); }
        }

        public bool Success()
        {
            return !HasError;
        }

        /// <summary>
        /// One shared instance with no error, so Success() on it returns true; being static, every
        /// caller that returns Ok hands out the same object.
        /// </summary>
        public static BaseDto Ok = new BaseDto();
    }

    [Serializable]
    public class CreateSessionDto : BaseDto
    {
        public string sessionId;
        public int maxIdleTime { get; set; }
        public string preferredVideoCodec { get; set; }
    }

    [Serializable]
    public class CreateConnectionDto : BaseDto
    {
        public string connectionId;
    }

    public class StatusUpdateDto : BaseDto
    {
        public string message { get; set; }
        /// <summary>
        /// Defaults to Debug when the sender sets no level.
        /// </summary>
        public StatusLogLevel LogLevel { get; set; } = StatusLogLevel.Debug;
        public string Code { get; set; }
    }

    [Serializable]
    public class OfferListDto : BaseDto
    {
        /// <summary>
        /// Each OfferDto in the array also derives from BaseDto, so every entry can carry its own
        /// errorMessage besides the list's.
        /// </summary>
        public OfferDto[] offers;
    }

    [Serializable]
    public class CandidateContainerListDto : BaseDto
    {
        public CandidateContainerDto[] candidates;
    }

    [Serializable]
    public class OfferDto : BaseDto
    {
        public string connectionId;
        public string sdp;
    }

    [Serializable]
    public class AnswerListDto : BaseDto
    {
        public AnswerDto[] answers;
    }

    [Serializable]
    public class AnswerDto : BaseDto
    {
        public string connectionId;
        public string sdp;
    }

    [Serializable]
    public class CandidateContainerDto : BaseDto
    {
        public string connectionId;
        /// <summary>
        /// Groups the ICE candidates of one connection; CandidateContainerListDto holds one such
        /// group per connection.
        /// </summary>
        public CandidateDto[] candidates;
    }

    [Serializable]
    public class CandidateDto : BaseDto
    {
        public string candidate;
        public string sdpMid;
        public int sdpMLineIndex;
    }

    [Serializable]
    public class IceConfigDto : BaseDto
    {
        public IceConfigContainerDto config;
    }

    #endregion Return DTOs
}
