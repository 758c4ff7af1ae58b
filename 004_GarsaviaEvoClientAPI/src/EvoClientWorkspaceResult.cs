/*
 * A workspace as the workspace service describes it.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientWorkspaceResult
    {
        public string id { get; set; }
        public string self_link { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string default_coordinate_system { get; set; }
        /// <summary>
        /// Held as a single string rather than as coordinates.
        /// </summary>
        public string bounding_box { get; set; }
        /// <summary>
        /// owner, editor or viewer
        /// </summary>
        public string current_user_role { get; set; }
        /// <summary>
        /// Timestamps stay strings here, so any date parsing or comparison is left to the code that
        /// reads them.
        /// </summary>
        public string created_at { get; set; }
        /// <summary>
        /// created_by and updated_by share EvoClientObjectCreatedByUser, which holds the user's id,
        /// name and email.
        /// </summary>
        public EvoClientObjectCreatedByUser created_by { get; set; }
        public string updated_at { get; set; }
        public EvoClientObjectCreatedByUser updated_by { get; set; }
        public List<string> labels { get; set; }
    }
}
