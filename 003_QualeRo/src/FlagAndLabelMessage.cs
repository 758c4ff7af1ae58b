/*
 * Holds a Thrift struct with an optional boolean as field 1 and an optional string as field 2, and
 * reads, writes and prints it through a TProtocol. Each property setter raises its flag in IsSet,
 * and Write and ToString emit only fields whose flag is raised, so a value never assigned is left
 * out rather than sent as its default. Read assigns through the same setters, so a decoded message
 * carries the same flags as one built in code. Read and Write bracket their work with a
 * recursion-depth increment that a finally block always undoes.
 */
using System;
using System.Linq;
using System.Text;
using Thrift.Protocol;

[Serializable]
internal sealed class FlagAndLabelMessage : TAbstractBase, TBase
{
    /// <summary>
    /// A false here looks the same as never assigned, which is why IsSet.EnabledSet is tracked
    /// separately.
    /// </summary>
    private bool enabled;
    private string label;

    /// <summary>
    /// A public struct field rather than a property, so callers can change a flag in place, e.g.
    /// clearing LabelSet makes Write omit Label.
    /// </summary>
    public ValueIsSetFlags IsSet;
    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.IsSet.EnabledSet = true;
            this.enabled = value;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            // Assigning null still raises LabelSet; Write and ToString test for null separately,
            // so such a label is not emitted.
            this.IsSet.LabelSet = true;
            this.label = value;
        }
    }

    public void Read(TProtocol tProtocol)
    {
        TField field;
        short num;
        tProtocol.IncrementRecursionDepth();
        try
        {
            tProtocol.ReadStructBegin();
            // Runs until the Stop marker; fields may arrive in any order and unknown IDs are
            // skipped, so input with extra fields still decodes.
            while (true)
            {
                field = tProtocol.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                num = field.ID;
                switch (num)
                {
                    case 1:
                        // A field 1 of another wire type is skipped, leaving Enabled and its flag
                        // unchanged.
                        if (field.Type == TType.Bool)
                        {
                            this.Enabled = tProtocol.ReadBool();
                        }
                        else
                        {
                            TProtocolUtil.Skip(tProtocol, field.Type);
                        }
                        break;

                    case 2:
                        if (field.Type == TType.String)
                        {
                            this.Label = tProtocol.ReadString();
                        }
                        else
                        {
                            TProtocolUtil.Skip(tProtocol, field.Type);
                        }
                        break;

                    default:
                        TProtocolUtil.Skip(tProtocol, field.Type);
                        break;
                }
                tProtocol.ReadFieldEnd();
            }
            tProtocol.ReadStructEnd();
        }
        finally
        {
            tProtocol.DecrementRecursionDepth();
        }
    }

    public void Write(TProtocol tProtocol)
    {
        tProtocol.IncrementRecursionDepth();
        try
        {
            TStruct struct2 = new TStruct(StringTable.Get(-194669086));
            tProtocol.WriteStructBegin(struct2);
            // One TField is reused; each block overwrites Name, Type and ID before
            // WriteFieldBegin.
            TField field = new TField();
            if (this.IsSet.EnabledSet)
            {
                field.Name = StringTable.Get(-194669058);
                field.Type = TType.Bool;
                field.ID = 1;
                tProtocol.WriteFieldBegin(field);
                tProtocol.WriteBool(this.Enabled);
                tProtocol.WriteFieldEnd();
            }
            if ((this.Label != null) && this.IsSet.LabelSet)
            {
                field.Name = StringTable.Get(-194669106);
                field.Type = TType.String;
                field.ID = 2;
                tProtocol.WriteFieldBegin(field);
                tProtocol.WriteString(this.Label);
                tProtocol.WriteFieldEnd();
            }
            // The Stop marker is what ends the field loop in Read on the receiving side.
            tProtocol.WriteFieldStop();
            tProtocol.WriteStructEnd();
        }
        finally
        {
            tProtocol.DecrementRecursionDepth();
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(StringTable.Get(-194669094));
        // True until the first field is printed, so a separator goes only between fields.
        bool flag = true;
        if (this.IsSet.EnabledSet)
        {
            if (!flag)
            {
                builder.Append(StringTable.Get(-194653315));
            }
            flag = false;
            builder.Append(StringTable.Get(-194669263));
            builder.Append(this.Enabled);
        }
        if ((this.Label != null) && this.IsSet.LabelSet)
        {
            if (!flag)
            {
                builder.Append(StringTable.Get(-194653315));
            }
            flag = false;
            builder.Append(StringTable.Get(-194669309));
            builder.Append(this.Label);
        }
        // Closes the text even when no field was printed, giving just the prefix and ')'.
        builder.Append(')');
        return builder.ToString();
    }

    [Serializable]
    public struct ValueIsSetFlags
    {
        public bool EnabledSet;
        public bool LabelSet;
    }
}
