/*
 * One subscription of the signed-in user. A Thrift struct of the local service: fields are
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
    /// Carries one subscription's name, product, serial, expiry and upgrade dates, support flag,
    /// pool, type and a map of rights, and writes them to a Thrift protocol. Every setter raises
    /// its __isset flag. WriteAsync then visits fields 1 to 9 in order, writing the five strings
    /// and the map only when flagged and non-null, and the bool and the two enums on the flag
    /// alone. The enums go out as their int values, and the rights map as string keys paired with
    /// string values. A stop marker ends the struct, and the recursion depth raised at the start is
    /// lowered in finally.
    /// </summary>
    internal class License
    {
        private string _name;
        private string _productName;
        private string _serial;
        /// <summary>
        /// Kept as text; WriteAsync sends it unchanged, with no date parsing or checks here.
        /// </summary>
        private string _expiryDate;
        private string _upgradeDate;
        /// <summary>
        /// Defaults to false, but false is sent only once IsSupported has been assigned.
        /// </summary>
        private bool _isSupported;
        private PoolType _pool;
        private LicenseType _type;
        private Dictionary<string, string> _rights;

        /// <summary>
        /// All nine flags start false, so a new License writes only the struct header and stop
        /// marker until its properties are assigned.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
            public bool name;
            public bool productName;
            public bool serial;
            public bool expiryDate;
            public bool upgradeDate;
            public bool isSupported;
            public bool pool;
            public bool type;
            public bool rights;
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

        public string ExpiryDate
        {
            get
            {
                return _expiryDate;
            }
            set
            {
                // Raised even for null, yet WriteAsync still leaves a null ExpiryDate out.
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

        public LicenseType Type
        {
            get
            {
                return _type;
            }
            set
            {
                __isset.type = true;
                this._type = value;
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

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("License");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (Name != null && __isset.name)
                {
                    await oprot.WriteFieldBeginAsync(new TField("name", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(Name, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ProductName != null && __isset.productName)
                {
                    await oprot.WriteFieldBeginAsync(new TField("productName", TType.String, 2), cancellationToken);
                    await oprot.WriteStringAsync(ProductName, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Serial != null && __isset.serial)
                {
                    await oprot.WriteFieldBeginAsync(new TField("serial", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(Serial, cancellationToken);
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
                // Value-typed fields 6 to 8 have no null to test, so their flags alone decide. For
                // example, IsSupported = false assigned explicitly writes a false Bool as field 6.
                if (__isset.isSupported)
                {
                    await oprot.WriteFieldBeginAsync(new TField("isSupported", TType.Bool, 6), cancellationToken);
                    await oprot.WriteBoolAsync(IsSupported, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.pool)
                {
                    await oprot.WriteFieldBeginAsync(new TField("pool", TType.I32, 7), cancellationToken);
                    // The enum is cast to its underlying int and sent as I32, so a reader receives
                    // the number rather than the member name.
                    await oprot.WriteI32Async((int)Pool, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (__isset.type)
                {
                    await oprot.WriteFieldBeginAsync(new TField("type", TType.I32, 8), cancellationToken);
                    await oprot.WriteI32Async((int)Type, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Rights != null && __isset.rights)
                {
                    await oprot.WriteFieldBeginAsync(new TField("rights", TType.Map, 9), cancellationToken);
                    // Key and value types are both String, and the count comes from Rights.Count
                    // before any pair. An empty map still writes a header with count 0, and the
                    // dictionary must not change while it is enumerated.
                    await oprot.WriteMapBeginAsync(new TMap(TType.String, TType.String, Rights.Count), cancellationToken);
                    foreach (var _iter0 in Rights)
                    {
                        await oprot.WriteStringAsync(_iter0.Key, cancellationToken);
                        await oprot.WriteStringAsync(_iter0.Value, cancellationToken);
                    }
                    await oprot.WriteMapEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                // Runs even if a write throws or is cancelled, so the depth raised at the start is
                // always lowered.
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
