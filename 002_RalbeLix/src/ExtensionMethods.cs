/*
 * Adds a string-to-Color extension that parses HTML colour notation through
 * ColorTranslator.FromHtml.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RalbeLix
{
    public static class ExtensionMethods
    {
        public static Color FromHex(this string hex)
        {
            return ColorTranslator.FromHtml(hex);
        }
    }
}
