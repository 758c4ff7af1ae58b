/*
 * Holds the outcome of an activation request, an accepted flag and a message, and moves it to and
 * from a Thrift protocol. Each setter raises a matching flag in IsSet. Write and ToString emit
 * only fields whose flag is raised, so a field that was never assigned is left out rather than
 * sent as its default. Read calls the same setters, so after reading, the flags show which fields
 * arrived.
 */
using System;
using System.Text;
using Thrift.Protocol;

/// <summary>
/// Result of an activation request
/// </summary>
[Serializable]
internal sealed class ActivationResult : TAbstractBase, TBase
{
	private bool _accepted;
	private string _message;

	/// <summary>
	/// A public struct field, so flags can be read or cleared directly; both flags start false
	/// until a setter runs.
	/// </summary>
	public IsSetFlags IsSet;

	public bool Accepted()
	{
		return _accepted;
	}

	public void Accepted(bool accepted)
	{
		IsSet.AcceptedIsSet = true;
		_accepted = accepted;
	}

	public string Message()
	{
		return _message;
	}

	public void Message(string message)
	{
		IsSet.MessageIsSet = true;
		_message = message;
	}

	public void Read(TProtocol iprot)
	{
		// Raises the protocol's nesting depth for the whole read, and the finally block lowers it
		// again even when reading throws.
		iprot.IncrementRecursionDepth();
		try
		{
			iprot.ReadStructBegin();
			// Fields are read until the Stop marker. A known ID with an unexpected wire type, or
			// an unknown ID, is skipped rather than failing the read.
			while (true)
			{
				TField field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop)
				{
					break;
				}
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.Bool)
						{
							Accepted(iprot.ReadBool());
						}
						else
						{
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String)
						{
							Message(iprot.ReadString());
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

	public void Write(TProtocol oprot)
	{
		oprot.IncrementRecursionDepth();
		try
		{
			TStruct struc = new TStruct(StringTable.Get(-270950975));
			oprot.WriteStructBegin(struc);
			// One TField instance is reused for both fields, and each block sets name, type and ID
			// before writing.
			TField field = new TField();
			if (IsSet.AcceptedIsSet)
			{
				field.Name = StringTable.Get(-270950957);
				field.Type = TType.Bool;
				field.ID = 1;
				oprot.WriteFieldBegin(field);
				oprot.WriteBool(Accepted());
				oprot.WriteFieldEnd();
			}
			// Message needs a raised flag and a non-null value, so after Message(null) the flag is
			// set but nothing is written.
			if (Message() != null && IsSet.MessageIsSet)
			{
				field.Name = StringTable.Get(-270951006);
				field.Type = TType.String;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Message());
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

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(StringTable.Get(-270950977));
		// Tracks whether a separator is needed before the next field. With both fields set, the
		// separator appears only before the message part.
		bool first = true;
		if (IsSet.AcceptedIsSet)
		{
			if (!first)
			{
				builder.Append(StringTable.Get(-270951621));
			}
			first = false;
			builder.Append(StringTable.Get(-270951032));
			builder.Append(Accepted());
		}
		if (Message() != null && IsSet.MessageIsSet)
		{
			if (!first)
			{
				builder.Append(StringTable.Get(-270951621));
			}
			first = false;
			builder.Append(StringTable.Get(-270953883));
			builder.Append(Message());
		}
		builder.Append(')');
		return builder.ToString();
	}

	[Serializable]
	public struct IsSetFlags
	{
		public bool AcceptedIsSet;
		public bool MessageIsSet;
	}
}
