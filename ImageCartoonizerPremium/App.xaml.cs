using System.Windows;

namespace ImageCartoonizerPremium
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The licence check runs before base.OnStartup, so before MainWindow opens.
            Secure.Instance.Algorithm();
            base.OnStartup(e);
        }
    }
}
