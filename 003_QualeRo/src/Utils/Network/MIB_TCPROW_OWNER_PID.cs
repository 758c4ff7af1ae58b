/*
 * One IPv4 row of the Windows TCP table with its owning process, in the native layout. Addresses
 * are in network byte order and ports in the low 16 bits in network byte order; the properties
 * turn them into an IPAddress and a host-order port.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace QualeRo.Utils.Network
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MIB_TCPROW_OWNER_PID
    {
        public uint state;
        public uint localAddr;
        public uint localPort;
        public uint remoteAddr;
        public uint remotePort;
        public uint owningPid;

        public IPAddress LocalAddress => new IPAddress(localAddr);

        public IPAddress RemoteAddress => new IPAddress(remoteAddr);

        public int LocalPort => (ushort)IPAddress.NetworkToHostOrder((short)localPort);

        public uint ProcessId => owningPid;
    }
}
