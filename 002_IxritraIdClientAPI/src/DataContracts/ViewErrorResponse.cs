using System.Runtime.Serialization;

namespace Ixritra.Id.Client.API.DataContracts
{
    /// <summary>
    /// The namespace must stay Constant.NS, and Order fixes members as Message, Reason, Links.
    /// Changing either alters the serialized contract.
    /// </summary>
    [DataContract(Namespace = Ixritra.Id.Client.API.Constant.NS)]
    public class ViewErrorResponse : IExtensibleDataObject
    {
        /// <summary>
        /// The message returned
        /// </summary>
        [DataMember(Order = 1)]
        public string Message { get; set; }


        /// <summary>
        /// The reason returned
        /// </summary>
        [DataMember(Order = 2)]
        public string Reason { get; set; }


        /// <summary>
        /// The location of the link to Terms & Conditions
        /// </summary>
        [DataMember(Order = 3)]
        public URLs Links { get; set; }

        /// <summary>
        /// Holds members this type does not declare, so a round trip keeps them.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// This type has no DataContract attribute, so its public properties are serialized by name.
    /// </summary>
    public class URLs
    {
        public string terms { get; set; }
        public string self { get; set; }
    }

}
