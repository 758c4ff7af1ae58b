using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// License open and close for one application on one machine. machineId identifies the machine,
    /// while machineName and pid are for information only. CloseAsync takes isLast to flag the last
    /// open application.
    /// </summary>
    public interface IComplianceClient : IBaseClient, IDisposable
    {
        /// <summary> Open a license   </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="machineId"> Logical MAC address </param>
        /// <param name="machineName"> Machine name for info only </param>
        /// <param name="applicationName"> Application being opened </param>
        /// <param name="applicationVersion"> Application verions </param>
        /// <param name="pid"> Process ID for info only </param>
        Task<bool> OpenAsync(SessionToken sessionToken, string machineId, string machineName,
            string applicationName, string applicationVersion, string pid);

        /// <summary> Close a license  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="machineId"> Logical MAC address </param>
        /// <param name="machineName"> Machine name for info only </param>
        /// <param name="applicationName"> Application being closed </param>
        /// <param name="pid"> Process ID for info only </param>
        /// <param name="isLast"> Is this the last application opened? </param>
        Task<bool> CloseAsync(SessionToken sessionToken, string machineId, string machineName,
            string applicationName, string pid, bool isLast);

        /// <summary>
        /// Unlike the other calls, this returns a ComplianceMessage rather than a bool.
        /// </summary>
        Task<ComplianceMessage> CheckAsync(SessionToken sessionToken, string machineId, string machineName, string applicationName);
        Task<bool> SetAsDefaultAsync(SessionToken sessionToken, string machineId, string machineName,
            string applicationName);

        /// <summary>
        /// Takes only machineId, with no application name.
        /// </summary>
        Task<bool> ClearAsync(SessionToken sessionToken, string machineId);
    }
}
