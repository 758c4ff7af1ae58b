/*
 * Declares the interop types used to query network state from native Windows code: a COM interface
 * for a connection's status and identifiers, fixed layouts for TCP connection tables that carry
 * owning process IDs, and enums whose numbers mirror native constants. None of these types has
 * logic of its own. Native calls fill or read them, so field order, sizes and enum numbering must
 * match the native definitions exactly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace QualeRo.Utils.Network
{
    #region INetworkConnection

    /// <summary>
    /// The COM interface is bound by its fixed GUID, and member order sets the vtable slots, so
    /// reordering or inserting members would call the wrong native method.
    /// </summary>
    [ComImport, Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    interface INetworkConnection
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        INetwork GetNetwork();

        bool IsConnectedToInternet
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        bool IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        ConnectivityStates GetConnectivity();

        [MethodImpl(MethodImplOptions.InternalCall)]
        System.Guid GetConnectionId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        System.Guid GetAdapterId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        DomainType GetDomainType();
    }

    #endregion

    /// <summary>
    /// With SizeConst = 1 the marshaled array holds only one row. When dwNumEntries is greater than
    /// one, the rows after the first lie past the end of this struct and are not copied into table.
    /// </summary>
    public struct MIB_TCP6TABLE_OWNER_PID
    {
        [Obfuscation(Exclude = true)]
        public uint dwNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public MIB_TCP6ROW_OWNER_PID[] table;
    }

    /// <summary>
    /// This is the IPv4 counterpart of the table above, with the same one-row array limit.
    /// </summary>
    public struct MIB_TCPTABLE_OWNER_PID
    {
        [Obfuscation(Exclude = true)]
        public uint dwNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public MIB_TCPROW_OWNER_PID[] table;
    }

    /// <summary>
    /// The values are implicit, running from 0 to 8 in declaration order, so
    /// TCP_TABLE_OWNER_PID_ALL is 5 and reordering would change what native code receives.
    /// </summary>
    public enum TCP_TABLE_CLASS
    {
        TCP_TABLE_BASIC_LISTENER,
        TCP_TABLE_BASIC_CONNECTIONS,
        TCP_TABLE_BASIC_ALL,
        TCP_TABLE_OWNER_PID_LISTENER,
        TCP_TABLE_OWNER_PID_CONNECTIONS,
        TCP_TABLE_OWNER_PID_ALL,
        TCP_TABLE_OWNER_MODULE_LISTENER,
        TCP_TABLE_OWNER_MODULE_CONNECTIONS,
        TCP_TABLE_OWNER_MODULE_ALL
    }

    /// <summary>
    /// The explicit values start at 1, so a zeroed value converts to no named member.
    /// </summary>
    public enum MIB_TCP_STATE
    {
        MIB_TCP_STATE_CLOSED = 1,
        MIB_TCP_STATE_LISTEN = 2,
        MIB_TCP_STATE_SYN_SENT = 3,
        MIB_TCP_STATE_SYN_RCVD = 4,
        MIB_TCP_STATE_ESTAB = 5,
        MIB_TCP_STATE_FIN_WAIT1 = 6,
        MIB_TCP_STATE_FIN_WAIT2 = 7,
        MIB_TCP_STATE_CLOSE_WAIT = 8,
        MIB_TCP_STATE_CLOSING = 9,
        MIB_TCP_STATE_LAST_ACK = 10,
        MIB_TCP_STATE_TIME_WAIT = 11,
        MIB_TCP_STATE_DELETE_TCB = 12
    }

    public enum NetworkCategory
    {
        Public,
        Private,
        Authenticated
    }

    /// <summary>
    /// All is 3, the bitwise OR of Connected (1) and Disconnected (2), so a test such as (level
    /// &amp; Connected) != 0 holds for both Connected and All.
    /// </summary>
    [Flags]
    public enum NetworkConnectivityLevels
    {
        Connected = 1,
        Disconnected = 2,
        All = (Connected | Disconnected),
    }
}
