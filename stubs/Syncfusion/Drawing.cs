// Stand-in for Syncfusion Drawing (not served by any registry): only the members PortalGenius calls.
// A plain RGB colour; XlsIO hands it to ClosedXML and DocIO to DocumentFormat.OpenXml.
using System.Globalization;

namespace Syncfusion.Drawing
{
    public readonly struct Color
    {
        Color(int red, int green, int blue)
        {
            R = (byte)red;
            G = (byte)green;
            B = (byte)blue;
        }

        internal byte R { get; }
        internal byte G { get; }
        internal byte B { get; }

        public static Color Black => new(0, 0, 0);
        public static Color Red => new(255, 0, 0);
        public static Color Green => new(0, 128, 0);
        public static Color Yellow => new(255, 255, 0);
        public static Color Orange => new(255, 165, 0);

        public static Color FromArgb(int red, int green, int blue) => new(red, green, blue);
    }

    public static class ColorTranslator
    {
        /// <summary>Reads an HTML colour of the form "#RRGGBB".</summary>
        public static Color FromHtml(string htmlColor)
        {
            int rgb = int.Parse(htmlColor.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
        }
    }
}
