using System.Runtime.Serialization;

namespace QualeRo.Utils
{
    /// <summary>
    /// This is the class to contain the response in JSON format
    /// </summary>
    [DataContract]
    class JSONResponse
    {
        /// <summary>
        /// This is the inner Json response.
        /// </summary>
        [DataMember]
        public string Data { get; set; }
    }

}
