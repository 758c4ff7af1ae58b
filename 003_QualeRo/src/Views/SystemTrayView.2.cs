/*
 * Switches tray display between connected and disconnected states and shows a balloon tip.
 */
namespace QualeRo.Views
{
    internal interface SystemTrayView
    {
        void ShowConnectedState();

        void ShowDisconnectedState();

        void DisplayBalloonTip();
    }
}
