/*
 * Implements the server side of a Thrift service. A few struct types serialize themselves field by
 * field through TProtocol, and ServiceProcessor dispatches incoming messages to an
 * IServiceHandler. Process reads the message header and looks up a routine by message name. Each
 * routine reads its argument struct, closes the message, calls the handler, and writes a reply or
 * exception message carrying the same sequence id. The struct types share one pattern: setters
 * raise a presence flag, Read fills fields by ID and skips anything unexpected, Write emits only
 * flagged fields, and ToString lists only the flagged ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

#pragma warning disable IDE1006 // thrift name conventions
#pragma warning disable IDE0079  // pragma warning is indeed required

internal sealed partial class ServiceContracts
{
  internal sealed partial class OptionalRecord : TAbstractBase, TBase
  {
    /// <summary>
    /// Builds a text form from a looked-up prefix and closes it with ')'. An entry appears only
    /// when its getter is non-null and its presence flag is set, so a value that is unflagged, or
    /// flagged but null, is left out.
    /// </summary>
    public override string ToString()
    {
      var __sb = new StringBuilder(StringTable.Get(-194645081));
      var __first = true;
      if (GetPrimary() != null && Presence.HasFirst)
      {
        // The __first flag puts the looked-up separator only between entries. For example, with
        // just the second and fourth entries present, the output holds one separator, placed
        // before the fourth.
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194654393));
        __sb.Append(GetPrimary());
      }
      if (GetSecondary() != null && Presence.HasSecond)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194651426));
        __sb.Append(GetSecondary());
      }
      if (GetTertiary() != null && Presence.HasThird)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194645113));
        __sb.Append(GetTertiary());
      }
      if (GetQuaternary() != null && Presence.HasFourth)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194645110));
        __sb.Append(GetQuaternary());
      }
      // The closing parenthesis is appended even when no entry was written, so an empty record
      // gives the prefix followed directly by ')'.
      __sb.Append(')');
      return __sb.ToString();
    }

    /// <summary>
    /// Holds one flag per optional entry, which ToString checks together with a null test. A
    /// default struct has all four flags false.
    /// </summary>
    [Serializable]
    public struct PresenceFlags
    {
      public bool HasFirst;
      public bool HasSecond;
      public bool HasThird;
      public bool HasFourth;
    }
  }

  /// <summary>
  /// Result wrapper holding one optional LeafNode in field ID 1. The node is written only when it
  /// is both flagged and non-null, so an unset result serializes as an empty struct.
  /// </summary>
  [Serializable]
  internal sealed class PayloadResult : TAbstractBase, TBase
  {
    private LeafNode payload;

    /// <summary>
    /// This field is public and mutable, so callers can change PayloadSet directly. SetPayload is
    /// the only shown code that raises it.
    /// </summary>
    public IssetFlags Isset;

    public LeafNode GetPayload()
    {
      return payload;
    }

    /// <summary>
    /// Marks the field present even when value is null, although Write and ToString still skip a
    /// null payload.
    /// </summary>
    public void SetPayload(LeafNode value)
    {
      Isset.PayloadSet = true;
      payload = value;
    }

    public void Read(TProtocol iprot)
    {
      // Paired with the decrement in finally, so the protocol's nesting count rises for this
      // struct and is restored even when a nested read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        // Consumes fields until the Stop marker. Each pass reads one field header, handles or
        // skips the field's body, then closes the field.
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }

          switch (field.ID)
          {
            case 1:
              // A field 1 with any type other than Struct is skipped rather than rejected, which
              // leaves PayloadSet false.
              if (field.Type == TType.Struct)
              {
                // The new node is stored before it reads itself. If the nested read throws, a
                // partly filled node stays in place with the flag already set.
                SetPayload(new LeafNode());
                GetPayload().Read(iprot);
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default:
              // Unknown field IDs are skipped by their wire type, so a sender that adds fields
              // does not break this reader.
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }

          iprot.ReadFieldEnd();
        }

        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        var struc = new TStruct(StringTable.Get(-194645089));
        oprot.WriteStructBegin(struc);
        var field = new TField();
        // Both checks must pass. A payload set to null writes nothing for field 1, so the output
        // holds only the Stop marker.
        if (Isset.PayloadSet)
        {
          if (GetPayload() != null)
          {
            field.Name = StringTable.Get(-194651063);
            field.Type = TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            GetPayload().Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // Readers loop on ReadFieldBegin until they see Stop, so the marker is written even when
        // no field was.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString()
    {
      var __sb = new StringBuilder(StringTable.Get(-194644994));
      var __first = true;
      if (GetPayload() != null && Isset.PayloadSet)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194651243));
        __sb.Append(GetPayload() == null ? StringTable.Get(-194651237) : GetPayload().ToString());
      }
      __sb.Append(')');
      return __sb.ToString();
    }

    [Serializable]
    public struct IssetFlags
    {
      public bool PayloadSet;
    }
  }

  /// <summary>
  /// Struct with no fields. Read discards every field it meets and Write emits only a Stop marker,
  /// so the type acts as an empty argument or result body.
  /// </summary>
  [Serializable]
  internal sealed class EmptyResult2 : TAbstractBase, TBase
  {
    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }

          // Every field is skipped whatever its ID, so any content the sender includes is read
          // past and dropped.
          TProtocolUtil.Skip(iprot, field.Type);

          iprot.ReadFieldEnd();
        }

        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        var struc = new TStruct(StringTable.Get(-194645181));
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString()
    {
      // The text form is just the looked-up prefix followed by ')'.
      var __sb = new StringBuilder(StringTable.Get(-194645337));
      __sb.Append(')');
      return __sb.ToString();
    }
  }

  /// <summary>
  /// Argument struct with two optional strings (IDs 1 and 2) and a 32-bit integer (ID 3), each
  /// tracked by its own flag in Isset.
  /// </summary>
  [Serializable]
  internal sealed class IntArgs : TAbstractBase, TBase
  {
    private string name;
    private string tag;
    /// <summary>
    /// As a value type this field cannot be null, so LimitSet alone tells whether it was supplied.
    /// An unset limit reads as 0.
    /// </summary>
    private int limit;

    public QueryIssetFlags Isset;

    public string GetName()
    {
      return name;
    }

    /// <summary>
    /// Each setter raises its own flag before storing the value, so Write and ToString treat the
    /// field as supplied from then on.
    /// </summary>
    public void SetName(string value)
    {
      Isset.NameSet = true;
      name = value;
    }

    public string GetTag()
    {
      return tag;
    }

    public void SetTag(string value)
    {
      Isset.TagSet = true;
      tag = value;
    }

    public int GetLimit()
    {
      return limit;
    }

    public void SetLimit(int value)
    {
      Isset.LimitSet = true;
      limit = value;
    }

    /// <summary>
    /// For example, a message carrying field 1 as String and field 3 as I32 sets name and limit
    /// with their flags, while tag stays null and TagSet stays false.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }

          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.String)
              {
                SetName(iprot.ReadString());
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String)
              {
                SetTag(iprot.ReadString());
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              // A field 3 sent with another type, such as String, is skipped. LimitSet then stays
              // false and GetLimit returns 0.
              if (field.Type == TType.I32)
              {
                SetLimit(iprot.ReadI32());
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default:
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }

          iprot.ReadFieldEnd();
        }

        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes fields in ID order 1, 2, 3. A struct with no flags set comes out as just a Stop
    /// marker.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        var struc = new TStruct(StringTable.Get(-194645032));
        oprot.WriteStructBegin(struc);
        // One TField instance is reused for every field, with Name, Type and ID overwritten before
        // each WriteFieldBegin.
        var field = new TField();
        // A string field needs both a raised flag and a non-null value. SetName(null) raises the
        // flag, but nothing is written for field 1.
        if (GetName() != null && Isset.NameSet)
        {
          field.Name = StringTable.Get(-194651830);
          field.Type = TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(GetName());
          oprot.WriteFieldEnd();
        }
        if (GetTag() != null && Isset.TagSet)
        {
          field.Name = StringTable.Get(-194645198);
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(GetTag());
          oprot.WriteFieldEnd();
        }
        // The integer has no null state, so it is written whenever flagged, including a limit of 0
        // or a negative value.
        if (Isset.LimitSet)
        {
          field.Name = StringTable.Get(-194658289);
          field.Type = TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(GetLimit());
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only flagged entries, in ID order, with the same separator logic as the other ToString
    /// methods. A limit flagged as 0 still appears.
    /// </summary>
    public override string ToString()
    {
      var __sb = new StringBuilder(StringTable.Get(-194645227));
      var __first = true;
      if (GetName() != null && Isset.NameSet)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194652025));
        __sb.Append(GetName());
      }
      if (GetTag() != null && Isset.TagSet)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194645138));
        __sb.Append(GetTag());
      }
      if (Isset.LimitSet)
      {
        if (!__first) { __sb.Append(StringTable.Get(-194653315)); }
        __first = false;
        __sb.Append(StringTable.Get(-194658187));
        __sb.Append(GetLimit());
      }
      __sb.Append(')');
      return __sb.ToString();
    }

    [Serializable]
    public struct QueryIssetFlags
    {
      public bool NameSet;
      public bool TagSet;
      public bool LimitSet;
    }
  }

  public sealed partial class ServiceProcessor : TProcessor
  {
    /// <summary>
    /// Receives every dispatched call. The constructor sets it once and the shown code never
    /// replaces it.
    /// </summary>
    private IServiceHandler handler;

    /// <summary>
    /// Maps a message name to its routine. Process looks names up here, and a name with no entry
    /// gets an UnknownMethod exception reply.
    /// </summary>
    protected Dictionary<string, ProcessFunction> processors = new Dictionary<string, ProcessFunction>();

    /// <summary>
    /// Registers 35 names. Entries are set through the indexer, so a repeated key would overwrite
    /// the earlier routine rather than throw.
    /// </summary>
    public ServiceProcessor(IServiceHandler iface)
    {
      handler = iface;

      processors[StringTable.Get(-194651950)] = ProcessNoArgResult;
      processors[StringTable.Get(-194652143)] = ProcessNoArgResultAlt;
      processors[StringTable.Get(-194652088)] = ProcessNoArgResultThird;
      processors[StringTable.Get(-194656371)] = ProcessTwoArgsResult;
      processors[StringTable.Get(-194656466)] = ProcessTwoArgsResultAlt;
      processors[StringTable.Get(-194656395)] = ProcessThreeArgsResult;
      // This void routine, ProcessNoArgResult and ProcessNoArgResultFourth all call handler.Count.
      // They differ in whether and how the outcome is returned.
      processors[StringTable.Get(-194656514)] = ProcessNoArgVoid;
      processors[StringTable.Get(-194656563)] = ProcessNoArgVoidAlt;
      processors[StringTable.Get(-194656557)] = ProcessNoArgResultFourth;
      processors[StringTable.Get(-194656752)] = ProcessNoArgResultFifth;
      processors[StringTable.Get(-194656689)] = ProcessNullaryCall;
      processors[StringTable.Get(-194656840)] = ProcessNullaryQuery;
      processors[StringTable.Get(-194656829)] = ProcessBinaryQuery;
      processors[StringTable.Get(-194657018)] = ProcessBinaryLookup;
      processors[StringTable.Get(-194656929)] = ProcessBinaryStore;
      processors[StringTable.Get(-194657132)] = ProcessUnaryLookup;
      processors[StringTable.Get(-194657075)] = ProcessPairQuery;
      processors[StringTable.Get(-194657270)] = ProcessTernaryQuery;
      processors[StringTable.Get(-194657185)] = ProcessTernaryUpdate;
      processors[StringTable.Get(-194657378)] = ProcessUnaryUpdate;
      processors[StringTable.Get(-194657479)] = ProcessSextetUpdate;
      processors[StringTable.Get(-194657525)] = ProcessPairUpdate;
      processors[StringTable.Get(-194657425)] = ProcessNullaryAction;
      processors[StringTable.Get(-194657620)] = ProcessNullaryFetch;
      processors[StringTable.Get(-194657551)] = ProcessUnaryFetch;
      processors[StringTable.Get(-194657744)] = ProcessUnaryNotify;
      processors[StringTable.Get(-194657770)] = ProcessTernaryFetch;
      processors[StringTable.Get(-194657877)] = ProcessUndecimalCall;
      processors[StringTable.Get(-194657808)] = ProcessTernaryNotify;
      processors[StringTable.Get(-194657834)] = ProcessTernaryEvent;
      processors[StringTable.Get(-194658003)] = ProcessPairNotify;
      processors[StringTable.Get(-194657989)] = ProcessUnaryNotifyAlt;
      processors[StringTable.Get(-194657978)] = ProcessRequest;
      processors[StringTable.Get(-194658155)] = ProcessPairRequest;
      processors[StringTable.Get(-194658096)] = ProcessQuadRequest;
    }

    public bool Process(TProtocol iprot, TProtocol oprot)
    {
      try
      {
        // The header supplies the method name used for lookup and the sequence id that every reply
        // echoes, so the client can match a reply to its request.
        var msg = iprot.ReadMessageBegin();

        ProcessFunction fn;
        // TryGetValue leaves fn null for a missing name, and the next check turns that into an
        // error reply.
        processors.TryGetValue(msg.Name, out fn);
        if (fn == null)
        {
          // Skips the unread argument struct and closes the message before sending the error, so
          // the input stream sits at the next message.
          TProtocolUtil.Skip(iprot, TType.Struct);
          iprot.ReadMessageEnd();
          var x = new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, StringTable.Get(-194645318) + msg.Name + StringTable.Get(-194645351));
          oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
          x.Write(oprot);
          oprot.WriteMessageEnd();
          // Flushing sends the exception to the client. Process then returns true, because the
          // connection can still be used.
          oprot.Transport.Flush();
          return true;
        }

        // The routine reads the rest of the message and writes its own reply. Any non-IO exception
        // it lets through also propagates out of Process.
        fn(msg.SeqID, iprot, oprot);
      }
      catch (IOException)
      {
        // An IOException, such as one from a closed connection, is reported as false so the caller
        // can stop serving this connection.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Reads the empty argument struct, then calls handler.Count. A LeafNode thrown by the handler
    /// is caught, so LeafNode derives from Exception; it is stored in the result and sent as a
    /// normal Reply, not as an exception message.
    /// </summary>
    public void ProcessNoArgResult(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new EmptyMarker();
      args.Read(iprot);
      // The message is closed before the handler runs, so the input is fully consumed whether the
      // call succeeds or fails.
      iprot.ReadMessageEnd();
      var result = new NoArgsCallResult();
      try
      {
        // The inner try separates declared errors, which travel inside the result struct, from any
        // other exception, which the outer catch handles.
        try
        {
          result.SetEnabled(handler.Count());
        }
        catch (LeafNode err)
        {
          result.SetPayload(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194651950), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        // Transport failures are rethrown untouched. Process catches only IOException, so other
        // transport errors leave Process entirely.
        throw;
      }
      catch (Exception ex)
      {
        // Any other exception is logged to standard error with its full text. The client receives
        // an InternalError application exception instead of those details.
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194651950), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      // Both paths end here, so WriteMessageEnd and Flush run after either the Reply or the
      // Exception message.
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same shape as ProcessNoArgResult but calls handler.Alert. The result type records the value
    /// through Enabled and the LeafNode through Node.
    /// </summary>
    public void ProcessNoArgResultAlt(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new InvokeRequestArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new EnabledEntry();
      try
      {
        try
        {
          result.Enabled(handler.Alert());
        }
        catch (LeafNode err)
        {
          result.Node(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194652143), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194652143), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Calls handler.OtherText. SetSuccess and SetError on the result carry the returned value or
    /// the caught LeafNode.
    /// </summary>
    public void ProcessNoArgResultThird(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new NoArgsCallThirdArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new NoArgsCallThirdResult();
      try
      {
        try
        {
          result.SetSuccess(handler.OtherText());
        }
        catch (LeafNode err)
        {
          result.SetError(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194652088), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194652088), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes both decoded arguments to handler.Call in order. The reply carries either the return
    /// value or the caught LeafNode.
    /// </summary>
    public void ProcessTwoArgsResult(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new CallRequestArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new CallResponseResult();
      try
      {
        try
        {
          result.SetSuccess(handler.Call(args.GetFirst(), args.GetSecond()));
        }
        catch (LeafNode err)
        {
          result.SetError(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656371), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656371), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes both decoded arguments to handler.Invoke. Apart from its types and reply name, it
    /// follows the same read, call, reply and flush order as the routines above.
    /// </summary>
    public void ProcessTwoArgsResultAlt(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new InvokeStringArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new InvokeStringResult();
      try
      {
        try
        {
          result.SetSuccess(handler.Invoke(args.GetFirst(), args.GetSecond()));
        }
        catch (LeafNode err)
        {
          result.SetError(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656466), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656466), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// The three decoded arguments go to handler.CallList. FirstChild records the return value and
    /// SecondChild records the LeafNode.
    /// </summary>
    public void ProcessThreeArgsResult(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new CallListArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new CallListResult();
      try
      {
        try
        {
          result.FirstChild(handler.CallList(args.GetFirst(), args.GetSecond(), args.GetThird()));
        }
        catch (LeafNode err)
        {
          result.SecondChild(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656395), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656395), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Reads its arguments and calls handler.Count, but writes nothing back. The return value is
    /// discarded, and the client gets neither a reply nor an error.
    /// </summary>
    public void ProcessNoArgVoid(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new NoArgsVoidArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      try
      {
        handler.Count();
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // Every non-transport exception, including a LeafNode, is only logged here and then
        // swallowed.
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
      }
    }

    /// <summary>
    /// Same as ProcessNoArgVoid but calls handler.Alert. No message is written to oprot and nothing
    /// is flushed.
    /// </summary>
    public void ProcessNoArgVoidAlt(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new AlertArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      try
      {
        handler.Alert();
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
      }
    }

    /// <summary>
    /// Another routine based on Count that, unlike ProcessNoArgVoid, returns the count in a Reply,
    /// under a different reply name from ProcessNoArgResult.
    /// </summary>
    public void ProcessNoArgResultFourth(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new NoArgsCallFourthArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new NoArgsCallFourthResult();
      try
      {
        try
        {
          result.SetSuccess(handler.Count());
        }
        catch (LeafNode err)
        {
          result.SetError(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656557), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656557), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Returns the value of handler.Alert in a Reply. ProcessNoArgResultAlt and ProcessNoArgVoidAlt
    /// make the same handler call.
    /// </summary>
    public void ProcessNoArgResultFifth(int seqid, TProtocol iprot, TProtocol oprot)
    {
      var args = new NoArgsCallFifthArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      var result = new NoArgsCallFifthResult();
      try
      {
        try
        {
          result.SetSuccess(handler.Alert());
        }
        catch (LeafNode err)
        {
          result.SetError(err);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656752), TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(StringTable.Get(-194645279));
        Console.Error.WriteLine(ex.ToString());
        // The exception message reuses this routine's name and seqid, so a client waiting on this
        // call receives the error in place of a reply.
        var x = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656752), TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }
  }
}
