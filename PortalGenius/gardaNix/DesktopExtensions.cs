using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using log4net;

namespace gardaNix
{
    /// <summary>
    /// The shared extension methods that only the desktop program calls.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// Opens the address in the user's default browser.
        /// </summary>
        public static void OpenInBrowser(this Uri uri)
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }

        /// <summary>
        /// The folder the assembly was loaded from.
        /// </summary>
        public static string DirectoryOfAssembly(Assembly assembly) => Path.GetDirectoryName(assembly.Location);

        /// <summary>
        /// Writes the settings the application runs with (folder, runtime, operating system, culture) to the log at
        /// info level.
        /// </summary>
        public static void LogApplicationSettings(this ILog log)
        {
            log.Info($"application folder: {AppContext.BaseDirectory}");
            log.Info($"runtime: {RuntimeInformation.FrameworkDescription} ({RuntimeInformation.ProcessArchitecture})");
            log.Info($"operating system: {RuntimeInformation.OSDescription}");
            log.Info($"culture: {CultureInfo.CurrentCulture.Name}, UI culture: {CultureInfo.CurrentUICulture.Name}");
        }

        /// <summary>
        /// True when the regular expression matches somewhere in the text (ignoring case).
        /// </summary>
        public static bool ContainsWithRegex(this string text, string pattern) =>
            Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);

        /// <summary>
        /// True when the text holds value, compared with the current culture's rules and the given options
        /// (e.g. CompareOptions.IgnoreCase).
        /// </summary>
        public static bool Contains(this string text, string value, CompareOptions options) =>
            CultureInfo.CurrentCulture.CompareInfo.IndexOf(text, value, options) >= 0;
    }
}
