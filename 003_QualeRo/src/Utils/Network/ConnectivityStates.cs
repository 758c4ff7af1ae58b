/*
 * The connectivity flags INetworkConnection.GetConnectivity returns (native NLM_CONNECTIVITY).
 * Nothing reads a named value, so only the empty state is declared.
 */
using System;

namespace QualeRo.Utils.Network
{
    [Flags]
    public enum ConnectivityStates
    {
        None = 0
    }
}
