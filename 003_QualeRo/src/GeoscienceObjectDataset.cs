/*
 * One geoscience object file to upload. A Thrift struct of the local service: fields are numbered
 * from 1 in the order written, and it is only read from a call's arguments.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    /// <summary>
    /// Three string properties with no __isset flags; a property that ReadAsync does not fill keeps
    /// its previous value, which is null on a new instance.
    /// </summary>
    internal class GeoscienceObjectDataset
    {
        public string Filename { get; set; }
        public string ObjectType { get; set; }
        public string ObjectUUID { get; set; }

        /// <summary>
        /// Reads field headers until a Stop marker, matching each by id and expected type. A known
        /// id with the wrong type, and any unknown id, is skipped with TProtocolUtil.SkipAsync, so
        /// the stream stays aligned on the next field instead of failing. If an id appears twice,
        /// the later value wins.
        /// </summary>
        public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
        {
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                await iprot.ReadStructBeginAsync(cancellationToken);
                while (true)
                {
                    field = await iprot.ReadFieldBeginAsync(cancellationToken);
                    if (field.Type == TType.Stop)
                    {
                        break;
                    }

                    // Ids map to properties in written order: 1 is Filename, 2 is ObjectType, 3 is
                    // ObjectUUID.
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.String)
                            {
                                Filename = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.String)
                            {
                                ObjectType = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String)
                            {
                                ObjectUUID = await iprot.ReadStringAsync(cancellationToken);
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        default:
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    // Every field, whether read or skipped, is closed before the next header is
                    // read.
                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                // Reached only after the Stop marker breaks the loop.
                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                // Lowered in finally so the depth raised at the start is balanced even if a read
                // throws or is cancelled.
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
