/*
 * Finds the edge of the primary screen the taskbar is on, from the side where the working area
 * falls short of the screen bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QualeRo.Utils
{
    internal class TaskbarUtil
    {
        internal TaskbarUtil()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;

            if (workingArea.Bottom < bounds.Bottom)
            {
                Position = TaskbarPosition.Bottom;
            }
            else if (workingArea.Top > bounds.Top)
            {
                Position = TaskbarPosition.Top;
            }
            else if (workingArea.Left > bounds.Left)
            {
                Position = TaskbarPosition.Left;
            }
            else if (workingArea.Right < bounds.Right)
            {
                Position = TaskbarPosition.Right;
            }
            else
            {
                Position = TaskbarPosition.Unknown;
            }
        }

        internal TaskbarPosition Position { get; private set; }
    }
}
