using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Members shared by every service client. The four Get methods match SessionInfo's static
    /// helpers by signature. Per its remarks, IsAvailableAsync may throw WebException instead of
    /// returning false.
    /// </summary>
    public interface IBaseClient: IDisposable
    {
        /// <summary> checks if the service is available  </summary>
        /// <remarks>
        /// this function will throw a WebException with a Timeout WebExceptionStatus and
        /// post a Zonefire Web Error dialog window if it is unable to connect to the service
        /// EXCEPTIONS: WebException
        /// </remarks>
        /// <returns> true if there is a connect to the service, false otherwise </returns>
        Task<bool> IsAvailableAsync(string proxyCaptionText, string proxyCaptionMessage);

        /// <summary> Get Email </summary>
        /// <param name="sessionToken"> session Token </param>
        string GetEmail(SessionToken sessionToken);

        /// <summary> Get Name </summary>
        /// <param name="sessionToken"> session Token </param>
        string GetName(SessionToken sessionToken);

        /// <summary> Get Expiry </summary>
        /// <param name="sessionToken"> session Token </param>
        DateTime GetExpiryTime(SessionToken sessionToken);

        /// <summary> Get Subscriber's Internal identifier </summary>
        /// <param name="sessionToken"> session Token </param>
        string GetIdentifier(SessionToken sessionToken);

        /// <summary>
        /// Handlers receive plain EventArgs, so they must read the updated session from elsewhere.
        /// </summary>
        event EventHandler SessionUpdated;
    }
}
