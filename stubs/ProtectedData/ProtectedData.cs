// Stand-in for Windows DPAPI (System.Security.Cryptography.ProtectedData), which exists only on Windows: the two calls
// PortalGenius makes. It really encrypts (AES-GCM) with a random per-user key kept in the user's profile
// (~/.gardaNix/dpapi.key), the optional entropy bound in as associated data; only CurrentUser scope is offered.
using System.Text;

namespace System.Security.Cryptography
{
    public enum DataProtectionScope
    {
        CurrentUser
    }

    public static class ProtectedData
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static byte[] Protect(byte[] userData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            var nonce = RandomNumberGenerator.GetBytes(NonceSize);
            var result = new byte[NonceSize + TagSize + userData.Length];
            using var aes = new AesGcm(UserKey(), TagSize);
            aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize), optionalEntropy);
            nonce.CopyTo(result, 0);
            return result;
        }

        public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            var plain = new byte[encryptedData.Length - NonceSize - TagSize];
            using var aes = new AesGcm(UserKey(), TagSize);
            aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize), encryptedData.AsSpan(NonceSize, TagSize), plain, optionalEntropy);
            return plain;
        }

        private static byte[] UserKey()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gardaNix");
            var keyFile = Path.Combine(folder, "dpapi.key");
            if (!File.Exists(keyFile))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(keyFile, Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)), Encoding.ASCII);
                if (!OperatingSystem.IsWindows())
                    File.SetUnixFileMode(keyFile, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
            return Convert.FromBase64String(File.ReadAllText(keyFile));
        }
    }
}
