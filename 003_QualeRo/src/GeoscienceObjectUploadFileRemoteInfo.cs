/*
 * Where one uploaded file went; the receipt carries an empty list of them. A Thrift struct of the
 * local service: fields are numbered from 1 in the order written, a setter raises the field's
 * __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    internal class GeoscienceObjectUploadFileRemoteInfo
    {
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectUploadFileRemoteInfo");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
