using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Cartoonizer.ToolsLib
{
    /// <summary>Licence states; every product's ApplicationStat has the same order.</summary>
    public enum LicenceState { Registered, Expired, Trial, TrialFirst }

    /// <summary>
    /// The licence check shared by every product: a trial counted from the first run, kept in the
    /// registry under the product's key, and a registration key verified against a public key.
    /// </summary>
    public class Licence
    {
        /// <summary>Days that a trial runs from the first run.</summary>
        public const int TrialDays = 30;

        // Public half of the signing key; the private half was never kept, so no key can be made here.
        private const string PublicKeyXml = "<RSAKeyValue><Modulus>0Oo8WBVMxTJ2j/u1qKuD+MotGL4qgGOrqM+WGFuoaZsTet4OfotNKcmOUMPqS2St1oPo2W8fISQvxX4ULHWovReTHSB1qY6jwlW0E61RXbDwei6FYYa0uwVD7ebwG2JYV4ztQ6QaDxvci4CoCHumPhW68oRkSXncHCG06ZsxIvMei4QBhQQoR/uz6jEGMi3kHyBuM/bW+xv18d5adb7xJKbgYMIZ3N8vkGFtPqRTRx6zS2lZdhSpceyvi+61uPVShlLSxwR9k7UQVRydyNZQKiVqNoymefIpOBajJon1MtQPfM/gPlX4AMXdTrbA5mVIrktwC05wzD4kXsWLgo9t2w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        // Secret for the stored password's encryption (24 characters: a TripleDES key as it is).
        private const string SecurityKey = "Cartoonizer#Licence@2013";

        // Unchecked counts as expired, so nothing is unlocked before the check has run.
        private LicenceState _state = LicenceState.Expired;

        /// <summary>The running program's licence (its Secure); the Register window uses it.</summary>
        public static Licence Current { get; private set; }

        /// <summary>Registry key under HKEY_CURRENT_USER that holds this product's record.</summary>
        public string RegKey { get; set; }

        public string BuyNowUrl { get; }

        public LicenceState State
        {
            get { return _state; }
            set { _state = value; Keep(); }
        }

        /// <summary>First run, last run and the password read by the last check.</summary>
        public DateTime InstallTime { get; private set; }
        public DateTime UseTime { get; private set; }
        public string Password { get; private set; }

        protected Licence(string regKey, string buyNowUrl)
        {
            RegKey = regKey;
            BuyNowUrl = buyNowUrl;
            Current = this;
        }

        /// <summary>Checks the password stored under RegKey (see Check(string)).</summary>
        public LicenceState Check()
        {
            string stored;
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegKey))
                stored = rk.GetValue("Password") as string;
            return Check(stored == null ? "" : Decrypt(stored, true));
        }

        /// <summary>
        /// Registered when the password is a valid key; otherwise the trial: the first run records
        /// its time and is TrialFirst, later runs are Trial until TrialDays have passed, then
        /// Expired. A clock set back before the last recorded use is Expired as well.
        /// </summary>
        public LicenceState Check(string password)
        {
            Password = password;
            LicenceState trial;
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegKey))
                trial = Trial(rk, DateTime.UtcNow);
            State = IsKey(password) ? LicenceState.Registered : trial;
            return State;
        }

        private LicenceState Trial(RegistryKey rk, DateTime now)
        {
            object install = rk.GetValue("InstallTime");
            if (install == null)
            {
                InstallTime = UseTime = now;
                rk.SetValue("InstallTime", ToText(now));
                rk.SetValue("UseTime", ToText(now));
                return LicenceState.TrialFirst;
            }
            DateTime installTime, useTime;
            // An unreadable record counts as tampered with.
            if (!TryRead(install, out installTime) || !TryRead(rk.GetValue("UseTime"), out useTime))
                return LicenceState.Expired;
            InstallTime = installTime;
            UseTime = useTime;
            if (now < useTime || now < installTime || now - installTime > TimeSpan.FromDays(TrialDays))
                return LicenceState.Expired;
            // Only a run inside the trial moves the last use on, so a clock set back stays caught.
            UseTime = now;
            rk.SetValue("UseTime", ToText(now));
            return LicenceState.Trial;
        }

        /// <summary>Stores a valid key encrypted and registers; a wrong or empty one changes nothing.</summary>
        public bool Register(string key)
        {
            key = (key ?? "").Trim();
            if (!IsKey(key))
                return false;
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegKey))
                rk.SetValue("Password", Encrypt(key, true));
            Password = key;
            State = LicenceState.Registered;
            return true;
        }

        /// <summary>A key is the base64 RSA (SHA-256) signature of this product's registry key name.</summary>
        private bool IsKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return false;
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKeyXml);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(RegKey), "SHA256", Convert.FromBase64String(key.Trim()));
                }
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>Called whenever the state changes, for a product that keeps its own record.</summary>
        protected virtual void Keep()
        {
        }

        private static string ToText(DateTime time)
        {
            return time.Ticks.ToString(CultureInfo.InvariantCulture);
        }

        private static bool TryRead(object value, out DateTime time)
        {
            long ticks;
            bool read = long.TryParse(value as string, NumberStyles.None, CultureInfo.InvariantCulture, out ticks)
                && ticks <= DateTime.MaxValue.Ticks;
            time = read ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.MinValue;
            return read;
        }

        /// <summary>TripleDES (ECB, PKCS7) of the text; with useHashing the key is the MD5 of the secret.</summary>
        public static string Encrypt(string text, bool useHashing)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (TripleDESCryptoServiceProvider des = CreateCipher(useHashing))
            using (ICryptoTransform transform = des.CreateEncryptor())
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>Reverses Encrypt; text that does not decrypt gives an empty string (no password).</summary>
        public static string Decrypt(string text, bool useHashing)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (TripleDESCryptoServiceProvider des = CreateCipher(useHashing))
                using (ICryptoTransform transform = des.CreateDecryptor())
                    return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
            catch (FormatException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        private static TripleDESCryptoServiceProvider CreateCipher(bool useHashing)
        {
            byte[] key = Encoding.UTF8.GetBytes(SecurityKey);
            if (useHashing)
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                    key = md5.ComputeHash(key);
            return new TripleDESCryptoServiceProvider { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        }
    }
}
