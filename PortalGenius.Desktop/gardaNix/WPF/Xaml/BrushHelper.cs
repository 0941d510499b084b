using System.Windows.Media;

namespace gardaNix.WPF.Xaml
{
    /// <summary>
    /// Brushes from colour codes.
    /// </summary>
    public static class BrushHelper
    {
        /// <summary>
        /// A solid brush of the colour given as a hex code, e.g. "#81B844" (or "#AARRGGBB").
        /// </summary>
        public static SolidColorBrush HexCodeToSolidColorBrush(string hexCode)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hexCode));
        }
    }
}
