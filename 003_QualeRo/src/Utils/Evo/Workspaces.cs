/*
 * Decides whether the current user may write to an Evo workspace by parsing the role text the
 * service returns. It also converts workspace results, with their creating and updating users,
 * into the program's workspace and user models, and null inputs give empty models.
 */
using System;
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Evo
{
    /// <summary>
    /// EvoWorkspace utility functions
    /// </summary>
    internal static class Workspaces
    {
        /// <summary>
        /// Member names must match the role text exactly, because Enum.TryParse as called here is
        /// case-sensitive: "editor" parses but "Editor" does not. Numeric text such as "1" also
        /// parses, to editor.
        /// </summary>
        enum UserRole
        {
            owner,
            editor,
            viewer
        }

        /// <summary>
        /// Has write permissions to the workspace
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        internal static bool HasWritePermissions(this EvoClientWorkspaceResult workspace)
        {
            if (string.IsNullOrEmpty(workspace?.current_user_role))
                return false;

            // Any other role text returns false.
            if (!Enum.TryParse(workspace.current_user_role, out UserRole evoRole))
                return false;

            // Only owner and editor allow writing; viewer returns false.
            return evoRole == UserRole.editor || evoRole == UserRole.owner;
        }


        #region conversions

        internal static EvoUser ToEvoUser(this EvoClientObjectCreatedByUser u)
        {
            if (u is null)
                return new EvoUser();

            return new EvoUser
            {
                Id = u.id,
                Name = u.name,
                Email = u.email
            };
        }
        /// <summary>
        /// organization_uuid is taken from the caller and defaults to an empty string. created_by
        /// and updated_by go through ToEvoUser, which turns a null user into an empty one.
        /// </summary>
        internal static EvoWorkspace ToEvoWorkspace(this EvoClientWorkspaceResult w, string organization_uuid = "")
        {
            if (w is null)
                return new EvoWorkspace();

            return new EvoWorkspace
            {
                Id = w.id,
                Self_link = w.self_link,
                Name = w.name,
                Description = w.description,
                Default_coordinate_system = w.default_coordinate_system,
                Bounding_box = w.bounding_box,
                Current_user_role = w.current_user_role,
                Created_at = w.created_at,
                Created_by = w.created_by.ToEvoUser(),
                Updated_at = w.updated_at,
                Updated_by = w.updated_by.ToEvoUser(),
                Labels = w.labels,
                Organization_uuid = organization_uuid
            };
        }

        #endregion
    }
}
