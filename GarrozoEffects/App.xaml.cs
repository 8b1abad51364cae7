/*
 * Starts the WPF application only after running Algorithm on the shared Secure instance.
 */
using System.Windows;
using GarrozoEffects.Lic;
using System.Windows.Threading;
namespace GarrozoEffects
{
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            Secure sec = Secure.Instance;
            // Runs before base.OnStartup, so the base startup work waits for it.
            sec.Algorithm();
            base.OnStartup(e);
        }
    }
}
