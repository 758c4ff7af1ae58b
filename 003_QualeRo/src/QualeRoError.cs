/*
 * Defines an error that can be thrown as an exception and also sent or received as a Thrift struct
 * of five optional strings. Each property setter marks its field in __isset. ReadAsync fills
 * fields by their numeric IDs through those setters. WriteAsync emits only fields that are both
 * flagged and non-null, then ends with a Stop marker, so writing back a value that was read keeps
 * the same known fields.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;
using System.Threading;
using System.Threading.Tasks;

namespace QualeRo
{
  /// <summary>
  /// Is both a throwable Exception and a Thrift struct; ToString lists the five fields in place of
  /// the usual exception text.
  /// </summary>
  [Serializable]
  internal class QualeRoError : Exception, TBase
  {
    /// <summary>
    /// These fields are assigned only through the properties below, which keeps each one in step
    /// with its __isset flag.
    /// </summary>
    private string _invariantReason;
    private string _extraInfo1;
    private string _extraInfo2;
    private string _extraInfo3;
    private string _extraInfo4;

    /// <summary>
    /// Records which fields were assigned, so unset fields are left out of WriteAsync.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool invariantReason;
      public bool extraInfo1;
      public bool extraInfo2;
      public bool extraInfo3;
      public bool extraInfo4;
    }

    /// <summary>
    /// A new instance has every field null and every flag false, so WriteAsync emits only the Stop
    /// marker.
    /// </summary>
    public QualeRoError() {
    }

    public string InvariantReason
    {
      get
      {
        return _invariantReason;
      }
      set
      {
        // Any assignment, including null, sets the flag; WriteAsync still skips null values, so
        // setting null gives the same output as never setting the field.
        __isset.invariantReason = true;
        this._invariantReason = value;
      }
    }

    public string ExtraInfo1
    {
      get
      {
        return _extraInfo1;
      }
      set
      {
        __isset.extraInfo1 = true;
        this._extraInfo1 = value;
      }
    }

    public string ExtraInfo2
    {
      get
      {
        return _extraInfo2;
      }
      set
      {
        __isset.extraInfo2 = true;
        this._extraInfo2 = value;
      }
    }

    public string ExtraInfo3
    {
      get
      {
        return _extraInfo3;
      }
      set
      {
        __isset.extraInfo3 = true;
        this._extraInfo3 = value;
      }
    }

    public string ExtraInfo4
    {
      get
      {
        return _extraInfo4;
      }
      set
      {
        __isset.extraInfo4 = true;
        this._extraInfo4 = value;
      }
    }

    /// <summary>
    /// Public and mutable; clearing a flag drops that field from WriteAsync even if a value is held.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// Reads fields until the Stop marker. Known IDs 1 to 5 are assigned through the properties,
    /// which also sets their flags. Fields with unknown IDs or a non-string type are skipped, so
    /// data from a mismatched definition still reads.
    /// </summary>
    public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
    {
      TField field;
      await iprot.ReadStructBeginAsync(cancellationToken);
      while (true)
      {
        field = await iprot.ReadFieldBeginAsync(cancellationToken);
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          // Example: a stream holding field 1 as a string and field 9 of any type sets
          // InvariantReason and its flag, skips field 9, and leaves ExtraInfo1 to ExtraInfo4 null
          // and unflagged.
          case 1:
            if (field.Type == TType.String) {
              InvariantReason = await iprot.ReadStringAsync(cancellationToken);
            } else { 
              await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              ExtraInfo1 = await iprot.ReadStringAsync(cancellationToken);
            } else { 
              await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              ExtraInfo2 = await iprot.ReadStringAsync(cancellationToken);
            } else { 
              await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              ExtraInfo3 = await iprot.ReadStringAsync(cancellationToken);
            } else { 
              await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              ExtraInfo4 = await iprot.ReadStringAsync(cancellationToken);
            } else { 
              await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            }
            break;
          default: 
            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            break;
        }
        // Each field, whether read or skipped, is closed before the next one begins.
        await iprot.ReadFieldEndAsync(cancellationToken);
      }
      await iprot.ReadStructEndAsync(cancellationToken);
    }

    public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken) {
      TStruct struc = new TStruct("QualeRoError");
      await oprot.WriteStructBeginAsync(struc, cancellationToken);
      // One TField is reused for every written field; each block overwrites Name, Type and ID
      // before writing.
      TField field = new TField();
      // The null check matters because a setter flags the field even when it is given null.
      if (InvariantReason != null && __isset.invariantReason) {
        field.Name = "invariantReason";
        field.Type = TType.String;
        // Field ids 1 to 5 must match ReadAsync and the other side's definition; changing one breaks
        // compatibility.
        field.ID = 1;
        await oprot.WriteFieldBeginAsync(field, cancellationToken);
        await oprot.WriteStringAsync(InvariantReason, cancellationToken);
        await oprot.WriteFieldEndAsync(cancellationToken);
      }
      if (ExtraInfo1 != null && __isset.extraInfo1) {
        field.Name = "extraInfo1";
        field.Type = TType.String;
        field.ID = 2;
        await oprot.WriteFieldBeginAsync(field, cancellationToken);
        await oprot.WriteStringAsync(ExtraInfo1, cancellationToken);
        await oprot.WriteFieldEndAsync(cancellationToken);
      }
      if (ExtraInfo2 != null && __isset.extraInfo2) {
        field.Name = "extraInfo2";
        field.Type = TType.String;
        field.ID = 3;
        await oprot.WriteFieldBeginAsync(field, cancellationToken);
        await oprot.WriteStringAsync(ExtraInfo2, cancellationToken);
        await oprot.WriteFieldEndAsync(cancellationToken);
      }
      if (ExtraInfo3 != null && __isset.extraInfo3) {
        field.Name = "extraInfo3";
        field.Type = TType.String;
        field.ID = 4;
        await oprot.WriteFieldBeginAsync(field, cancellationToken);
        await oprot.WriteStringAsync(ExtraInfo3, cancellationToken);
        await oprot.WriteFieldEndAsync(cancellationToken);
      }
      if (ExtraInfo4 != null && __isset.extraInfo4) {
        field.Name = "extraInfo4";
        field.Type = TType.String;
        field.ID = 5;
        await oprot.WriteFieldBeginAsync(field, cancellationToken);
        await oprot.WriteStringAsync(ExtraInfo4, cancellationToken);
        await oprot.WriteFieldEndAsync(cancellationToken);
      }
      // The Stop marker ends the struct; ReadAsync loops until it finds it.
      await oprot.WriteFieldStopAsync(cancellationToken);
      await oprot.WriteStructEndAsync(cancellationToken);
    }

    /// <summary>
    /// Null fields print as nothing after the colon, for example QualeRoError(InvariantReason:
    /// x,ExtraInfo1: ,ExtraInfo2: ,ExtraInfo3: ,ExtraInfo4: ).
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("QualeRoError(");
      __sb.Append("InvariantReason: ");
      __sb.Append(InvariantReason);
      __sb.Append(",ExtraInfo1: ");
      __sb.Append(ExtraInfo1);
      __sb.Append(",ExtraInfo2: ");
      __sb.Append(ExtraInfo2);
      __sb.Append(",ExtraInfo3: ");
      __sb.Append(ExtraInfo3);
      __sb.Append(",ExtraInfo4: ");
      __sb.Append(ExtraInfo4);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
