/*
 * Lets any thread set a WPF control's IsEnabled by marshalling the assignment onto the control's
 * own dispatcher thread.
 */
using System.Windows.Controls;
using QualeRo.Utils;

namespace QualeRo
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Invokes the specified action on the dispatcher thread to change the state
        /// of the UI element. This method allows changing the enabled state of a UI element from
        /// any thread, ensuring that the change is marshalled to the appropriate UI thread.
        /// </summary>
        /// <param name="control">The UI element whose enabled state is to be changed.</param>
        /// <param name="enabled">If set to true, enables the UI element; otherwise, disables it.</param>
        /// <remarks>
        /// This method is particularly useful for scenarios where enabling or disabling UI elements
        /// is required from a background thread or a thread that doesn't have direct access to the UI.
        /// It mitigates the threading complexities associated with UI modifications in WPF applications.
        /// </remarks>
        public static void EnableWithInvoke(
            this Control control, bool enabled)
        {
            System.Action action = () => control.IsEnabled = enabled;
            // Dispatcher.Invoke is synchronous: the calling thread waits until the UI thread has
            // run the action, so IsEnabled is already updated when this returns. When called from
            // the UI thread itself, the action runs directly.
            control.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// The product name of a kind of calling program, as sent to the services.
        /// </summary>
        public static string GetProductString(this ClientApplicationType application)
        {
            switch (application)
            {
                case ClientApplicationType.Leapfrog:
                    return "Leapfrog";
                case ClientApplicationType.Geoslope:
                    return "GeoStudio";
                case ClientApplicationType.Oasismontaj:
                    return "Oasis montaj";
                default:
                    return "Unknown";
            }
        }
    }
}
