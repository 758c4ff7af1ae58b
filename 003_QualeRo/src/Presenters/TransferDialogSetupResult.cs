/*
 * Bundles the dialog's outcome, Proceed or Cancel, with the files to transfer into one immutable
 * value, matching the presenter's Status and TransferFiles; both are fixed at construction.
 */
using System.Collections.Generic;
using QualeRo.Utils.Evo;

namespace QualeRo.Presenters
{
    internal readonly struct TransferDialogSetupResult
    {
        internal TransferSetupStatus Status { get; }
        internal IEnumerable<EvoTransferFileRemoteDetail> TransferFiles { get; }

        internal TransferDialogSetupResult(TransferSetupStatus status, IEnumerable<EvoTransferFileRemoteDetail> files)
        {
            Status = status;
            TransferFiles = files;
        }
    }
}
