using System.IO;
using Cartoonizer.ToolsLib;
using AForge.Imaging.Filters;
using System.Windows.Controls;
using System.Windows;
using Point = System.Windows.Point;
using Cartoonizer.ToolsLib.Constants;
using Odyssey;
using System.Windows.Threading;
using Cartoonizer;
using System.Drawing;
using Cartoonizer.ToolsLib.Entities;
using Facebook;
using Odyssey.Exceptions;

namespace FXCartoonizer
{
    #region CartoonizeHelper
    public partial class CartoonizeHelper
    {
        #region General
        /// <summary>
        /// Picks the overlay by number: below 100 from the colour-effect set, 100 to 199 from the
        /// photo-filter set.
        /// </summary>
        public static Bitmap GetImae(int p)
        {
            var d = Path.GetDirectoryName(typeof(CartoonizeHelper).Assembly.Location) + @"\Masks";

            if (p < 100)
            {
                d += @"\ColorEffects\";
            }
            else if (p < 200)
            {
                d += @"\InstagramEffects\";
                // Each set is numbered from zero on disk, so 105 loads
                // InstagramEffects\effect_5.png.
                p = p - 100;
            }

            d = d + @"effect_" + p.ToString() + ".png";
            // Throws if the file is missing; the caller must dispose the returned bitmap.
            Bitmap bitmap = new Bitmap(d);

            return bitmap;
        }
        public static string path
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                }
                return _path;
            }
        }
        #endregion
    }
    #endregion
    #region PeronalSegmentFilter
    #endregion
}
