using Ixritra.Id.Client.API;

namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// Defines the types of HTTP methods
    /// </summary>
    public enum EvoHttpMethodType
    {
        /// <summary>
        /// Represents a Create or Post method type
        /// </summary>
        Create,
        /// <summary>
        /// Represents an Update or Put method type
        /// </summary>
        Update,
        /// <summary>
        /// Represents a Get  method type.
        /// </summary>
        Get,
    }
}
