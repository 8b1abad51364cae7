using System.Configuration;

namespace PdfToWordConverter.Properties
{
    /// <summary>The addresses that the program opens in the browser.</summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://pdftowordconverter.example/home")]
        public string HomeUrl
        {
            get { return (string)this["HomeUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://pdftowordconverter.example/buynow")]
        public string BuyNowUrl
        {
            get { return (string)this["BuyNowUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://pdftowordconverter.example/support")]
        public string SupportUrl
        {
            get { return (string)this["SupportUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://pdftowordconverter.example/help")]
        public string HelpUrl
        {
            get { return (string)this["HelpUrl"]; }
        }
    }
}
