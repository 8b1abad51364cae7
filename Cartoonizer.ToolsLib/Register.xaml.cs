using System.Diagnostics;
using System.Windows;

namespace Cartoonizer.ToolsLib
{
    /// <summary>Takes a registration key for the running program's licence (Licence.Current).</summary>
    public partial class Register : Window
    {
        public Register() : this(null)
        {
        }

        public Register(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            lblState.Text = Licence.Current.State == LicenceState.Expired
                ? "Your trial period has expired. Please enter your registration key."
                : "You are using a trial version. Please enter your registration key.";
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (!Licence.Current.Register(txtKey.Text))
            {
                MessageBox.Show("The registration key is not valid.", "Register", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            MessageBox.Show("Thank you for registering.", "Register", MessageBoxButton.OK, MessageBoxImage.Information);
            DialogResult = true;
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Licence.Current.BuyNowUrl);
        }
    }
}
