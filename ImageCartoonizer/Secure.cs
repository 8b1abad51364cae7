using Cartoonizer.ToolsLib;
using ImageCartoonizer.Properties;

namespace ImageCartoonizer
{
    /// <summary>ImageCartoonizer's licence: the shared check under this product's registry key.</summary>
    public class Secure : Licence
    {
        public static Secure Instance { get; } = new Secure();

        private Secure() : base(@"Software\Cartoonizer\Protection", Settings.Default.BuyNowUrl)
        {
        }

        public ApplicationStat IsRegistered
        {
            get { return (ApplicationStat)State; }
            set { State = (LicenceState)value; }
        }

        /// <summary>Checks the given (decrypted) password and the trial under regKey.</summary>
        public ApplicationStat Algorithm(string pw, string regKey)
        {
            RegKey = regKey;
            return (ApplicationStat)Check(pw);
        }
    }
}
