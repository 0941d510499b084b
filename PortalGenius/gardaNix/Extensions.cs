/*
 * Gathers general helpers used across the products: error logging, reflection-based property
 * copying and comparison, Unix time conversion, SecureString conversion, JSON and text checks, AES
 * decryption, and list and Uri helpers. Compare and GetHashCodeOnProperties both read values
 * through PropertyValues and judge them with ValueComparer, so two objects that Compare equal also
 * get the same hash. The methods keep no state between calls.
 */
using System.Collections;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace gardaNix
{
    /// <summary>
    /// Shared extension methods of the gardaNix products.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// Logs at error level with the message as the text and the whole exception attached, so
        /// the stack trace reaches the log too.
        /// </summary>
        public static void Exception(this ILog log, Exception ex) => log.Error(ex.Message, ex);

        /// <summary>
        /// Copies every readable property of the source to the writable property of the target with the same name and an
        /// assignable type; properties named in excludedPropertyNames are left alone.
        /// </summary>
        public static void CopyProperties<TS, TT>(this TS source, TT target, bool ignoreCase = false, bool skipNullValues = false, params string[] excludedPropertyNames)
        {
            // ignoreCase also governs the exclusion list, so with it "Name" excludes a property
            // called "name".
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var excluded = excludedPropertyNames ?? Array.Empty<string>();
            // Only public instance properties with a public setter and no index parameters can
            // receive values; the runtime type is read, so properties declared on a derived target
            // count too.
            var targetProperties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanWrite && x.SetMethod.IsPublic && x.GetIndexParameters().Length == 0).ToList();
            foreach (var sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanRead && x.GetIndexParameters().Length == 0))
            {
                if (excluded.Any(x => string.Equals(x, sourceProperty.Name, comparison))) continue;
                // With ignoreCase, when two target properties differ only in case, the first one
                // reflection returns wins.
                var targetProperty = targetProperties.FirstOrDefault(x => string.Equals(x.Name, sourceProperty.Name, comparison));
                // The type check lets a wider target take a value, e.g. an int source into an int?
                // or object target, but not an int? source into an int target.
                if (targetProperty == null || !targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType)) continue;
                var value = sourceProperty.GetValue(source);
                // skipNullValues keeps existing target values where the source holds null;
                // otherwise null overwrites them.
                if (value == null && skipNullValues) continue;
                targetProperty.SetValue(target, value);
            }
        }

        /// <summary>
        /// Gives a DateTime of kind Utc; e.g. 0 gives 1970-01-01 00:00 UTC and 1000 one second
        /// later.
        /// </summary>
        public static DateTime TimeStampAsDateTime(this long epochMilliseconds) => DateTimeOffset.FromUnixTimeMilliseconds(epochMilliseconds).UtcDateTime;

        /// <summary>
        /// ToUniversalTime takes a DateTime of kind Unspecified as local time, so the same
        /// wall-clock value gives different numbers on machines in different time zones.
        /// </summary>
        public static long TimeStampInMilliseconds(this DateTime dateTime) => new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeMilliseconds();

        /// <summary>
        /// With allowNull a null string gives null, otherwise an empty SecureString; trim removes surrounding white space first.
        /// </summary>
        public static SecureString ToSecureString(this string value, bool allowNull = false, bool trim = false)
        {
            if (value == null && allowNull) return null;
            var secure = new SecureString();
            // A null value without allowNull goes through as empty text, so the result is an empty
            // SecureString rather than an exception.
            foreach (var c in trim ? (value ?? string.Empty).Trim() : value ?? string.Empty) secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToUnsecureString(this SecureString value, bool allowNull = false, bool trim = false)
        {
            if (value == null) return allowNull ? null : string.Empty;
            // The secret is copied into an unmanaged Unicode buffer; the finally block zeroes and
            // frees that buffer even when reading it throws.
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                var text = Marshal.PtrToStringUni(pointer);
                return trim ? text.Trim() : text;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        /// <summary>
        /// Any text JToken.Parse accepts counts, including a bare number or a quoted string;
        /// malformed text gives false through the catch.
        /// </summary>
        public static bool IsValidJson(this string text)
        {
            try
            {
                JToken.Parse(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the text is JSON that deserialises into T.
        /// </summary>
        public static bool IsValidJson<T>(this string text)
        {
            try
            {
                // A literal null in the JSON deserialises to null and so gives false, as does text
                // that does not fit T.
                return JsonConvert.DeserializeObject<T>(text) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Null or empty text gives false; extraAllowed widens the set, e.g. "ab-c".IsAlpha('-') is
        /// true while "ab-c".IsAlpha() is false.
        /// </summary>
        public static bool IsAlpha(this string text, params char[] extraAllowed) => !string.IsNullOrEmpty(text) && text.All(c => char.IsLetter(c) || extraAllowed.Contains(c));

        public static bool IsAlphaNumeric(this string text, params char[] extraAllowed) => !string.IsNullOrEmpty(text) && text.All(c => char.IsLetterOrDigit(c) || extraAllowed.Contains(c));

        /// <summary>
        /// char.IsDigit accepts decimal digits of any script, not only 0 to 9; null or empty text
        /// gives false.
        /// </summary>
        public static bool IsNumeric(string text) => !string.IsNullOrEmpty(text) && text.All(char.IsDigit);

        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>
        /// MailAddress also parses forms with a display name in angle brackets or with surrounding
        /// spaces; requiring Address to equal the whole text makes those give false.
        /// </summary>
        public static bool IsValidEmail(this string text) => MailAddress.TryCreate(text, out var address) && address.Address == text;

        /// <summary>
        /// Decrypts text made of the base64 of a 16-byte IV followed by AES-CBC cipher bytes, with the AES key derived from the
        /// given key text.
        /// </summary>
        public static string Decrypt(this string cipherText, string key)
        {
            // The first 16 decoded bytes are the IV and the rest are the cipher bytes; decoded
            // data shorter than 16 bytes makes AsSpan throw.
            var data = Convert.FromBase64String(cipherText);
            using var aes = Aes.Create();
            // The key text is hashed with SHA-256 to 32 bytes, so AES always runs with a 256-bit
            // key whatever the key text's length.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            // DecryptCbc removes PKCS7 padding by default, so a wrong key or damaged data usually
            // ends in a CryptographicException.
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }

        public static void RemoveItems<T>(this List<T> list, IEnumerable<T> itemsToRemove)
        {
            // itemsToRemove is copied first, so it may be the list itself or a query over it;
            // List.Remove drops only the first equal element, so each entry removes one
            // occurrence.
            foreach (var item in itemsToRemove.ToList()) list.Remove(item);
        }

        /// <summary>
        /// Same address, ignoring case and a trailing slash; false when either is null.
        /// </summary>
        public static bool IsEqual(this Uri uri, Uri other) =>
            uri != null && other != null && string.Equals(uri.ToString().TrimEnd('/'), other.ToString().TrimEnd('/'), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// An http address comes back as a new https Uri; any other comes back as the same instance.
        /// </summary>
        public static Uri RewriteUriToSecureHttps(this Uri uri)
        {
            // Only the http scheme is rewritten; https, file and other schemes come back
            // unchanged.
            if (uri.Scheme != Uri.UriSchemeHttp) return uri;
            return new UriBuilder(uri) { Scheme = Uri.UriSchemeHttps, Port = uri.IsDefaultPort ? -1 : uri.Port }.Uri;
        }

        /// <summary>
        /// Equal when every public property holds an equal value (collections compared item by item).
        /// </summary>
        public static bool Compare<T>(this T x, T y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Values are lined up in the order reflection lists the properties of each object's
            // runtime type.
            return PropertyValues(x).SequenceEqual(PropertyValues(y), ValueComparer.Instance);
        }

        public static int GetHashCodeOnProperties<T>(this T obj)
        {
            var hash = new HashCode();
            // Each value's hash comes from ValueComparer, so collections hash by their items,
            // which keeps the result consistent with Compare.
            foreach (var value in PropertyValues(obj)) hash.Add(ValueComparer.Instance.GetHashCode(value));
            return hash.ToHashCode();
        }

        /// <summary>
        /// Strips trailing characters that are neither a letter, a digit nor '/', e.g. "path/x?!"
        /// gives "path/x" and "a/.." gives "a/"; text made only of such characters becomes empty.
        /// </summary>
        public static string RemoveSpecialCharacterAtTheEndFromString(string text)
        {
            while (text.Length > 0 && !char.IsLetterOrDigit(text[^1]) && text[^1] != '/') text = text[..^1];
            return text;
        }

        private static IEnumerable<object> PropertyValues(object obj) =>
            obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).Select(p => p.GetValue(obj));

        /// <summary>
        /// Treats any IEnumerable other than string as a sequence compared item by item, recursing
        /// into nested collections; everything else goes to object.Equals.
        /// </summary>
        private class ValueComparer : IEqualityComparer<object>
        {
            public static readonly ValueComparer Instance = new();

            /// <summary>
            /// When only one side is a collection, object.Equals decides.
            /// </summary>
            public new bool Equals(object x, object y) =>
                x is IEnumerable a && y is IEnumerable b && x is not string ? a.Cast<object>().SequenceEqual(b.Cast<object>(), this) : object.Equals(x, y);

            /// <summary>
            /// For collections the hash folds the items as h*31+itemHash starting from 17, wrapping
            /// on overflow in an unchecked context; e.g. [1, 2] gives (17*31+1)*31+2 = 16370. Null
            /// gives 0.
            /// </summary>
            public int GetHashCode(object obj) =>
                obj is IEnumerable e && obj is not string ? e.Cast<object>().Aggregate(17, (h, v) => h * 31 + GetHashCode(v)) : obj?.GetHashCode() ?? 0;
        }
    }
}
