/*
 * Builds a machine fingerprint from the registry machine GUID, WMI hardware properties, the MAC
 * address of the first adapter that has a gateway, and the process session id. Each identifier is
 * read once and cached in a static field by a check, lock and recheck on one shared lock object,
 * so later calls reuse it. SingleIdentifier assembles the values through Create. If a read throws,
 * it restarts the WMI service and tries once more before returning an empty result.
 * SingleIdentifierAsBase64 encodes the JSON of that result as Base64.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using Microsoft.Win32;
using log4net;
using System.Text;
using Newtonsoft.Json;
using Ixritra.Id.Client.API;

namespace QualeRo.Utils
{
    /// <summary>
    /// Fingerprints the machine from hardware and operating system identifiers
    /// </summary>
    internal class MachineIdentification
    {
        private static string _machineGuid = null;
        private static string _uuid = null;
        private static string _cpuid = null;
        private static string _biosid = null;
        private static string _baseid = null;
        private static string _diskid = null;
        private static string _videoid = null;
        private static string _macid = null;
        /// <summary>
        /// Read once when the type is initialized, not on each call.
        /// </summary>
        private static string _sessionid = Process.GetCurrentProcess().SessionId.ToString();
        /// <summary>
        /// A single lock serves every identifier, so only one of them is computed at a time.
        /// </summary>
        private static object lockObject = new object();

        #region General

        internal static Ixritra.Id.Client.API.MachineIdentification SingleIdentifier()
        {
            try
            {
                // Failures to open a WMI class or list its instances are not caught by Identifier
                // and arrive here.
                return Create();
            }
            catch (Exception ex)
            {
                //Sometimes you need to restart the WMI service to read the hardware properties
                ILog ls = LogManager.GetLogger(typeof(MachineIdentification));

                ls.Warn("Restarting winmgmt", ex);

                try
                {
                    // Stops the service and waits until it is stopped, then starts it and waits
                    // until it runs; WaitForStatus without a timeout blocks until that state is
                    // reached.
                    using (ServiceController sc = new ServiceController("winmgmt"))
                    {
                        sc.Stop();
                        sc.WaitForStatus(ServiceControllerStatus.Stopped);
                        sc.Start();
                        sc.WaitForStatus(ServiceControllerStatus.Running);
                    }

                    // Values cached before the failure are kept, so this retry reads again only
                    // the ones that are still null.
                    return Create();
                }
                catch(Exception ex2)
                {
                    //Finally gave in
                    ls.Warn("Failed to restart winmgmt", ex2);
                }
            }
            // Reached only when the retry also failed; the identification is newly constructed and
            // none of its values are set here.
            return new Ixritra.Id.Client.API.MachineIdentification(); 
        }

        private static Ixritra.Id.Client.API.MachineIdentification Create()
        {
            Ixritra.Id.Client.API.MachineIdentification machineIdentification = new Ixritra.Id.Client.API.MachineIdentification();

            machineIdentification.MachineGuid = MachineGuid();
            machineIdentification.UUID = UUId();
            machineIdentification.CPUID = CPUId();
            machineIdentification.BiosID = BiosId();
            machineIdentification.BaseID = BaseId();
            machineIdentification.DiskID = DiskId();
            machineIdentification.MACID = MACId();
            machineIdentification.VideoID = VideoId();
            machineIdentification.SessionID = _sessionid;

            return machineIdentification;
        }

        internal static string SingleIdentifierAsBase64()
        {
            // JSON, then UTF-8 bytes, then Base64, which gives 4 characters per 3 bytes rounded
            // up: 30 bytes of JSON become 40 characters.
            string j = JsonConvert.SerializeObject(SingleIdentifier());
            return System.Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(j));
        }


        #endregion

        #region Individual Identifiers
        /// <summary>
        /// get operating system machine guid
        /// </summary>
        /// <returns>identifier</returns>
        private static string MachineGuid()
        {
            // Fast path without the lock; the check repeated inside the lock stops two threads
            // that both saw null from reading twice.
            if (_machineGuid != null)
                return _machineGuid;

            lock (lockObject)
            {
                if (_machineGuid == null)
                    _machineGuid = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", string.Empty);
            }

            return _machineGuid;
        }

        /// <summary>
        /// get hardware universally unique identifier
        /// </summary>
        /// <returns>identifier</returns>  
        private static string UUId()
        {
            if (_uuid != null)
                return _uuid;

            lock (lockObject)
            {
                if (_uuid == null)
                    _uuid = Identifier("Win32_ComputerSystemProduct", "UUID");
            }

            return _uuid;
        }

        /// <summary>
        /// get processor id
        /// </summary>
        /// <returns>identifier</returns>
        private static string CPUId()
        {
            if (_cpuid != null)
                return _cpuid;

            lock (lockObject)
            {
                if (_cpuid == null)
                {
                    //Uses first CPU identifier
                    string cpuId = Identifier("Win32_Processor", "Name");
                    string manufacturerId = Identifier("Win32_Processor", "Manufacturer");
                    string speedId = Identifier("Win32_Processor", "MaxClockSpeed");
                    _cpuid = $"{cpuId} {manufacturerId} {speedId}";
                }
            }

            return _cpuid;
        }

        /// <summary>
        /// get bios id (mfg,version,release date)
        /// </summary>
        /// <returns>identifier</returns>
        private static string BiosId()
        {
            if (_biosid != null)
                return _biosid;

            lock (lockObject)
            {
                if (_biosid == null)
                    _biosid = Identifier("Win32_BIOS", "Manufacturer") +
                    Identifier("Win32_BIOS", "SMBIOSBIOSVersion") +
                    Identifier("Win32_BIOS", "IdentificationCode") +
                    Identifier("Win32_BIOS", "SerialNumber") +
                    Identifier("Win32_BIOS", "ReleaseDate") +
                    Identifier("Win32_BIOS", "Version");
            }

            return _biosid;
        }

        /// <summary>
        /// get disk id (model,mfg,signature,heads)
        /// </summary>
        /// <returns>identifier</returns>
        private static string DiskId()
        {
            if (_diskid != null)
                return _diskid;

            lock (lockObject)
            {
                if (_diskid == null)
                    _diskid = Identifier("Win32_DiskDrive", "Model")
                    + Identifier("Win32_DiskDrive", "Manufacturer")
                    + Identifier("Win32_DiskDrive", "Signature")
                    + Identifier("Win32_DiskDrive", "TotalHeads");
            }

            return _diskid;
        }

        /// <summary>
        /// get base board id (name,mfg,model,serial)
        /// </summary>
        /// <returns>identifier</returns>
        private static string BaseId()
        {
            if (_baseid != null)
                return _baseid;

            lock (lockObject)
            {
                if (_baseid == null)
                    _baseid = Identifier("Win32_BaseBoard", "Model")
                    + Identifier("Win32_BaseBoard", "Manufacturer")
                    + Identifier("Win32_BaseBoard", "Name")
                    + Identifier("Win32_BaseBoard", "SerialNumber");
            }

            return _baseid;
        }

        /// <summary>
        /// get video id (driver version,name)
        /// </summary>
        /// <returns>identifier</returns>
        private static string VideoId()
        {
            if (_videoid != null)
                return _videoid;

            lock (lockObject)
            {
                if (_videoid == null)
                    _videoid = Identifier("Win32_VideoController", "DriverVersion")
                    + Identifier("Win32_VideoController", "Name");
            }

            return _videoid;
        }

        /// <summary>
        /// Get first non-tunneled mac address
        /// </summary>
        /// <returns>identifier</returns>
        private static string MACId()
        {
            if (_macid != null)
                return _macid;

            lock (lockObject)
            {
                if (_macid == null)
                {
                    // The order returned by GetAllNetworkInterfaces decides which adapter wins
                    // when several qualify.
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        //must be talking to the internet
                        if (nic.OperationalStatus == OperationalStatus.Up)
                        {
                            // Tunnel adapters are skipped even when they are up.
                            if (nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                                continue;

                            IPInterfaceProperties ipProperties = nic.GetIPProperties();

                            //talking to a gateway
                            //we need this because some dcoument writer devices appear as adapters and they are not connnected to the outside world
                            if (ipProperties.GatewayAddresses.Count > 0)
                            {
                                foreach (GatewayIPAddressInformation gateway in ipProperties.GatewayAddresses)
                                {
                                    //skip unspecified gateway addresses
                                    if (!gateway.Address.ToString().Equals("0.0.0.0"))
                                    {
                                        // PhysicalAddress.ToString gives hex digits with no
                                        // separators, for example 001A2B3C4D5E.
                                        _macid = nic.GetPhysicalAddress().ToString();
                                        break;
                                    }
                                }
                            }
                        }
                        // Stops at the first adapter that produced an address. If none qualifies,
                        // _macid stays null, so null is returned and the next call searches again.
                        if (!string.IsNullOrEmpty(_macid))
                            break;
                    }
                }
            }

            return _macid;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// general wmi identifier
        /// </summary>
        /// <param name="wmiClass">class</param>
        /// <param name="wmiProperty">property</param>
        /// <returns>identifier</returns>
        private static string Identifier(string wmiClass, string wmiProperty)
        {
            // Returns the property from the first instance whose value is not null. A null value
            // makes ToString throw, which is swallowed, and the next instance is tried. The result
            // is empty when the class has no instances or every value is null.
            string result = string.Empty;
            using (ManagementClass mc = new ManagementClass(wmiClass))
            using (ManagementObjectCollection moc = mc.GetInstances())
                foreach (ManagementObject mo in moc)
                    using (mo)
                    if (string.IsNullOrWhiteSpace(result))
                        try
                        {
                            result = mo[wmiProperty].ToString();
                            break;
                        }
                        catch
                        {
                        }
            return result;
        }      
        #endregion
    }
}
