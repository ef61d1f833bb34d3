/*
 * Reads and writes a profile's client values under a current-user registry subkey named by
 * RegistryLeaf. The cid is stored as plain text. The key is AES-CBC encrypted with a SHA-256 hash
 * of a password, and stored as base64 of the ciphertext followed by the IV. FromRegistry reverses
 * WriteValues and turns unreadable key data into a null Key instead of throwing.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace TelmeVik {
    /// <summary></summary>
    [SupportedOSPlatform("windows")]
    public class DcClientRegistryValues {
        /// <summary></summary>
        public const string CidRegistryName = "cid";

        /// <summary></summary>
        public const string KeyRegistryName = "K";

        /// <summary></summary>
        public string? Cid { get; }

        /// <summary></summary>
        public string? Key { get; }

        /// <summary></summary>
        public string? DebugCfgFile { get; }

        /// <summary></summary>
        public string? CfgUrl { get; }

        /// <summary></summary>
        public string? StorageDir { get; }

        /// <summary></summary>
        /// <param name="cid"></param>
        /// <param name="key"></param>
        /// <param name="debugCfgFile"></param>
        /// <param name="cfgUrl"></param>
        /// <param name="storageDir"></param>
        public DcClientRegistryValues(string? cid, string? key, string? debugCfgFile, string? cfgUrl, string? storageDir) {
            this.Cid = cid;
            this.Key = key;
            DebugCfgFile = debugCfgFile;
            this.CfgUrl = cfgUrl;
            this.StorageDir = storageDir;
        }

        /// <summary></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetEncryptionPassword(AppRuntimeModeInfo mode) {
            // The password ends with RegistryLeaf, so profiles sharing a leaf, like Registered and
            // Unregistered, derive the same AES key.
            return "REGISTRY_KEY_PASSWORD_PLACEHOLDER" + mode.RegistryLeaf;
        }

        /// <summary></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DcClientRegistryValues FromRegistry(AppRuntimeModeInfo mode) {
            using RegistryKey? registryKey = Registry.CurrentUser.OpenSubKey(mode.RegistryLeaf);
            // A missing subkey yields all five values null. An existing subkey instead yields
            // empty strings for any missing D, U or S value.
            if (registryKey == null) {
                return new DcClientRegistryValues(null, null, null, null, null);
            }
            // A missing or non-string cid value becomes null through the as cast.
            string? cid = registryKey.GetValue(CidRegistryName) as string;
            string? key = null;
            if (registryKey.GetValue(KeyRegistryName) is string encryptedKey) {
                try {
                    // Text that is not valid base64 throws FormatException, which is caught below.
                    byte[] data = Convert.FromBase64String(encryptedKey);
                    using Aes aes = Aes.Create();
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(GetEncryptionPassword(mode)));
                    // AES has a 128-bit block, so the IV takes 16 bytes.
                    int ivLength = aes.BlockSize / 8;
                    // Data of 16 bytes or fewer cannot hold ciphertext plus IV, and Key stays
                    // null.
                    if (data.Length > ivLength) {
                        // The IV is read from the last 16 bytes, matching the order WriteValues
                        // appends it in.
                        byte[] iv = data[^ivLength..];
                        // Bad padding, for example from a different password, throws
                        // CryptographicException, and Key becomes null.
                        byte[] plain = aes.DecryptCbc(data.AsSpan(0, data.Length - ivLength), iv);
                        key = Encoding.UTF8.GetString(plain);
                        Array.Clear(plain);
                    }
                } catch (FormatException) {
                    key = null;
                } catch (CryptographicException) {
                    key = null;
                }
            }

            string debugCfgFile = (string)registryKey.GetValue("D", string.Empty)!;
            string cfgUrl = (string)registryKey.GetValue("U", string.Empty)!;
            string storageDir = (string)registryKey.GetValue("S", string.Empty)!;
            return new DcClientRegistryValues(cid, key, debugCfgFile, cfgUrl, storageDir);
        }

        /// <summary></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteValues(string cid, string key, AppRuntimeModeInfo mode) {
            using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(mode.RegistryLeaf);
            // DeleteValue with false does not throw when a value is absent. This removes D and U
            // while keeping S.
            registryKey.DeleteValue("D", false);
            registryKey.DeleteValue("U", false);
            registryKey.SetValue(CidRegistryName, cid);
            string password = GetEncryptionPassword(mode);
            using Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password));
            byte[] plain = Encoding.UTF8.GetBytes(key);
            try {
                // Each new Aes instance creates a random IV, so repeated writes of one key give
                // different stored text.
                byte[] iv = aes.IV;
                // A 5-byte key pads to one 16-byte block, then the 16-byte IV is appended, giving
                // 32 bytes and 44 base64 characters.
                byte[] encrypted = aes.EncryptCbc(plain, iv).Concat(iv).ToArray();
                registryKey.SetValue(KeyRegistryName, Convert.ToBase64String(encrypted));
            } finally {
                // Clears the plaintext bytes even if encryption or the registry write throws.
                Array.Clear(plain);
            }
        }
    }
}
