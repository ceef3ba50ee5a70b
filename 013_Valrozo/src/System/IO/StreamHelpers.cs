using System.Diagnostics.Contracts;

namespace System.IO
{
    public static class StreamHelpers
    {
        public static void CopyTo(this Stream input, Stream output)
        {
            Contract.Requires(input != null);
            Contract.Requires(output != null);

            CopyStream(input, output);
        }

        public static byte[] GetBytes(this Stream stream)
        {
            Contract.Requires(stream != null);

            // Non-seekable streams are read from where they are, and that data is consumed.
            long initialPosition = 0;
            if (stream.CanSeek)
            {
                initialPosition = stream.Position;
                // The copy starts at the beginning, and the finally block puts the caller's
                // position back even when reading fails.
                stream.Position = 0;
            }

            try
            {
                using (var ms = new MemoryStream())
                {
                    CopyStream(stream, ms);
                    return ms.ToArray();
                }
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = initialPosition;
                }
            }
        }

        private static void CopyStream(Stream input, Stream output)
        {
            // A 32 KB buffer. The loop ends when Read returns 0.
            var buffer = new byte[0x8000];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
    }
}
