/*
 * Declares encryption and decryption over several input forms (Base64 strings, byte arrays, file
 * paths, streams and a Unicode string), each returning its result as a byte array.
 */
#region Using Directives
using System.IO;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface ICryptoService
    {
        #region Public Methods

        byte[] DecryptBase64String(string value);

        byte[] DecryptBytes(byte[] data);

        byte[] DecryptFile(string path);

        byte[] DecryptStream(Stream data);

        byte[] EncryptBase64String(string value);

        byte[] EncryptBytes(byte[] data);

        byte[] EncryptFile(string path);

        byte[] EncryptStream(Stream data);

        byte[] EncryptUnicodeString(string value);

        #endregion
    }
}
