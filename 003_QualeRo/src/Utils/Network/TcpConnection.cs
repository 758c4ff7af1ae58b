/*
 * Reads the Windows IPv4 TCP table with the owning process of each connection. Windows only: on
 * other systems the native call throws, and the caller's own catch handles it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QualeRo.Utils.Network
{
    internal static class TcpConnection
    {
        private const int AF_INET = 2;
        private const uint NO_ERROR = 0;

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, TCP_TABLE_CLASS tblClass, uint reserved = 0);

        /// <summary>
        /// Every IPv4 TCP connection and listener with its owning process id. The table is a count
        /// followed by the rows, which are walked by offset.
        /// </summary>
        public static IEnumerable<MIB_TCPROW_OWNER_PID> GetAllTCPConnections()
        {
            var rows = new List<MIB_TCPROW_OWNER_PID>();
            int size = 0;
            GetExtendedTcpTable(IntPtr.Zero, ref size, true, AF_INET, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL);
            IntPtr table = Marshal.AllocHGlobal(size);
            try
            {
                uint result = GetExtendedTcpTable(table, ref size, true, AF_INET, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL);
                if (result != NO_ERROR)
                {
                    throw new InvalidOperationException($"GetExtendedTcpTable failed ({result})");
                }
                int count = Marshal.ReadInt32(table);
                int rowSize = Marshal.SizeOf<MIB_TCPROW_OWNER_PID>();
                IntPtr row = table + sizeof(uint);
                for (int i = 0; i < count; i++, row += rowSize)
                {
                    rows.Add(Marshal.PtrToStructure<MIB_TCPROW_OWNER_PID>(row));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(table);
            }
            return rows;
        }
    }
}
