namespace Thrift {
    
    
    /// <summary>
    ///The main interface that Thrift uses to process RPC calls
    ///</summary>
    internal interface TProcessor {
        
        /// <summary>
        /// This method processes an RPC call using prot. It's basically a big 
        /// switch statement into different methods that implement each RPC call.
        /// This method returns true if the rpc was oneway, which has special semantic
        /// in Thrift.
        /// </summary>
        bool Process(Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot);
    }
}
namespace Thrift.Protocol {
    
    
    /// <summary>
    ///Interface implemented by all base.
    ///
    ///This is used to read structs off the wire.
    ///</summary>
    internal interface TBase {
        
        /// <summary>
        /// Reads a struct of this type off the wire
        /// </summary>
        void Read(TProtocol tProtocol);
        
        /// <summary>
        /// Writes a struct of this type to the wire
        /// </summary>
        void Write(TProtocol tProtocol);
    }
    
    
    /// <summary>
    ///Definition of all base message types
    ///</summary>
    internal enum TMessageType {
        
        /// <summary>
        /// These values are written in each message header, so both ends must agree on them.
        /// </summary>
        Call = 1,
        
        Reply = 2,
        
        /// <summary>
        /// Sent in place of a Reply when the call failed.
        /// </summary>
        Exception = 3,
        
        /// <summary>
        /// A Oneway call never gets a Reply.
        /// </summary>
        Oneway = 4,
    }
    
    
    /// <summary>
    ///Factory interface for constructing instances of TProtocol
    ///</summary>
    internal interface TProtocolFactory {
        
        TProtocol GetProtocol(Thrift.Transport.TTransport trans);
    }
    
    
    /// <summary>
    ///Definition of all base data type enums
    ///</summary>
    internal enum TType : byte {
        
        /// <summary>
        /// These codes are sent as a single byte and must match the peer's numbering, or fields
        /// decode wrongly. Stop is not a field type; it marks the end of a struct's fields.
        /// </summary>
        Stop = 0,
        
        Void = 1,
        
        Bool = 2,
        
        Byte = 3,
        
        Double = 4,
        
        I16 = 6,
        
        I32 = 8,
        
        I64 = 10,
        
        String = 11,
        
        Struct = 12,
        
        Map = 13,
        
        Set = 14,
        
        List = 15,
    }
}
