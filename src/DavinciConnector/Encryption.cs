/*
 * Static crypto and encoding helpers. Encrypt and Decrypt use AES in CBC mode with PKCS7 padding,
 * taking the salt argument as the IV, so Decrypt needs the same key and salt that Encrypt was
 * given. The hash helpers return hex through ByteArrayToHexString: uppercase and without
 * separators, except that Encode lowercases its result. StringToByteArray parses that hex back
 * into bytes, and SecuredRandom fills a buffer from the platform's cryptographic generator.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Globalization;
using System.Text;

namespace DavinciConnector {

    public class Encryption {
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] salt) {
            byte[] encrypted;
            using (SymmetricAlgorithm algorithm = Aes.Create()) {
                algorithm.Mode = CipherMode.CBC;
                algorithm.Key = key;
                // The salt becomes the IV, so it must be 16 bytes (the AES block size), and the
                // key must be a valid AES key length.
                algorithm.IV = salt;
                algorithm.Padding = PaddingMode.PKCS7;

                ICryptoTransform transform = algorithm.CreateEncryptor();

                using (MemoryStream mStream = new MemoryStream())
                using (CryptoStream cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Write)) {
                    cStream.Write(data, 0, data.Length);
                    // FlushFinalBlock writes the padded last block; reading mStream before it
                    // would leave out the final bytes.
                    cStream.FlushFinalBlock();
                    encrypted = mStream.ToArray();
                }
            }

            return encrypted;
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] salt) {
            byte[] decryptedData;

            using (SymmetricAlgorithm algorithm = Aes.Create()) {
                algorithm.Mode = CipherMode.CBC;
                algorithm.Key = key;
                algorithm.IV = salt;
                algorithm.Padding = PaddingMode.PKCS7;

                ICryptoTransform transform = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV);

                using (MemoryStream mStream = new MemoryStream(data))
                using (CryptoStream cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read)) {
                    // Reading through the CryptoStream decrypts and strips the padding; a
                    // mismatched key or salt makes the padding check fail at the end of the
                    // stream.
                    decryptedData = ReadFully(cStream);
                }
            }

            return decryptedData;
        }

        public static byte[] ReadFully(Stream input) {
            // Copies in 16 KB chunks until Read returns 0, so the input must reach its end; the
            // input stream itself is left open.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream()) {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        public static string Encode(string s) {
            // Hashes a fixed prefix joined to the input and lowercases the hex with en-US rules,
            // giving 40 lowercase hex characters.
            return sha1("ENCODE_SALT_PLACEHOLDER" + s).ToLower(new CultureInfo("en-US"));
        }

        public static string sha1(string s) {
            HashAlgorithm algorithm = new SHA1CryptoServiceProvider();
            return ByteArrayToHexString(algorithm.ComputeHash(Encoding.UTF8.GetBytes(s)));
        }

        public static string sha1WithSalt(string s, byte[] salt) {
            // PBKDF2 with 65536 iterations; the 16 derived bytes come out as 32 hex characters.
            Rfc2898DeriveBytes k2 = new Rfc2898DeriveBytes(s, salt, 65536);

            byte[] pbkdf2 = k2.GetBytes(16);
            return ByteArrayToHexString(pbkdf2);
        }

        public static string ByteArrayToHexString(byte[] ba) {
            // BitConverter gives "0A-FF" for bytes {0x0A, 0xFF}, and removing the dashes yields
            // "0AFF".
            string hex = System.BitConverter.ToString(ba);
            return hex.Replace("-", String.Empty);
        }

        public static byte[] SecuredRandom(int length) {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] random = new byte[length];
            rng.GetBytes(random);

            return random;
        }

        public static byte[] StringToByteArray(string hex) {
            // Two characters make one byte, so an odd-length string drops its last character; for
            // example "0AFF" gives {0x0A, 0xFF}.
            int len = hex.Length/2;
            byte[] arr = new byte[len];
            using (StringReader reader = new StringReader(hex)) {
                for (int i = 0; i < len; i++) {
                    // Each character pair is parsed in base 16; a non-hex character makes
                    // Convert.ToByte throw a FormatException.
                    arr[i] = Convert.ToByte(new string(new char[] { (char)reader.Read(), (char)reader.Read() }), 16);
                }
            }
            return arr;
        }

        /// <summary>
        /// Forwards to Utils.GetEpochTimestamp, which returns UTC milliseconds since 1970.
        /// </summary>
        [Obsolete]
        public static long GetEpochTimestamp() {
            return Utils.GetEpochTimestamp();
        }
    }
}
