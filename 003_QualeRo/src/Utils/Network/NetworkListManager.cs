using System;
using System.Net.NetworkInformation;
using log4net;

namespace QualeRo.Utils.Network
{
    /// <summary>
    /// Asks Windows' Network List Manager whether the machine has an internet connection. Where
    /// that COM object cannot be made or asked, the machine's own network interfaces answer.
    /// </summary>
    internal class NetworkListManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NetworkListManager));

        /// <summary>
        /// CLSID of the Network List Manager COM class.
        /// </summary>
        private static readonly Guid NetworkListManagerClsid = new Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B");

        internal bool IsConnectedToInternet
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    try
                    {
                        dynamic manager = Activator.CreateInstance(Type.GetTypeFromCLSID(NetworkListManagerClsid, true));
                        return (bool)manager.IsConnectedToInternet;
                    }
                    catch (Exception e)
                    {
                        log.Debug("Network List Manager unavailable, using the network interfaces.", e);
                    }
                }

                return NetworkInterface.GetIsNetworkAvailable();
            }
        }
    }
}
