using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// The main window of the effect programs (FXCartoonizer, ImageCartoonizerPremium): what their
    /// MainControl asks of the window that hosts it. The derived window's XAML provides the
    /// progress overlay as an element named "progressOverlay" holding a TextBlock named
    /// "progressMessage".
    /// </summary>
    public class EffectsWindow : Window
    {
        public const string OverlayName = "progressOverlay";
        public const string MessageName = "progressMessage";

        /// <summary>
        /// Shows or hides the progress overlay; a message, when given, replaces its text. When
        /// asked and the program is not registered, the registration check follows.
        /// </summary>
        public void SetProgressBarVisibility(Visibility visibility, string message, bool showRegWindow)
        {
            UIElement overlay = FindName(OverlayName) as UIElement;
            if (overlay != null)
                overlay.Visibility = visibility;

            TextBlock text = FindName(MessageName) as TextBlock;
            if (text != null && message != null)
                text.Text = message;

            if (showRegWindow && !IsRegistered())
                CheckForRegistration();
        }

        /// <summary>
        /// Opens the registration window; the program closes when its licence is still expired
        /// afterwards.
        /// </summary>
        public void CheckForRegistration()
        {
            new Register(this).ShowDialog();

            if (Licence.Current == null || Licence.Current.State == LicenceState.Expired)
                Application.Current.Shutdown();
        }

        public void ShowAbout()
        {
            new AboutWindow().ShowDialog();
        }

        private static bool IsRegistered()
        {
            return Licence.Current != null && Licence.Current.State == LicenceState.Registered;
        }
    }
}
