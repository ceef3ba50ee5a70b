namespace System.IO
{
    using System.Diagnostics.Contracts;

    public static class StreamHelpers
    {
        /// <summary>
        /// Returns the whole content of a seekable stream from its start, whatever the current
        /// position. A non-seekable stream is read only from where it is, and the data read from
        /// it is consumed.
        /// </summary>
        public static byte[] GetBytes(this Stream stream)
        {
            Contract.Requires(stream != null);

            long originalPosition = 0;

            // The position is saved so it can be put back. The caller then sees the stream unmoved
            // even if copying throws.
            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    CopyStream(stream, memoryStream);
                    return memoryStream.ToArray();
                }
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }

        public static void CopyTo(this Stream input, Stream output)
        {
            Contract.Requires(input != null);
            Contract.Requires(output != null);

            CopyStream(input, output);
        }

        private static void CopyStream(Stream input, Stream output)
        {
            // A 32 KB buffer. A Read that returns 0 means the end of the stream, and shorter reads
            // are written exactly as received.
            var buffer = new byte[32 * 1024];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }
    }
}
