/*
 * Server-side Thrift dispatch. Each Process method reads one incoming call's argument struct from
 * iprot, closes the input message, calls a method on handler and, for two-way calls, writes a
 * reply tagged with the caller's seqid to oprot and flushes it. A declared ItemDetail is handed
 * back inside the normal result struct. A TTransportException is rethrown to whoever called the
 * Process method, and any other exception is logged to standard error and replaced by an
 * InternalError TApplicationException message. The two oneway methods write nothing back. The
 * methods share no state beyond handler and the protocol objects passed in, and each expects iprot
 * to sit just after the message header when called.
 */
using System;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

internal sealed partial class Dispatch {
  public sealed partial class ServiceProcessor : Thrift.TProcessor {
    /// <summary>
    /// Takes a call whose argument struct supplies nothing to the handler. The args object is still
    /// read so its bytes leave iprot before ReadMessageEnd is called.
    /// </summary>
    public void ProcessNoArgsResultOne(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      fb args = new fb();
      // Reading the struct even though none of its fields is used drains it from the stream. If
      // this read were skipped, its bytes would stay in iprot and the next message read from the
      // same connection would be parsed from the wrong position.
      args.Read(iprot);
      // Closes the inbound message before any handler work, so the input side is finished even if
      // the handler throws.
      iprot.ReadMessageEnd();
      ez result = new ez();
      try {
        try {
          // The handler's return value and a caught ItemDetail both pass through the same
          // overloaded setter avf. The compiler picks the overload from the static type of each
          // argument.
          result.avf(handler.__n9b98f76f03bdc66f6c899a04());
        } catch (ItemDetail ex) {
          // Only ItemDetail counts as a declared outcome here. Any other exception from the
          // handler skips the reply write below and lands in the outer catch.
          result.avf(ex);
        }
        // Echoing seqid lets the client pair this Reply with its pending request. The message name
        // is the same StringTable.boi value used in the Exception branch, so both outcomes carry
        // the same label.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956542), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        // Transport failures are rethrown untouched, because the connection itself has failed and
        // writing an error message to it would fail as well. The caller of this method has to
        // handle them, and the WriteMessageEnd and Flush below are skipped.
        throw;
      } catch (Exception ex) {
        // Unexpected exceptions, including ones thrown while writing the reply, are logged as a
        // fixed header line followed by the full exception text on standard error.
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        // The client gets only a generic InternalError with a fixed message string, while the
        // exception details stay in the server log.
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        // Sent as TMessageType.Exception with the same seqid, so the client raises a
        // TApplicationException for this call instead of decoding a result struct.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956542), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      // Runs after both the Reply path and the Exception path and closes whichever message was
      // begun.
      oprot.WriteMessageEnd();
      // Flushing pushes the reply onto the wire. Without it, a buffered or framed transport could
      // hold the bytes and leave the client waiting.
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Follows the same flow as ProcessNoArgsResultOne, but passes the two values args.avs() and
    /// args.avt(), in that order, to a two-argument call of __n75e6d71f19166742da70bfa8.
    /// </summary>
    public void ProcessTwoArgsResultOne(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      fd args = new fd();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      fe result = new fe();
      try {
        try {
          // The argument values are taken from the args object only after args.Read and
          // ReadMessageEnd have finished, so the handler receives fully decoded values.
          result.avx(handler.__n75e6d71f19166742da70bfa8(args.avs(), args.avt()));
        } catch (ItemDetail ex) {
          result.avx(ex);
        }
        // This method replies under its own message name. The identical value in the Exception
        // branch keeps the label the same on either path.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956345), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        // As in every method here, a transport failure propagates instead of being turned into a
        // reply.
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956345), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Two values, args.bgz() and args.bha(), are passed to __nb93896dc33e09c1140d24e15, so the
    /// two-argument form of that handler method is the one called.
    /// </summary>
    public void ProcessOneArgResultOne(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      im args = new im();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      io result = new io();
      try {
        try {
          // result.bhe receives either the handler's return value or, below, the caught
          // ItemDetail. The reply is written the same way in both cases.
          result.bhe(handler.__nb93896dc33e09c1140d24e15(args.bgz(), args.bha()));
        } catch (ItemDetail ex) {
          result.bhe(ex);
        }
        // A handler ItemDetail still reaches this line, because the inner catch absorbs it and
        // execution falls through to the Reply write.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956192), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956192), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Three-argument form of the pattern: args.ars(), args.art() and args.ddm() go, in that order,
    /// to __n75e6d71f19166742da70bfa8. This is a different overload from the two-argument call in
    /// ProcessTwoArgsResultOne.
    /// </summary>
    public void ProcessThreeArgsResultOne(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      dx args = new dx();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dy result = new dy();
      try {
        try {
          result.arx(handler.__n75e6d71f19166742da70bfa8(args.ars(), args.art(), args.ddm()));
        } catch (ItemDetail ex) {
          result.arx(ex);
        }
        // Each two-way method uses one message name for both its Reply and Exception messages, and
        // that name differs from method to method.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956241), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956241), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Oneway handling: the arguments are read and the input message is closed, but no reply is
    /// written. seqid and oprot go unused, and the client hears nothing back, even on failure.
    /// </summary>
    public void ProcessOnewayNoArgsOne(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ig args = new ig();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      try {
        // Calls the zero-argument form of __n75e6d71f19166742da70bfa8, and any return value is
        // discarded.
        handler.__n75e6d71f19166742da70bfa8();
      } catch (Thrift.Transport.TTransportException) {
        // A broken transport still propagates to the caller, just as in the two-way methods.
        throw;
      } catch (Exception ex) {
        // Other exceptions are only logged. No TApplicationException is built, since a oneway
        // message has no reply to carry it, and nothing is flushed.
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
      }
    }

    /// <summary>
    /// Same oneway shape as ProcessOnewayNoArgsOne, but it calls __nb93896dc33e09c1140d24e15 with
    /// no arguments.
    /// </summary>
    public void ProcessOnewayNoArgsTwo(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ip args = new ip();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      try {
        // Even an ItemDetail thrown here falls to the general catch below, because oneway methods
        // have no result struct to hold it.
        handler.__nb93896dc33e09c1140d24e15();
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
      }
    }

    /// <summary>
    /// Here the result struct has named properties: the handler's value goes to Label, and a caught
    /// ItemDetail goes to Detail.
    /// </summary>
    public void ProcessNoArgsResultTwo(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      EmptyMessage args = new EmptyMessage();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      NamedObjectMessage result = new NamedObjectMessage();
      try {
        try {
          // Label is assigned only after the handler returns. If the handler throws, Label is
          // never set by this method.
          result.Label = handler.__n75e6d71f19166742da70bfa8();
        } catch (ItemDetail ex) {
          result.Detail = ex;
        }
        // The result is written whichever of Label or Detail was filled, since result.Write
        // serialises the struct as it stands.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956139), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270956139), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Calls __nb93896dc33e09c1140d24e15 with no arguments, and both outcomes are handed to
    /// result.auy.
    /// </summary>
    public void ProcessNoArgsResultThree(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ev args = new ev();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ex result = new ex();
      try {
        try {
          result.auy(handler.__nb93896dc33e09c1140d24e15());
        } catch (ItemDetail ex) {
          result.auy(ex);
        }
        // Written only after the handler call and its ItemDetail catch have finished, so a
        // declared failure and a success take the same route out.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954934), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954934), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Property-based variant: the handler value from __n9b98f76f03bdc66f6c899a04 goes to Name, and
    /// an ItemDetail goes to Detail. The EmptyReply argument object is read only to consume it from
    /// iprot.
    /// </summary>
    public void ProcessNoArgsResultFour(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      EmptyReply args = new EmptyReply();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      NamedItemMessage result = new NamedItemMessage();
      try {
        try {
          // Uses the same handler method as ProcessNoArgsResultOne, which stores its value through
          // a setter instead of a property.
          result.Name = handler.__n9b98f76f03bdc66f6c899a04();
        } catch (ItemDetail ex) {
          result.Detail = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955007), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955007), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Calls __n6fb46d58bd85829a58559d73 with no arguments. No other Process method here calls this
    /// handler method.
    /// </summary>
    public void ProcessNoArgsResultFive(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ea args = new ea();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ef result = new ef();
      try {
        try {
          // result.ass stores either the returned value or the ItemDetail from the catch below.
          result.ass(handler.__n6fb46d58bd85829a58559d73());
        } catch (ItemDetail ex) {
          result.ass(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954766), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954766), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// The value from __na6fe0d8126c9f1f11a6a1d1e goes to Label, and a caught ItemDetail goes to
    /// Target. Target is a different property name from the Detail used by the other property-based
    /// result structs.
    /// </summary>
    public void ProcessNoArgsResultSix(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      EmptyResult args = new EmptyResult();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      LabeledItem result = new LabeledItem();
      try {
        try {
          // Neither Label nor Target is set when the handler throws anything other than
          // ItemDetail, but in that case this result struct is never written.
          result.Label = handler.__na6fe0d8126c9f1f11a6a1d1e();
        } catch (ItemDetail ex) {
          result.Target = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954837), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954837), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Calls __naf2dd111a924a6dd58e877bc, which no other method here uses. The value lands in
    /// Title, and an ItemDetail lands in Detail.
    /// </summary>
    public void ProcessNoArgsResultSeven(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      EmptyMessage2 args = new EmptyMessage2();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      TitledItem result = new TitledItem();
      try {
        try {
          // Title is set only when the handler returns normally.
          result.Title = handler.__naf2dd111a924a6dd58e877bc();
        } catch (ItemDetail ex) {
          result.Detail = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954654), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954654), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Makes another zero-argument call to __n75e6d71f19166742da70bfa8. ProcessOnewayNoArgsOne,
    /// ProcessNoArgsResultTwo and ProcessNoArgsResultNine make the same call. Only the argument and
    /// result structs and the message name differ.
    /// </summary>
    public void ProcessNoArgsResultEight(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ei args = new ei();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      es result = new es();
      try {
        try {
          // result.atq takes the handler value here and the ItemDetail in the catch.
          result.atq(handler.__n75e6d71f19166742da70bfa8());
        } catch (ItemDetail ex) {
          result.atq(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954709), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954709), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes the single value args.aqh() to the one-argument form of __n75e6d71f19166742da70bfa8.
    /// ProcessOneArgResultThree makes the same one-argument call with args.Text.
    /// </summary>
    public void ProcessOneArgResultTwo(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      dn args = new dn();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dq result = new dq();
      try {
        try {
          result.aqo(handler.__n75e6d71f19166742da70bfa8(args.aqh()));
        } catch (ItemDetail ex) {
          result.aqo(ex);
        }
        // The seqid read with the request header is passed straight through, so replies can be
        // matched even if calls on one connection are answered out of the order the client
        // expects.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954512), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954512), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Makes the same handler call as ProcessNoArgsResultEight but replies under its own message
    /// name with its own result struct.
    /// </summary>
    public void ProcessNoArgsResultNine(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ed args = new ed();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      eg result = new eg();
      try {
        try {
          // result.asw is used for both outcomes, as with the other single-setter result structs.
          result.asw(handler.__n75e6d71f19166742da70bfa8());
        } catch (ItemDetail ex) {
          result.asw(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954609), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270954609), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes args.Title and args.Tags to the two-argument form of __n75e6d71f19166742da70bfa8. The
    /// returned value goes to Quantity, and an ItemDetail goes to Details.
    /// </summary>
    public void ProcessTwoArgsResultTwo(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      TagIndex args = new TagIndex();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ItemQuota result = new ItemQuota();
      try {
        try {
          // The argument order here, Title then Tags, is the order the handler receives them in.
          result.Quantity = handler.__n75e6d71f19166742da70bfa8(args.Title, args.Tags);
        } catch (ItemDetail ex) {
          result.Details = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955434), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955434), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Calls __nb93896dc33e09c1140d24e15 with args.apx() and args.ddi(). This is a two-argument
    /// call to the same handler method name that ProcessOneArgResultOne reaches.
    /// </summary>
    public void ProcessTwoArgsResultThree(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      dk args = new dk();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dl result = new dl();
      try {
        try {
          // Both outcomes go through result.aqb before the Reply is written.
          result.aqb(handler.__nb93896dc33e09c1140d24e15(args.apx(), args.ddi()));
        } catch (ItemDetail ex) {
          result.aqb(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955499), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955499), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same Title and Tags call as ProcessTwoArgsResultTwo, but the returned value goes to First
    /// and an ItemDetail goes to Second.
    /// </summary>
    public void ProcessTwoArgsResultFour(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      PageTagIndex args = new PageTagIndex();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      RecordPair result = new RecordPair();
      try {
        try {
          // Only one of First or Second is assigned by this method on any single call.
          result.First = handler.__n75e6d71f19166742da70bfa8(args.Title, args.Tags);
        } catch (ItemDetail ex) {
          result.Second = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955358), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955358), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes one argument, args.Text. The returned value is stored in Header, and a caught
    /// ItemDetail in Body.
    /// </summary>
    public void ProcessOneArgResultThree(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      Label args = new Label();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      Envelope result = new Envelope();
      try {
        try {
          // Header is assigned only if the handler returns without throwing.
          result.Header = handler.__n75e6d71f19166742da70bfa8(args.Text);
        } catch (ItemDetail ex) {
          result.Body = ex;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955365), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955365), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes args.bfe() and args.bff() to the two-argument form of __n75e6d71f19166742da70bfa8,
    /// and result.bga stores either outcome.
    /// </summary>
    public void ProcessTwoArgsResultFive(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ib args = new ib();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      id result = new id();
      try {
        try {
          result.bga(handler.__n75e6d71f19166742da70bfa8(args.bfe(), args.bff()));
        } catch (ItemDetail ex) {
          result.bga(ex);
        }
        // The Reply is built only after both inner branches have finished, so a write failure here
        // falls to the outer catches.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955184), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955184), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes three values, args.asc(), args.asd() and args.ase(), in that order, to the
    /// three-argument call of __n75e6d71f19166742da70bfa8.
    /// </summary>
    public void ProcessThreeArgsResultTwo(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      dz args = new dz();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      eb result = new eb();
      try {
        try {
          // result.asi accepts both the returned value and the ItemDetail below.
          result.asi(handler.__n75e6d71f19166742da70bfa8(args.asc(), args.asd(), args.ase()));
        } catch (ItemDetail ex) {
          result.asi(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955239), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955239), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Last three-argument method: it passes args.avk(), args.avl() and args.dfc() to
    /// __n75e6d71f19166742da70bfa8 and replies under its own message name.
    /// </summary>
    public void ProcessThreeArgsResultThree(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      fa args = new fa();
      // As elsewhere, the struct is read in full before ReadMessageEnd, so the input stream ends
      // exactly at the message boundary.
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ey result = new ey();
      try {
        // As in the other two-way calls, a declared ItemDetail is stored in the result struct and
        // sent inside a normal Reply.
        try {
          result.avb(handler.__n75e6d71f19166742da70bfa8(args.avk(), args.avl(), args.dfc()));
        } catch (ItemDetail ex) {
          result.avb(ex);
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955102), Thrift.Protocol.TMessageType.Reply, seqid));
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        // Logging here uses the same fixed header string as every other method, so each failure is
        // told apart only by the exception text that follows.
        Console.Error.WriteLine(StringTable.boi(-270946100));
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.InternalError, StringTable.boi(-270946135));
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(StringTable.boi(-270955102), Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      // Closes either the Reply or the Exception message, and the Flush that follows sends it to
      // the client.
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }
  }
}
