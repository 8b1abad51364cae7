using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// Signs in for Share. No sign-in service is built in: the window takes an access token, and
    /// a non-empty one logs in. The window hides rather than closes, so the same instance can be
    /// shown again; it closes with the program's main window.
    /// </summary>
    public class FacebookLogin : Window
    {
        private readonly TextBox token = new TextBox { Margin = new Thickness(0, 4, 0, 10) };
        private bool closing;

        public FacebookLogin()
        {
            Title = "Facebook login";
            Width = 380;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;

            var ok = new Button { Content = "Log in", Width = 75, IsDefault = true, Margin = new Thickness(0, 0, 6, 0) };
            ok.Click += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(token.Text))
                    return;
                AccessToken = token.Text.Trim();
                IsLoggedIn = true;
                Hide();
            };
            var cancel = new Button { Content = "Cancel", Width = 75, IsCancel = true };
            cancel.Click += (s, e) => Hide();

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var content = new StackPanel { Margin = new Thickness(12) };
            content.Children.Add(new TextBlock { Text = "Access token:" });
            content.Children.Add(token);
            content.Children.Add(buttons);
            Content = content;

            Window main = Application.Current != null ? Application.Current.MainWindow : null;
            if (main != null && main != this)
                main.Closed += (s, e) => { closing = true; Close(); };
        }

        public bool IsLoggedIn { get; private set; }

        public string AccessToken { get; private set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (closing)
                return;
            e.Cancel = true;
            Hide();
        }
    }
}
