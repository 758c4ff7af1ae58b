/*
 * The Leapfrog entitlement selected on this machine and its features. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, a setter raises the field's __isset
 * flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Holds whether the entitlement is valid, its ID, its feature names and a refresh interval,
    /// and writes them to a Thrift protocol. Setters store the value and raise an __isset flag.
    /// WriteAsync writes the bool and int fields on the flag alone, and the string and list fields
    /// only when they are also non-null. Fields go out in ID order 1 to 4, ending with a stop
    /// marker. The protocol's recursion depth is raised for the write and lowered in finally.
    /// </summary>
    internal class LeapfrogEntitlement
    {
        /// <summary>
        /// Defaults to false, but false reaches the output only if Valid was assigned; an
        /// unassigned instance omits field 1.
        /// </summary>
        private bool _valid;
        private string _entitlement_id;
        private List<string> _features;
        /// <summary>
        /// Sent as a Thrift I32. A value of 0 reaches the output only when assigned through the
        /// setter, since the unassigned default is left out.
        /// </summary>
        private int _refresh_interval;

        public Isset __isset;
        public struct Isset
        {
            public bool valid;
            public bool entitlement_id;
            public bool features;
            public bool refresh_interval;
        }

        public bool Valid
        {
            get
            {
                return _valid;
            }
            set
            {
                __isset.valid = true;
                this._valid = value;
            }
        }

        public string Entitlement_id
        {
            get
            {
                return _entitlement_id;
            }
            set
            {
                __isset.entitlement_id = true;
                this._entitlement_id = value;
            }
        }

        public List<string> Features
        {
            get
            {
                return _features;
            }
            set
            {
                __isset.features = true;
                this._features = value;
            }
        }

        public int Refresh_interval
        {
            get
            {
                return _refresh_interval;
            }
            set
            {
                __isset.refresh_interval = true;
                this._refresh_interval = value;
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("LeapfrogEntitlement");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (__isset.valid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("valid", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(Valid, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Entitlement_id != null && __isset.entitlement_id)
                {
                    await oprot.WriteFieldBeginAsync(new TField("entitlement_id", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Entitlement_id, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Features != null && __isset.features)
                {
                    await oprot.WriteFieldBeginAsync(new TField("features", TType.List, 3), cancellationToken);
                    // The element count is taken from Features.Count before the strings are
                    // written, so the list must not change during the write. For example, a list
                    // of "a" and "b" writes a header with count 2 followed by two strings.
                    await oprot.WriteListBeginAsync(new TList(TType.String, Features.Count), cancellationToken);
                    foreach (string _iter0 in Features)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Checked on the flag alone, because an int cannot be null.
                if (__isset.refresh_interval)
                {
                    await oprot.WriteFieldBeginAsync(new TField("refresh_interval", TType.I32, 4), cancellationToken);
                    await oprot.WriteI32Async(Refresh_interval, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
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
