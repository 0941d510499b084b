/*
 * Protects strings with Windows DPAPI for the current user, using a fixed extra entropy, and
 * stores the UTF-16 ciphertext as Base64 text. Only the same Windows user with the same entropy
 * can read the values back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace gardaNix.PortalGenius.Library.Services
{
    public class EncryptionHelper
    {
        #region Methods

        /// <summary>
        /// The same entropy bytes must be passed to Protect and Unprotect; changing them makes
        /// every previously stored value decrypt to an empty string.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes(@"ENTROPY_PLACEHOLDER");

        public static string EncryptString(string input)
        {
            // Null or empty input gives null, not an encrypted empty string.
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            byte[] encryptedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(input), entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        public static string DecryptString(string encryptedData)
        {
            if (string.IsNullOrEmpty(encryptedData))
            {
                return null;
            }

            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), entropy, DataProtectionScope.CurrentUser);

                return Encoding.Unicode.GetString(decryptedData);
            }
            catch
            {
                // Any failure, such as invalid Base64, another user or a different entropy, yields
                // empty rather than throwing, which is distinct from the null returned for empty
                // input.
                return string.Empty;
            }
        }

        #endregion
    }
}
