/*
 * The subscription checked out for one product. A Thrift struct of the local service: fields are
 * numbered from 1 in the order written, a setter raises the field's __isset flag, and WriteAsync
 * sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

namespace QualeRo
{
    /// <summary>
    /// One checkout record, built only for sending, since nothing here reads it back. A new
    /// instance has every __isset flag false, so writing it straight away yields an empty struct:
    /// the struct begin, the stop marker and the struct end.
    /// </summary>
    internal class LicenseCheckout
    {
        /// <summary>
        /// Reference-typed fields (the strings, both maps and the list) start null. WriteAsync
        /// needs each of them flagged and non-null, so assigning null through a setter raises the
        /// flag but the field is still left out.
        /// </summary>
        private string _productName;
        /// <summary>
        /// Value-typed fields (Valid, IsSupported, Pool) have no null state. Once flagged, they are
        /// written even when they hold false or zero.
        /// </summary>
        private bool _valid;
        private string _name;
        private string _expiryDate;
        private string _upgradeDate;
        private bool _isSupported;
        /// <summary>
        /// Pool goes on the wire as its underlying int under field 7, so readers on the other side
        /// see only that number, not the member name.
        /// </summary>
        private PoolType _pool;
        private Dictionary<string, string> _rights;
        private string _serial;
        private List<string> _publicCodes;
        /// <summary>
        /// Each date key owns a list of codes. It is written as a map whose values are lists, with
        /// a separate list header for every entry.
        /// </summary>
        private Dictionary<string, List<string>> _codesByDate;

        /// <summary>
        /// Public and mutable. Clearing a flag here drops that field from the next WriteAsync while
        /// its value stays in place. Raising one by hand sends the current value, which for a
        /// never-set string is null and so is still skipped.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool productName;
            public bool valid;
            public bool name;
            public bool expiryDate;
            public bool upgradeDate;
            public bool isSupported;
            public bool pool;
            public bool rights;
            public bool serial;
            public bool publicCodes;
            public bool codesByDate;
        }

        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                __isset.productName = true;
                this._productName = value;
            }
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

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                __isset.name = true;
                this._name = value;
            }
        }

        public string ExpiryDate
        {
            get
            {
                return _expiryDate;
            }
            set
            {
                __isset.expiryDate = true;
                this._expiryDate = value;
            }
        }

        public string UpgradeDate
        {
            get
            {
                return _upgradeDate;
            }
            set
            {
                __isset.upgradeDate = true;
                this._upgradeDate = value;
            }
        }

        public bool IsSupported
        {
            get
            {
                return _isSupported;
            }
            set
            {
                __isset.isSupported = true;
                this._isSupported = value;
            }
        }

        public PoolType Pool
        {
            get
            {
                return _pool;
            }
            set
            {
                __isset.pool = true;
                this._pool = value;
            }
        }

        public Dictionary<string, string> Rights
        {
            get
            {
                return _rights;
            }
            set
            {
                __isset.rights = true;
                this._rights = value;
            }
        }

        public string Serial
        {
            get
            {
                return _serial;
            }
            set
            {
                __isset.serial = true;
                this._serial = value;
            }
        }

        public List<string> PublicCodes
        {
            get
            {
                return _publicCodes;
            }
            set
            {
                __isset.publicCodes = true;
                this._publicCodes = value;
            }
        }

        public Dictionary<string, List<string>> CodesByDate
        {
            get
            {
                return _codesByDate;
            }
            set
            {
                __isset.codesByDate = true;
                this._codesByDate = value;
            }
        }

        /// <summary>
        /// Writes the flagged fields in id order 1 to 11, then the stop marker. Example: after
        /// ProductName = "P" and Valid = false, the output is field 1 string "P", field 2 bool
        /// false, then stop; the other nine fields are absent, not sent as defaults.
        /// </summary>
        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            // Raises the protocol's nesting count for this struct. The finally block lowers it
            // again even when a write throws or the token cancels, so the count on the shared
            // protocol stays balanced.
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("LicenseCheckout");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                // Both tests are needed: the flag shows the value was assigned, and the null test
                // keeps a null string out of the string writer.
                if (ProductName != null && __isset.productName)
                {
                    await oprot.WriteFieldBeginAsync(new TField("productName", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(ProductName, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // A bool gets no null test, so a flagged false is still written, and on the wire
                // false looks different from absent.
                if (__isset.valid)
                {
                    await oprot.WriteFieldBeginAsync(new TField("valid", TType.Bool, 2), cancellationToken);
                    await oprot.WriteBoolAsync(Valid, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ExpiryDate != null && __isset.expiryDate)
                {
                    await oprot.WriteFieldBeginAsync(new TField("expiryDate", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(ExpiryDate, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (UpgradeDate != null && __isset.upgradeDate)
                {
                    await oprot.WriteFieldBeginAsync(new TField("upgradeDate", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(UpgradeDate, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.isSupported)
                {
                    await oprot.WriteFieldBeginAsync(new TField("isSupported", TType.Bool, 6), cancellationToken);
                    await oprot.WriteBoolAsync(IsSupported, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.pool)
                {
                    await oprot.WriteFieldBeginAsync(new TField("pool", TType.I32, 7), cancellationToken);
                    // The cast writes the enum's int value unchanged, including any value that is
                    // not a named member.
                    await oprot.WriteI32Async((int)Pool, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Rights != null && __isset.rights)
                {
                    await oprot.WriteFieldBeginAsync(new TField("rights", TType.Map, 8), cancellationToken);
                    // The entry count goes into the header before any entry, so Rights must not
                    // change while the loop runs; the declared count and the entries written have
                    // to agree.
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.String, Rights.Count), cancellationToken);
                    foreach (var _iter0 in Rights)
                    {
                        // Writes the key, then the value, each as a string, in the dictionary's
                        // enumeration order, which is not a defined order.
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        await oprot.WriteStringAsync(_iter0.Value, cancellationToken);
                    }
                    await oprot.WriteMapEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Serial != null && __isset.serial)
                {
                    await oprot.WriteFieldBeginAsync(new TField("serial", TType.String, 9), cancellationToken);
                    await oprot.WriteStringAsync(Serial, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (PublicCodes != null && __isset.publicCodes)
                {
                    await oprot.WriteFieldBeginAsync(new TField("publicCodes", TType.List, 10), cancellationToken);
                    // The list header carries the element type and the count; the elements follow
                    // in list order, duplicates kept.
                    await oprot.WriteListBeginAsync(new TList(TType.String, PublicCodes.Count), cancellationToken);
                    foreach (string _iter0 in PublicCodes)
                    {
                        await oprot.WriteStringAsync(_iter0, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (CodesByDate != null && __isset.codesByDate)
                {
                    await oprot.WriteFieldBeginAsync(new TField("codesByDate", TType.Map, 11), cancellationToken);
                    // The map header declares string keys and list values. Each value then opens
                    // its own list header with that list's count, so an empty list still writes a
                    // header with count 0.
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.List, CodesByDate.Count), cancellationToken);
                    foreach (var _iter0 in CodesByDate)
                    {
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        await oprot.WriteListBeginAsync(new TList(TType.String, _iter0.Value.Count), cancellationToken);
                        foreach (string _iter1 in _iter0.Value)
                        {
                            await oprot.WriteStringAsync(_iter1, cancellationToken);
                        }
                        await oprot.WriteListEndAsync(cancellationToken);
                    }
                    await oprot.WriteMapEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                // The stop marker ends the field sequence; without it a reader would carry on past
                // this struct into whatever follows.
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
