/*
 * The rights of a product, each with the years left before it expires. A Thrift struct of the
 * local service: fields are numbered from 1 in the order written, a setter raises the field's
 * __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    internal class Rights
    {
        /// <summary>
        /// Maps each right's name to a double, and the whole map is written as string keys with
        /// double values.
        /// </summary>
        private Dictionary<string, double> _listOfRightsAndDaysLeft;

        public Isset __isset;
        public struct Isset
        {
            public bool listOfRightsAndDaysLeft;
        }

        public Dictionary<string, double> ListOfRightsAndDaysLeft
        {
            get
            {
                return _listOfRightsAndDaysLeft;
            }
            set
            {
                __isset.listOfRightsAndDaysLeft = true;
                this._listOfRightsAndDaysLeft = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Balanced by the decrement in finally, whatever the writes below do.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("Rights");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // A null map is left out, but an empty one is written as a map of size 0, so the
                // two stay distinct in the output.
                if (ListOfRightsAndDaysLeft != null && __isset.listOfRightsAndDaysLeft)
                {
                    await oprot.WriteFieldBeginAsync(new TField("listOfRightsAndDaysLeft", TType.Map, 1), cancellationToken);
                    // The count is taken from the dictionary before any entry is written; each
                    // entry then goes out as its key followed by its value, in the dictionary's
                    // own enumeration order.
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.Double, ListOfRightsAndDaysLeft.Count), cancellationToken);
                    foreach (var _iter0 in ListOfRightsAndDaysLeft)
                    {
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        await oprot.WriteDoubleAsync(_iter0.Value, cancellationToken);
                    }
                    await oprot.WriteMapEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Ends the struct, so with no map set the struct holds only this marker.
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
