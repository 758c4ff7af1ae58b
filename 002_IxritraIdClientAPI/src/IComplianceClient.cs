using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// License open and close for applications on one machine. machineId identifies the machine,
    /// while machineName and pid are for information only. Each closed application carries isLast
    /// to flag the last open application.
    /// </summary>
    public interface IComplianceClient : IBaseClient, IDisposable
    {
        /// <summary> Open a license   </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="machineId"> Logical MAC address </param>
        /// <param name="machineName"> Machine name for info only </param>
        /// <param name="applications"> Applications being opened, each with version, pid and licence </param>
        /// <param name="sessionParameters"> Session parameters for info only </param>
        Task<bool> OpenAsync(SessionToken sessionToken, string machineId, string machineName,
            List<ComplianceApplicationOpen> applications, Dictionary<string, string> sessionParameters);

        /// <summary> Close a license  </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="sessionToken"> SessionToken from authentication </param>
        /// <param name="machineId"> Logical MAC address </param>
        /// <param name="machineName"> Machine name for info only </param>
        /// <param name="applications"> Applications being closed, each with pid and whether it is the last open one </param>
        Task<bool> CloseAsync(SessionToken sessionToken, string machineId, string machineName,
            List<ComplianceApplicationClose> applications);

        /// <summary>
        /// Unlike the other calls, this returns a ComplianceMessage rather than a bool.
        /// </summary>
        Task<ComplianceMessage> CheckAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames);
        Task<bool> SetAsDefaultAsync(SessionToken sessionToken, string machineId, string machineName,
            List<string> applicationNames);

        /// <summary>
        /// Takes only machineId, with no application name.
        /// </summary>
        Task<bool> ClearAsync(SessionToken sessionToken, string machineId);
    }
}
