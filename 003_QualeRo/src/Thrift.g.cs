using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

internal sealed partial class ServiceContracts
{
  public sealed partial class ServiceProcessor : TProcessor
  {
    public void ProcessNullaryCall(int seqid, TProtocol iprot, TProtocol oprot)
    {
      EmptyRequest args = new EmptyRequest();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      LabeledNodeMessage result = new LabeledNodeMessage();
      try
      {
        try
        {
          result.Label(handler.OtherText());
        }
        catch (LeafNode error)
        {
          result.Node(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656689), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656689), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessNullaryQuery(int seqid, TProtocol iprot, TProtocol oprot)
    {
      CountRequestArgs args = new CountRequestArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      CountResponseResult result = new CountResponseResult();
      try
      {
        try
        {
          result.SetSuccess(handler.Count());
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656840), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656840), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessBinaryQuery(int seqid, TProtocol iprot, TProtocol oprot)
    {
      BinaryQueryArgs args = new BinaryQueryArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      BinaryQueryResult result = new BinaryQueryResult();
      try
      {
        try
        {
          result.SetSuccess(handler.BinaryQuery(args.GetFirst(), args.GetSecond()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656829), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656829), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessBinaryLookup(int seqid, TProtocol iprot, TProtocol oprot)
    {
      BinaryLookupArgs args = new BinaryLookupArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      BinaryLookupResult result = new BinaryLookupResult();
      try
      {
        try
        {
          result.SetSuccess(handler.InvokeMap(args.GetFirst(), args.GetSecond()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657018), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657018), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessBinaryStore(int seqid, TProtocol iprot, TProtocol oprot)
    {
      BinaryStoreArgs args = new BinaryStoreArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      BinaryStoreResult result = new BinaryStoreResult();
      try
      {
        try
        {
          result.Endpoint(handler.BinaryStore(args.Title(), args.Entries()));
        }
        catch (LeafNode error)
        {
          result.Node(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656929), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194656929), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUnaryLookup(int seqid, TProtocol iprot, TProtocol oprot)
    {
      CallNameArgs args = new CallNameArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      CallNameResult result = new CallNameResult();
      try
      {
        try
        {
          result.SetSuccess(handler.UnaryLookup(args.GetValue()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657132), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657132), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessPairQuery(int seqid, TProtocol iprot, TProtocol oprot)
    {
      PairArgs args = new PairArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      MessageWithError result = new MessageWithError();
      try
      {
        try
        {
          result.SetText(handler.Call(args.GetFirstValue(), args.GetSecondValue()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657075), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657075), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessTernaryQuery(int seqid, TProtocol iprot, TProtocol oprot)
    {
      StringArgs args = new StringArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      StringResult result = new StringResult();
      try
      {
        try
        {
          result.SetSuccess(handler.TernaryQuery(args.GetFirst(), args.GetSecond(), args.GetThird()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657270), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657270), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessTernaryUpdate(int seqid, TProtocol iprot, TProtocol oprot)
    {
      StringBoolArgs args = new StringBoolArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      StringBoolResult result = new StringBoolResult();
      try
      {
        result.SetSuccess(handler.TernaryUpdate(args.GetFirst(), args.GetSecond(), args.GetThird()));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657185), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657185), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUnaryUpdate(int seqid, TProtocol iprot, TProtocol oprot)
    {
      StringOnlyArgsWriter args = new StringOnlyArgsWriter();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      StringOnlyArgs result = new StringOnlyArgs();
      try
      {
        result.SetSuccess(handler.UnaryUpdate(args.GetValue()));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657378), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657378), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessSextetUpdate(int seqid, TProtocol iprot, TProtocol oprot)
    {
      CacheEntry args = new CacheEntry();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ContentResponse result = new ContentResponse();
      try
      {
        try
        {
          handler.SextetUpdate(args.Title(), args.Subtitle(), args.Author(), args.Summary(), args.Tags(), args.Keywords());
        }
        catch (LeafNode error)
        {
          result.SetContent(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657479), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657479), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessPairUpdate(int seqid, TProtocol iprot, TProtocol oprot)
    {
      DictArgs args = new DictArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      EmptyMessage result = new EmptyMessage();
      try
      {
        handler.PairUpdate(args.GetLabel(), args.GetValues());
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657525), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657525), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessNullaryAction(int seqid, TProtocol iprot, TProtocol oprot)
    {
      EmptyResponse args = new EmptyResponse();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      NoArgsResult result = new NoArgsResult();
      try
      {
        try
        {
          result.SetSuccess(handler.NullaryAction());
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657425), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657425), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessNullaryFetch(int seqid, TProtocol iprot, TProtocol oprot)
    {
      EmptyResult args = new EmptyResult();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      NamedValue result = new NamedValue();
      try
      {
        try
        {
          result.Name(handler.NullaryFetch());
        }
        catch (LeafNode error)
        {
          result.Node(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657620), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657620), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUnaryFetch(int seqid, TProtocol iprot, TProtocol oprot)
    {
      NamedArgs args = new NamedArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      NamedResult result = new NamedResult();
      try
      {
        try
        {
          result.SetSuccess(handler.CallName(args.Text()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657551), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657551), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUnaryNotify(int seqid, TProtocol iprot, TProtocol oprot)
    {
      SingleArg args = new SingleArg();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      SingleArgResult result = new SingleArgResult();
      try
      {
        try
        {
          handler.UnaryNotify(args.GetValue());
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657744), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657744), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessTernaryFetch(int seqid, TProtocol iprot, TProtocol oprot)
    {
      TernaryFetchArgs args = new TernaryFetchArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      TernaryFetchResult result = new TernaryFetchResult();
      try
      {
        try
        {
          result.SetSuccess(handler.TernaryFetch(args.GetFirst(), args.GetSecond(), args.GetThird()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657770), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657770), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUndecimalCall(int seqid, TProtocol iprot, TProtocol oprot)
    {
      RecordMessage args = new RecordMessage();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      BinaryMessage result = new BinaryMessage();
      try
      {
        try
        {
          result.SetPayload(handler.UndecimalCall(args.GetLabel(), args.GetDescription(), args.GetCategory(), args.GetMinimum(), args.GetMaximum(), args.GetAverage(), args.GetTotal(), args.GetComment(), args.GetSource(), args.GetCount(), args.GetIndex()));
        }
        catch (LeafNode error)
        {
          result.SetError(error);
        }
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657877), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657877), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessTernaryNotify(int seqid, TProtocol iprot, TProtocol oprot)
    {
      BoolArgs args = new BoolArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      BoolResult result = new BoolResult();
      try
      {
        handler.TernaryNotify(args.GetFirst(), args.GetSecond(), args.GetThird());
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657808), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657808), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessTernaryEvent(int seqid, TProtocol iprot, TProtocol oprot)
    {
      IntArgs args = new IntArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      EmptyResult2 result = new EmptyResult2();
      try
      {
        handler.TernaryEvent(args.GetName(), args.GetTag(), args.GetLimit());
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657834), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657834), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessPairNotify(int seqid, TProtocol iprot, TProtocol oprot)
    {
      PairNotifyArgs args = new PairNotifyArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      PairNotifyResult result = new PairNotifyResult();
      try
      {
        handler.PairNotify(args.GetFirst(), args.GetSecond());
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194658003), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194658003), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void ProcessUnaryNotifyAlt(int seqid, TProtocol iprot, TProtocol oprot)
    {
      UnaryNotifyAltArgs args = new UnaryNotifyAltArgs();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      UnaryNotifyAltResult result = new UnaryNotifyAltResult();
      try
      {
        result.SetSuccess(handler.UnaryNotifyAlt(args.GetValue()));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657989), TMessageType.Reply, seqid));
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
        TApplicationException appException = new TApplicationException(TApplicationException.ExceptionType.InternalError, StringTable.Get(-194645310));
        oprot.WriteMessageBegin(new TMessage(StringTable.Get(-194657989), TMessageType.Exception, seqid));
        appException.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }
  }
}
