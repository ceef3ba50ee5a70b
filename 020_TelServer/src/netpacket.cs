/*
 * Converts between packet bytes and text with the system default encoding, using the buffer and
 * BufferPos members inherited from Packet. RecvPacket reads bytesRead bytes from BufferPos and
 * splits the text at '|' into a leading command and trimmed fields. SendPacket appends encoded
 * strings at BufferPos and grows the array when needed, and Dispose rewinds it for reuse.
 */
using System;
using System.Text;

namespace TelServer
{
    public class RecvPacket : Packet
    {
        /// <summary>
        /// 수신 패킷의 Command 반환
        /// </summary>
        public string GetCommand(int bytesRead)
        {
            string DataBufferToString = System.Text.Encoding.Default.GetString(DataBuffer, BufferPos, bytesRead);
            int delimiterPos = DataBufferToString.IndexOf("|", 0);
            // "CALL|100|abc" yields "CALL". Without any '|', IndexOf gives -1 and Substring
            // throws.
            return DataBufferToString.Substring(0, delimiterPos);
        }

        /// <summary>
        /// 수신 패킷의 Data 배열반환
        /// </summary>
        public string[] GetParseData(int bytesRead)
        {
            string DataBufferToString = System.Text.Encoding.Default.GetString(DataBuffer, BufferPos, bytesRead);
            int delimiterPos = DataBufferToString.IndexOf("|", 0);
            // For "CALL| 100 |abc" this takes " 100 |abc", which splits and trims to "100" and
            // "abc". A trailing '|' adds an empty last field.
            string strData = DataBufferToString.Substring(delimiterPos + 1, DataBufferToString.Length - delimiterPos - 1);
            char[] delimiterChars = { '|'};
            string[] Data = strData.Split(delimiterChars);

            for(int i = 0; i < Data.Length; i++)
            {
                Data[i] = Data[i].Trim();
            }
            return Data;
        }

        public string GetOriginalData(int bytesRead)
        {
            return System.Text.Encoding.Default.GetString(DataBuffer, BufferPos, bytesRead);
        }
    }
    public class SendPacket : Packet, IDisposable
    {
        public void Dispose()
        {
            // Only the first 512 bytes are zeroed, and a grown array keeps its larger length.
            BufferPos = 0;
            Array.Clear(dataBuffer, 0, 512);
        }
        public void AddData(string data)
        {
            if(data.Length == 0)
            {
                // An empty string would add no bytes, so one space is written in its place.
                data = " ";
            }
            byte[] bytes = System.Text.Encoding.Default.GetBytes(data);
            // The buffer grows past its first 512 bytes when the data needs it, as the state
            // message to OCX clients does with several clients.
            if (BufferPos + bytes.Length > dataBuffer.Length)
            {
                // Grows to exactly the needed size: at BufferPos 500, a 30-byte string makes the
                // array 530 long.
                Array.Resize(ref dataBuffer, BufferPos + bytes.Length);
            }
            Array.Copy(bytes, 0, DataBuffer, BufferPos, bytes.Length);
            BufferPos += bytes.Length;
        }

    }
}
