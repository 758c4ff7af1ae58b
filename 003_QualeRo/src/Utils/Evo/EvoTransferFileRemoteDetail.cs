/*
 * One object file chosen in a publish or import dialog: its name (the local file for a publish, the
 * remote object name for an import), the workspace and remote folder, the object id when an
 * existing object is updated, and the method the transfer uses.
 */
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Evo
{
    internal class EvoTransferFileRemoteDetail
    {
        public string Name { get; set; }
        public string WorkspaceUUID { get; set; }
        public string RemotePath { get; set; }
        public string ObjectID { get; set; }
        public EvoHttpMethodType MethodType { get; set; }
    }
}
