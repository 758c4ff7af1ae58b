/*
 * Whether the geoscience object service of an organisation answers, and what it said. A Thrift
 * struct of the local service: fields are numbered from 1 in the order written, a setter raises
 * the field's __isset flag, and WriteAsync sends only flagged fields.
 */
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// Holds a bool and a string for one health check answer, written outward only by WriteAsync as
    /// field 1 (bool) and field 2 (string).
    /// </summary>
    internal class GeoscienceObjectCheckHealthResult
    {
        private bool _health;
        private string _content;

        public Isset __isset;
        public struct Isset
        {
            public bool health;
            public bool content;
        }

        /// <summary>
        /// A bool cannot be null, so the flag alone decides whether field 1 is sent: an unset
        /// Health is left out entirely, while Health = false is written as false.
        /// </summary>
        public bool Health
        {
            get
            {
                return _health;
            }
            set
            {
                __isset.health = true;
                this._health = value;
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                __isset.content = true;
                this._content = value;
            }
        }

        /// <summary>
        /// Writes the header, the flagged fields in id order, the stop marker and the struct end,
        /// restoring the recursion depth in finally on every exit.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("GeoscienceObjectCheckHealthResult");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (__isset.health)
                {
                    await oprot.WriteFieldBeginAsync(new TField("health", TType.Bool, 1), cancellationToken);
                    await oprot.WriteBoolAsync(Health, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // Content needs both a non-null value and its flag; setting Content = null raises
                // the flag yet still writes no field 2.
                if (Content != null && __isset.content)
                {
                    await oprot.WriteFieldBeginAsync(new TField("content", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(Content, cancellationToken);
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
