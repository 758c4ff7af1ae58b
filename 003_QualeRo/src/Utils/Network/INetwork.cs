/*
 * The Windows Network List Manager's network object, as INetworkConnection.GetNetwork returns it.
 * Nothing calls its members, so none are declared.
 */
using System.Runtime.InteropServices;

namespace QualeRo.Utils.Network
{
    [ComImport, Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    interface INetwork
    {
    }
}
