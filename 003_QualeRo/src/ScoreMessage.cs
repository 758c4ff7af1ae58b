/*
 * Carries a single Thrift map field, ID 1, from strings to doubles, and converts it to and from a
 * TProtocol. The Scores setter raises IsSet.ScoresSet, and Write and ToString emit the map only
 * when that flag is raised and the map is non-null. Read skips unknown field IDs and a field 1 of
 * another wire type, and otherwise builds Scores entry by entry from the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift.Protocol;

[Serializable]
internal sealed class ScoreMessage : TAbstractBase, TBase
{
    private Dictionary<string, double> scores;

    public MapIsSetFlags IsSet;
    public Dictionary<string, double> Scores
    {
        get
        {
            return this.scores;
        }
        set
        {
            this.IsSet.ScoresSet = true;
            this.scores = value;
        }
    }

    public void Read(TProtocol tProtocol)
    {
        TField field;
        short num;
        TMap map;
        tProtocol.IncrementRecursionDepth();
        try
        {
            tProtocol.ReadStructBegin();
            while (true)
            {
                field = tProtocol.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                num = field.ID;
                if (num == 1)
                {
                    if (field.Type == TType.Map)
                    {
                        // A new dictionary per field, so a repeated field 1 replaces earlier
                        // entries instead of merging; an empty map on the wire still gives a
                        // non-null, empty Scores with ScoresSet true.
                        this.Scores = new Dictionary<string, double>();
                        map = tProtocol.ReadMapBegin();
                        for (int i = 0; i < map.Count; i++)
                        {
                            string key = tProtocol.ReadString();
                            // Indexer assignment means a duplicate key keeps the last value read
                            // rather than throwing as Add would.
                            this.Scores[key] = tProtocol.ReadDouble();
                        }
                        tProtocol.ReadMapEnd();
                    }
                    else
                    {
                        TProtocolUtil.Skip(tProtocol, field.Type);
                    }
                }
                else
                {
                    TProtocolUtil.Skip(tProtocol, field.Type);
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
            TStruct struct2 = new TStruct(StringTable.Get(-194668981));
            tProtocol.WriteStructBegin(struct2);
            TField field = new TField();
            if ((this.Scores != null) && this.IsSet.ScoresSet)
            {
                field.Name = StringTable.Get(-194668962);
                field.Type = TType.Map;
                field.ID = 1;
                tProtocol.WriteFieldBegin(field);
                // The header declares key type, value type and Count before any entry, and the
                // loop then writes exactly Count pairs; changing Scores during the loop makes the
                // enumerator throw.
                tProtocol.WriteMapBegin(new TMap(TType.String, TType.Double, this.Scores.Count));
                foreach (string str in this.Scores.Keys)
                {
                    tProtocol.WriteString(str);
                    tProtocol.WriteDouble(this.Scores[str]);
                }
                tProtocol.WriteMapEnd();
                tProtocol.WriteFieldEnd();
            }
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
        StringBuilder builder = new StringBuilder(StringTable.Get(-194669124));
        bool flag = true;
        if ((this.Scores != null) && this.IsSet.ScoresSet)
        {
            if (!flag)
            {
                builder.Append(StringTable.Get(-194653315));
            }
            flag = false;
            builder.Append(StringTable.Get(-194669182));
            // Dictionary does not override ToString, so this appends its type name rather than the
            // entries.
            builder.Append(this.Scores);
        }
        builder.Append(')');
        return builder.ToString();
    }

    [Serializable]
    public struct MapIsSetFlags
    {
        public bool ScoresSet;
    }
}
