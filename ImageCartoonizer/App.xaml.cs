using System.Data;
using System.Windows;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace ImageCartoonizer
{
    public partial class App : Application
    {

        protected override void OnStartup(StartupEventArgs e)
        {
            // данные реестра для проверки лицензии
            string RegKey = @"Software\Cartoonizer\Protection";

            Secure secure = Secure.Instance;
            secure.RegKey = RegKey; // ключ реестра, по которому будем получать пароль

            RegistryKey rk = Registry.CurrentUser;
            // CreateSubKey opens the key or creates it on first run, so a missing key is never
            // null here; only a missing value is.
            rk = rk.CreateSubKey(RegKey);

            string pw = (string)rk.GetValue("Password");
            if (pw != null)
                pw = Secure.Decrypt(pw, true); // расшифровывается пароль стандартным ключом
            else
                pw = ""; // ничего не найдено

            // With no stored password this checks an empty string.
            secure.IsRegistered = secure.Algorithm(pw, RegKey); // на основе пароля проверяется лицензия


            base.OnStartup(e);
        }
    }
}
