using Cartoonizer.ToolsLib;
using PdfToWordConverter.Properties;

namespace PdfToWordConverter
{
    /// <summary>PdfToWordConverter's licence: the shared check under this product's registry key.</summary>
    public class Secure : Licence
    {
        public static Secure Instance { get; } = new Secure();

        private Secure() : base(@"Software\PdfToWordConverter\Protection", Settings.Default.BuyNowUrl)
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
