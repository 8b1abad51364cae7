using Cartoonizer.ToolsLib;
using FXCartoonizer.Properties;

namespace FXCartoonizer
{
    public enum ApplicationStat { Registered, Expired, Trial, TrialFirst };

    /// <summary>FXCartoonizer's licence: the shared check under this product's registry key.</summary>
    public class Secure : Licence
    {
        public static Secure Instance { get; } = new Secure();

        private Secure() : base(@"Software\FXCartoonizer\Protection", Settings.Default.BuyNowUrl)
        {
        }

        public ApplicationStat IsRegistered
        {
            get { return (ApplicationStat)State; }
            set { State = (LicenceState)value; }
        }

        public void Algorithm()
        {
            Check();
        }
    }
}
