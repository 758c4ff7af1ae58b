/*
 * Converts Evo object info and its creator into the program's metadata and user models. A null
 * input gives an empty model, and the null text fields of the object info become empty strings.
 */
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Evo
{
    internal static class Conversion
    {
        internal static EvoUser FromObjectCreatedByUser(EvoClientObjectCreatedByUser user)
        {
            if (user is null)
                return new EvoUser();

            // User fields are copied as they are, so a missing name or email stays null, unlike
            // the string fields of the object metadata.
            return new EvoUser
            {
                Id = user.id,
                Name = user.name,
                Email = user.email
            };
        }

        internal static GeoscienceObjectMetadata FromEvoClientObjectInfo(EvoClientObjectInfo info)
        {
            if (info is null)
                return new GeoscienceObjectMetadata();

            return new GeoscienceObjectMetadata
            {
                Object_path = info.object_path ?? string.Empty,
                Object_id = info.object_id ?? string.Empty,
                Version_id = info.version_id ?? string.Empty,
                Created_at = info.created_at ?? string.Empty,
                Created_by = FromObjectCreatedByUser(info.created_by),
                Etag = info.etag ?? string.Empty
            };
        }
    }
}
