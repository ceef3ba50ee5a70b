/*
 * Every method works through a MemoryStream disposed after use. ToBytes(Stream) is how
 * CryptoService turns its streams into the arrays it encrypts or decrypts.
 */
namespace Valrozo.Serialization.Xml
{
    using System.IO;
    using System.Xml.Linq;

    /// <summary>
    /// Converts streams and documents to bytes and back for the data stores.
    /// </summary>
    internal static class BytesHelper
    {
        public static byte[] ToBytes(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                // CopyTo reads from the stream's current position, so a stream already partly read
                // gives only the rest.
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static byte[] ToBytes(XDocument document)
        {
            using (var memoryStream = new MemoryStream())
            {
                document.Save(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static XDocument ToXDocument(byte[] data)
        {
            using (var memoryStream = new MemoryStream(data))
            {
                // An array made by ToBytes(XDocument) loads back into an equal document.
                return XDocument.Load(memoryStream);
            }
        }
    }
}
