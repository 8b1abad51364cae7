using System.Windows;

namespace PdfToWordConverter
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Must run before base.OnStartup, so before MainWindow opens.
            Secure.Instance.Algorithm();
            base.OnStartup(e);
        }
    }
}
