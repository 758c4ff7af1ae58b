/*
 * Defines Thrift message structs nested in ServiceContracts: argument, result, key/value and empty
 * request/response types, each able to read itself from a TProtocol, write itself back and render
 * itself as text. Read opens the struct and loops over field headers until the Stop marker. It
 * dispatches on field ID and checks the wire type, skipping any field that is unknown or has the
 * wrong type. Structs with fields keep a public Flags value of presence booleans, and each shown
 * setter sets its flag. Write and ToString emit a field only when its value is non-null and its
 * flag is set. Struct names, field names and text labels come from StringTable.aox lookups, and
 * ToString always closes with ")".
 */
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;
#pragma warning disable 1591
internal sealed partial class ServiceContracts
{
	internal sealed partial class CallListArgs : TAbstractBase, TBase
	{
		/// <summary>
		/// Fills this struct from the protocol by field ID. Fields 1 and 2 must be strings and are
		/// passed to abh and abi. Field 3 must be a list, and its strings are read in order and
		/// handed to byf().Add. Any other ID, or a known ID with an unexpected type, is skipped
		/// through TProtocolUtil.Skip, so a message carrying extra fields still parses.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			// Holds the list header for field 3; its Count bounds the element loop.
			TList _list49=default(TList);
			// The nesting counter is raised before any read and lowered in finally, so it stays
			// balanced even when a read throws part way through the struct.
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				// Each pass consumes exactly one field header, and the loop ends only on the Stop
				// marker.
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) { 
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 1:
							if (field.Type == TType.String) {
								abh(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 2:
							if (field.Type == TType.String) {
								abi(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 3:
							if (field.Type == TType.List) {
								{
									abh(new System.Collections.Generic.List<string>());
									_list49 = oprot.ReadListBegin();
									// The header's Count fixes how many strings are read: a Count
									// of 3 means three ReadString calls, and a Count of 0 reads
									// none, though ReadListEnd still runs.
									for( int _i50 = 0; _i50 < _list49.Count; ++_i50)
									{
										string _elem51;
										_elem51 = oprot.ReadString();
										byf().Add(_elem51);
									}
									// Must pair with ReadListBegin above, or the protocol's
									// position no longer matches the field framing.
									oprot.ReadListEnd();
								}
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						// Unknown IDs are consumed rather than rejected, which keeps the reader
						// aligned on the next field header.
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					// Runs after every field, including skipped ones, so each ReadFieldBegin has
					// its matching end.
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Writes fields in ID order 1, 2, 3. Each is written only when its value is non-null and
		/// its Flags entry is true, and the struct ends with a field stop.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194654476));
				oprot.WriteStructBegin(struc);
				// A single TField is reused; each block overwrites Name, Type and ID before
				// WriteFieldBegin, so the order of those assignments relative to the call matters.
				TField field = new TField();
				if (abh() != null && Flags.hasFirst) {
					field.Name = StringTable.aox(-194654463);
					field.Type = TType.String;
					field.ID = 1;
					oprot.WriteFieldBegin(field);
					oprot.WriteString(abh());
					oprot.WriteFieldEnd();
				}
				if (abi() != null && Flags.hasSecond) {
					field.Name = StringTable.aox(-194651507);
					field.Type = TType.String;
					field.ID = 2;
					oprot.WriteFieldBegin(field);
					oprot.WriteString(abi());
					oprot.WriteFieldEnd();
				}
				if (byf() != null && Flags.hasList) {
					field.Name = StringTable.aox(-194654667);
					field.Type = TType.List;
					field.ID = 3;
					oprot.WriteFieldBegin(field);
					{
						// The list header carries the element type and count ahead of the
						// elements, so the reader knows how many strings follow. With two items,
						// the header says 2 and two WriteString calls follow.
						oprot.WriteListBegin(new TList(TType.String, byf().Count));
						foreach (string _iter52 in byf())
						{
							oprot.WriteString(_iter52);
						}
						oprot.WriteListEnd();
					}
					oprot.WriteFieldEnd();
				}
				// The stop marker is what ends the reader's field loop; without it Read would keep
				// consuming bytes as field headers.
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Builds the text from a prefix plus each present field. __first suppresses the separator
		/// before the first emitted field, so when only the second field is present the result is
		/// prefix, label, value, ")".
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194654698));
			bool __first = true;
			if (abh() != null && Flags.hasFirst) {
				if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
				__first = false;
				__sb.Append(StringTable.aox(-194654393));
				__sb.Append(abh());
			}
			if (abi() != null && Flags.hasSecond) {
				if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
				__first = false;
				__sb.Append(StringTable.aox(-194651426));
				__sb.Append(abi());
			}
			if (byf() != null && Flags.hasList) {
				if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
				__first = false;
				__sb.Append(StringTable.aox(-194654634));
				__sb.Append(byf());
			}
			__sb.Append(")");
			return __sb.ToString();
		}
		
		[Serializable]
		public struct NameListPresence
		{
			/// <summary>
			/// Three presence flags, one per field, in the same order as the field IDs.
			/// </summary>
			public bool hasFirst;
			public bool hasSecond;
			public bool hasList;
		}
	}
	[Serializable]
	internal sealed class KeyValueMessage : TAbstractBase, TBase
	{
		/// <summary>
		/// The key travels as field 1 and the value as field 2, both strings.
		/// </summary>
		private string key;
		private string value;
		/// <summary>
		/// Public, so callers may read or clear the flags directly; clearing one keeps the field
		/// out of Write and ToString even when its value is set.
		/// </summary>
		public KeyValuePresence Flags;
		
		public string Key()
		{
			return this.key;
		}
		
		/// <summary>
		/// Sets the flag even when key is null; Write still omits the field then, because it also
		/// checks for null.
		/// </summary>
		public void Key(string key)
		{
			this.Flags.hasKey = true;
			this.key = key;
		}
		
		public string Value()
		{
			return this.value;
		}
		
		public void Value(string value)
		{
			this.Flags.hasValue = true;
			this.value = value;
		}
		
		/// <summary>
		/// Both fields arrive through the setters, so each one read sets its flag. A field absent
		/// from the message leaves its flag false and its value unchanged. Wrong types and unknown
		/// IDs are skipped.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 1:
							if (field.Type == TType.String) {
								this.Key(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 2:
							if (field.Type == TType.String) {
								this.Value(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Writes field 1 then field 2, each only when non-null and flagged, followed by the stop
		/// marker.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194655748));
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				
				// The null check and the flag check are both required; a key assigned null but
				// flagged is not written.
				if (this.Key() != null)
				{
					if (this.Flags.hasKey) {
						field.Name = StringTable.aox(-194654463);
						field.Type = TType.String;
						field.ID = 1;
						oprot.WriteFieldBegin(field);
						oprot.WriteString(this.Key());
						oprot.WriteFieldEnd();
					}
				}
				
				if (this.Value() != null && this.Flags.hasValue) {
					field.Name = StringTable.aox(-194651507);
					field.Type = TType.String;
					field.ID = 2;
					oprot.WriteFieldBegin(field);
					oprot.WriteString(this.Value());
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
		/// Lists key then value with the shared separator between them, omitting any field that is
		/// null or unflagged.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194655792));
			bool __first = true;
			if (this.Key() != null)
			{
				if (this.Flags.hasKey) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194654393));
					__sb.Append(this.Key());
				}
			}
			
			if (this.Value() != null && this.Flags.hasValue) {
				if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
				__first = false;
				__sb.Append(StringTable.aox(-194651426));
				__sb.Append(this.Value());
			}
			__sb.Append(")");
			return __sb.ToString();
		}
		
		[Serializable]
		public struct KeyValuePresence
		{
			public bool hasKey;
			public bool hasValue;
		}
	}
	[Serializable]
	internal sealed class CallListResult : TAbstractBase, TBase
	{
		/// <summary>
		/// firstChild is wire field 0 and secondChild is wire field 1, both nested structs.
		/// </summary>
		private ChildNode firstChild;
		private LeafNode secondChild;
		public ChildPairPresence Flags;
		
		public ChildNode FirstChild()
		{
			return this.firstChild;
		}
		
		public void FirstChild(ChildNode firstChild)
		{
			this.Flags.hasFirstChild = true;
			this.firstChild = firstChild;
		}
		
		public LeafNode SecondChild()
		{
			return this.secondChild;
		}
		
		public void SecondChild(LeafNode secondChild)
		{
			this.Flags.hasSecondChild = true;
			this.secondChild = secondChild;
		}
		
		/// <summary>
		/// Field 0 becomes a new ChildNode and field 1 a new LeafNode. Each is filled by its own
		/// Read on the same protocol, so its nesting adds to this struct's recursion depth.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 0:
							if (field.Type == TType.Struct) {
								// The child is attached and flagged before its Read runs, so if
								// that Read throws, the partly filled child stays attached to this
								// struct.
								this.FirstChild(new ChildNode());
								this.FirstChild().Read(oprot);
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 1:
							if (field.Type == TType.Struct) {
								this.SecondChild(new LeafNode());
								this.SecondChild().Read(oprot);
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Writes at most one field. When hasFirstChild is set, the first branch is taken and the
		/// second child is never written, even if FirstChild() is null, in which case no field is
		/// written at all. With both flags set and both children present, only field 0 appears.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194654787));
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				
				if (this.Flags.hasFirstChild)
				{
					if (this.FirstChild() != null) {
						field.Name = StringTable.aox(-194651013);
						field.Type = TType.Struct;
						field.ID = 0;
						oprot.WriteFieldBegin(field);
						this.FirstChild().Write(oprot);
						oprot.WriteFieldEnd();
					}
				}
				else if (this.SecondChild() != null)
				{
					if (this.Flags.hasSecondChild) {
						field.Name = StringTable.aox(-194651063);
						field.Type = TType.Struct;
						field.ID = 1;
						oprot.WriteFieldBegin(field);
						this.SecondChild().Write(oprot);
						oprot.WriteFieldEnd();
					}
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
		/// Unlike Write, this lists both children when each is non-null and flagged, so the text
		/// can show a field that Write would leave out.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194654724));
			bool __first = true;
			if (this.FirstChild() != null)
			{
				if (this.Flags.hasFirstChild) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651259));
					__sb.Append(this.FirstChild()== null ? StringTable.aox(-194651237) : this.FirstChild().ToString());
				}
			}
			
			if (this.SecondChild() != null)
			{
				if (this.Flags.hasSecondChild) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651243));
					__sb.Append(this.SecondChild()== null ? StringTable.aox(-194651237) : this.SecondChild().ToString());
				}
			}
			__sb.Append(")");
			return __sb.ToString();
		}
		
		[Serializable]
		public struct ChildPairPresence
		{
			public bool hasFirstChild;
			public bool hasSecondChild;
		}
	}
	[Serializable]
	internal sealed class NodePairMessage : TAbstractBase, TBase
	{
		/// <summary>
		/// firstNode is wire field 0, a ConnectionOptions struct, and secondNode is wire field 1, a
		/// LeafNode.
		/// </summary>
		private ConnectionOptions firstNode;
		private LeafNode secondNode;
		public NodePairPresence Flags;
		
		public ConnectionOptions FirstNode()
		{
			return this.firstNode;
		}
		
		public void FirstNode(ConnectionOptions firstNode)
		{
			this.Flags.hasFirstNode = true;
			this.firstNode = firstNode;
		}
		
		public LeafNode SecondNode()
		{
			return this.secondNode;
		}
		
		public void SecondNode(LeafNode secondNode)
		{
			this.Flags.hasSecondNode = true;
			this.secondNode = secondNode;
		}
		
		/// <summary>
		/// Field 0 is read into a fresh ConnectionOptions and field 1 into a fresh LeafNode, each
		/// through its own Read. Each setter runs first, so its flag is set before the nested read
		/// starts.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 0:
							if (field.Type == TType.Struct) {
								this.FirstNode(new ConnectionOptions());
								this.FirstNode().Read(oprot);
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 1:
							if (field.Type == TType.Struct) {
								this.SecondNode(new LeafNode());
								this.SecondNode().Read(oprot);
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// At most one node is written. A set hasFirstNode flag selects field 0 alone, even when
		/// FirstNode() is null, and field 1 is considered only when that flag is false.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194655945));
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				
				if (this.Flags.hasFirstNode)
				{
					if (this.FirstNode() != null) {
						field.Name = StringTable.aox(-194651013);
						field.Type = TType.Struct;
						field.ID = 0;
						oprot.WriteFieldBegin(field);
						this.FirstNode().Write(oprot);
						oprot.WriteFieldEnd();
					}
				}
				else if (this.SecondNode() != null)
				{
					if (this.Flags.hasSecondNode) {
						field.Name = StringTable.aox(-194651063);
						field.Type = TType.Struct;
						field.ID = 1;
						oprot.WriteFieldBegin(field);
						this.SecondNode().Write(oprot);
						oprot.WriteFieldEnd();
					}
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
		/// Shows each node that is non-null and flagged, in ID order, using the node's own
		/// ToString.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194655979));
			bool __first = true;
			if (this.FirstNode() != null)
			{
				if (this.Flags.hasFirstNode) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651259));
					__sb.Append(this.FirstNode()== null ? StringTable.aox(-194651237) : this.FirstNode().ToString());
				}
			}
			
			if (this.SecondNode() != null)
			{
				if (this.Flags.hasSecondNode) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651243));
					__sb.Append(this.SecondNode()== null ? StringTable.aox(-194651237) : this.SecondNode().ToString());
				}
			}
			__sb.Append(")");
			return __sb.ToString();
		}
		
		[Serializable]
		public struct NodePairPresence
		{
			public bool hasFirstNode;
			public bool hasSecondNode;
		}
	}
	[Serializable]
	internal sealed class EmptyRequest : TAbstractBase, TBase
	{
		
		/// <summary>
		/// Has no known fields: every incoming field is skipped until the Stop marker, so any
		/// payload is accepted and discarded.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Emits only the struct frame and the stop marker, giving an empty struct on the wire.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194655894));
				oprot.WriteStructBegin(struc);
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Produces just the prefix followed by ")".
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194655929));
			__sb.Append(")");
			return __sb.ToString();
		}
		
	}
	
	[Serializable]
	internal sealed class LabeledNodeMessage : TAbstractBase, TBase
	{
		/// <summary>
		/// label is wire field 0, a string, and node is wire field 1, a LeafNode struct.
		/// </summary>
		private string label;
		private LeafNode node;
		public LabeledNodePresence Flags;
		
		public string Label()
		{
			return this.label;
		}
		
		public void Label(string label)
		{
			this.Flags.hasLabel = true;
			this.label = label;
		}
		
		public LeafNode Node()
		{
			return this.node;
		}
		
		public void Node(LeafNode node)
		{
			this.Flags.hasNode = true;
			this.node = node;
		}
		
		/// <summary>
		/// Field 0 must be a string and goes through Label, and field 1 must be a struct and is
		/// read into a new LeafNode. Mismatched types and unknown IDs are skipped.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 0:
							if (field.Type == TType.String) {
								this.Label(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						case 1:
							if (field.Type == TType.Struct) {
								this.Node(new LeafNode());
								this.Node().Read(oprot);
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Writes either the label or the node, never both. The label wins whenever hasLabel is
		/// set, even if the label itself is null, and then nothing is written.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194655917));
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				
				if (this.Flags.hasLabel)
				{
					if (this.Label() != null) {
						field.Name = StringTable.aox(-194651013);
						field.Type = TType.String;
						field.ID = 0;
						oprot.WriteFieldBegin(field);
						oprot.WriteString(this.Label());
						oprot.WriteFieldEnd();
					}
				}
				else if (this.Node() != null)
				{
					if (this.Flags.hasNode) {
						field.Name = StringTable.aox(-194651063);
						field.Type = TType.Struct;
						field.ID = 1;
						oprot.WriteFieldBegin(field);
						this.Node().Write(oprot);
						oprot.WriteFieldEnd();
					}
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
		/// Lists the label and then the node when each is non-null and flagged, with the separator
		/// only between the two.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194656082));
			bool __first = true;
			if (this.Label() != null)
			{
				if (this.Flags.hasLabel) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651259));
					__sb.Append(this.Label());
				}
			}
			
			if (this.Node() != null)
			{
				if (this.Flags.hasNode) {
					if(!__first) { __sb.Append(StringTable.aox(-194653315)); }
					__first = false;
					__sb.Append(StringTable.aox(-194651243));
					__sb.Append(this.Node()== null ? StringTable.aox(-194651237) : this.Node().ToString());
				}
			}
			__sb.Append(")");
			return __sb.ToString();
		}
		
		[Serializable]
		public struct LabeledNodePresence
		{
			public bool hasLabel;
			public bool hasNode;
		}
	}
	[Serializable]
	internal sealed class EmptyResponse : TAbstractBase, TBase
	{
		
		/// <summary>
		/// Reads and discards every field until Stop, leaving this struct unchanged whatever the
		/// payload holds.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Writes an empty struct: begin, stop marker, end.
		/// </summary>
		public void Write(TProtocol oprot) {
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = new TStruct(StringTable.aox(-194656124));
				oprot.WriteStructBegin(struc);
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}
			finally
			{
				oprot.DecrementRecursionDepth();
			}
		}
		
		/// <summary>
		/// Text form is the prefix plus ")".
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder(StringTable.aox(-194656097));
			__sb.Append(")");
			return __sb.ToString();
		}
		
	}
	[Serializable]
	internal sealed partial class NamedArgs : TAbstractBase, TBase
	{
		/// <summary>
		/// The only field, carried on the wire as field 1, a string.
		/// </summary>
		private string text;
		public dp Flags;
		
		public string Text()
		{
			return this.text;
		}
		
		/// <summary>
		/// Marks the field present through Flags.adp before storing it; a null text is stored the
		/// same way.
		/// </summary>
		public void Text(string text)
		{
			this.Flags.adp = true;
			this.text = text;
		}
		
		/// <summary>
		/// Reads field 1 as a string through Text, which sets Flags.adp. Every other field, or
		/// field 1 with a non-string type, is skipped until the Stop marker.
		/// </summary>
		public void Read (TProtocol oprot)
		{
			TField field;
			short fid = 0;
			oprot.IncrementRecursionDepth();
			try
			{
				TStruct struc = oprot.ReadStructBegin();
				while (true)
				{
					field = oprot.ReadFieldBegin();
					if (field.Type == TType.Stop) {
						break;
					}
					fid = field.ID;
					switch (fid)
					{
						case 1:
							if (field.Type == TType.String) {
								this.Text(oprot.ReadString());
							} else { 
								TProtocolUtil.Skip(oprot, field.Type);
							}
							break;
						default: 
							TProtocolUtil.Skip(oprot, field.Type);
							break;
					}
					oprot.ReadFieldEnd();
				}
				oprot.ReadStructEnd();
			}
			finally
			{
				// Lowered in finally so that a failed read does not leave the protocol's nesting
				// count raised.
				oprot.DecrementRecursionDepth();
			}
		}
	}
}
