using System.Configuration;

namespace CartoonArtBatch.Properties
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
        [DefaultSettingValue("https://cartoonartbatch.example/home")]
        public string HomeUrl
        {
            get { return (string)this["HomeUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/buynow")]
        public string BuyNowUrl
        {
            get { return (string)this["BuyNowUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/support")]
        public string SupportUrl
        {
            get { return (string)this["SupportUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/help")]
        public string HelpUrl
        {
            get { return (string)this["HelpUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/update")]
        public string UpdateUrl
        {
            get { return (string)this["UpdateUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/premium")]
        public string PremiumUrl
        {
            get { return (string)this["PremiumUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://cartoonartbatch.example/itoon")]
        public string itoonUrl
        {
            get { return (string)this["itoonUrl"]; }
        }
    }
}
