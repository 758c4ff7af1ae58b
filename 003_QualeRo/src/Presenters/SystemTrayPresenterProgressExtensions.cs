/*
 * Keeps the tray presenter's transfer progress bars and shows them in the notification window.
 * A bar outlives the window that showed it, so it is taken from its old panel before it is put in
 * a new one.
 */
using QualeRo.Controls;
using System.Windows.Controls;

namespace QualeRo.Presenters
{
    internal static class SystemTrayPresenterProgressExtensions
    {
        internal static void AddProgressBar(this SystemTrayPresenter presenter, ProgressBarControl progressBar)
        {
            if (!presenter.ProgressBars.Contains(progressBar))
            {
                presenter.ProgressBars.Add(progressBar);
            }
        }

        /// <summary>
        /// Puts every kept bar, in the order added, into the panel.
        /// </summary>
        internal static void AddProgressBarsToPanel(SystemTrayPresenter presenter, Panel panel)
        {
            foreach (var progressBar in presenter.ProgressBars)
            {
                if (progressBar.Parent == panel)
                {
                    continue;
                }
                if (progressBar.Parent is Panel oldPanel)
                {
                    oldPanel.Children.Remove(progressBar);
                }
                panel.Children.Add(progressBar);
            }
        }
    }
}
