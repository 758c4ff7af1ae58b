/*
 * Maps each object upload case to an icon image path and a hover message, stored together as an
 * immutable pair.
 */
using System.Collections.Generic;

namespace QualeRo.Presenters
{
    internal readonly struct IconWithHoverText
    {
        internal string Path { get; }

        internal string HoverText { get; }

        private IconWithHoverText(string path, string hoverText)
        {
            // Null arguments become empty strings, so Path and HoverText are never null.
            Path = path ?? string.Empty;
            HoverText = hoverText ?? string.Empty;
        }

        /// <summary>
        /// The only way to create a value, since the constructor is private.
        /// </summary>
        internal static IconWithHoverText Make(string path, string hoverText) => new IconWithHoverText(path, hoverText);
    }

    internal static class UploadObjectCase
    {
        /// <summary>
        /// Looking up a case that is not in Icons throws KeyNotFoundException; only the four cases
        /// below are mapped.
        /// </summary>
        internal static string GetIconPathFor(ObjectUploadCase strategy) => Icons[strategy].Path;

        internal static string GetHoverTextFor(ObjectUploadCase strategy) => Icons[strategy].HoverText;

        /// <summary>
        /// Icon paths are relative and point two levels up into the Resources folder.
        /// </summary>
        private static IDictionary<ObjectUploadCase, IconWithHoverText> Icons = new Dictionary<ObjectUploadCase, IconWithHoverText>
        {
            [ObjectUploadCase.PathConflict] = IconWithHoverText.Make(
                "../../Resources/close-icon.png",
                "An object already exists at the specified path. Please specify a new path or workspace."
            ),
            [ObjectUploadCase.NewObject] = IconWithHoverText.Make(
                "../../Resources/plus-icon.png",
                "A new object will be created in the workspace."
            ),
            [ObjectUploadCase.UpdatingRemote] = IconWithHoverText.Make(
                "../../Resources/up-arrow-icon.png",
                "A updated version of the remote object will be published."
            ),
            [ObjectUploadCase.UnrecognizedObjectReference] = IconWithHoverText.Make(
                "../../Resources/question-mark-icon.png",
                "The selected workspace does not contain a reference to this object. Publishing to this workspace will bind this object to the selected workspace."
            ),
        };
    }
}
