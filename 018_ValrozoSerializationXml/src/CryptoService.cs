/*
 * Every public method ends in EncryptBytes or DecryptBytes after turning its input into a byte
 * array: Base64 text, file contents, a stream or a UTF-16 string. The key and IV fixed in the
 * constructor are used for each call, with a new Aes instance made every time.
 */
namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Symmetric (AES) encryption of data store parts. The key and the initialization vector are
    /// derived from the texts given to the constructor, so the same texts always give the same
    /// cipher.
    /// </summary>
    public class CryptoService : ICryptoService
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public CryptoService(string key, string iv)
        {
            Contract.Requires(!string.IsNullOrEmpty(key), "key is null or empty.");
            Contract.Requires(!string.IsNullOrEmpty(iv), "iv is null or empty.");

            using (var sha256 = SHA256.Create())
            using (var md5 = MD5.Create())
            {
                // SHA-256 always gives 32 bytes, so the key is an AES-256 key whatever the length
                // of the key text.
                this.key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
                // MD5 always gives 16 bytes, the AES block size an IV must have.
                this.iv = md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
            }
        }

        /// <summary>
        /// Returns the plain bytes, not a string.
        /// </summary>
        public byte[] DecryptBase64String(string value)
        {
            return DecryptBytes(Convert.FromBase64String(value));
        }

        public byte[] DecryptBytes(byte[] data)
        {
            Contract.Requires(data != null, "data is null.");

            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                // Aes.Create uses CBC with PKCS7 padding by default, so cipher lengths are
                // multiples of 16. Input of another length or with bad padding makes
                // TransformFinalBlock throw.
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] DecryptFile(string path)
        {
            return DecryptBytes(File.ReadAllBytes(path));
        }

        public byte[] DecryptStream(Stream data)
        {
            return DecryptBytes(BytesHelper.ToBytes(data));
        }

        /// <summary>
        /// The Base64 text is decoded to raw bytes before encryption, and the result is raw cipher
        /// bytes, not Base64.
        /// </summary>
        public byte[] EncryptBase64String(string value)
        {
            return EncryptBytes(Convert.FromBase64String(value));
        }

        public byte[] EncryptBytes(byte[] data)
        {
            Contract.Requires(data != null, "data is null.");

            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
            {
                // PKCS7 always adds padding: 20 bytes encrypt to 32, and exactly 16 bytes also
                // encrypt to 32.
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] EncryptFile(string path)
        {
            return EncryptBytes(File.ReadAllBytes(path));
        }

        public byte[] EncryptStream(Stream data)
        {
            return EncryptBytes(BytesHelper.ToBytes(data));
        }

        public byte[] EncryptUnicodeString(string value)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so "ab" becomes 4
            // bytes and 16 encrypted bytes.
            return EncryptBytes(Encoding.Unicode.GetBytes(value));
        }
    }
}
