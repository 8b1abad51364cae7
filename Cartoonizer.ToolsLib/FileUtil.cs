using System;
using System.Globalization;

namespace Cartoonizer.ToolsLib
{
    public static class FileUtil
    {
        private static readonly string[] Units = { "Bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A file size for display, in steps of 1024: 1536 bytes with 2 decimals reads "1.5 KB".
        /// The value is rounded half away from zero to at most <paramref name="decimals"/> places
        /// and trailing zeros are dropped; a value that rounds up to 1024 moves to the next unit.
        /// </summary>
        public static string bytesToSize(long bytes, int decimals)
        {
            decimals = Math.Max(0, Math.Min(decimals, 15));
            if (bytes <= 0)
                return "0 " + Units[0];

            int unit = 0;
            double value = bytes;
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            value = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            if (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            string format = decimals == 0 ? "0" : "0." + new string('#', decimals);
            return value.ToString(format, CultureInfo.InvariantCulture) + " " + Units[unit];
        }
    }
}
