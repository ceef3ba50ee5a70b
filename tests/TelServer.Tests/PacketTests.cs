/*
 * Exercises the packet classes on raw Encoding.Default bytes. RecvPacket is filled by copying
 * bytes straight into its DataBuffer and is then parsed up to a given byte length. SendPacket
 * accumulates text at BufferPos. The tests pin how the first field splits from the rest, how an
 * empty field is written, that a long state message goes past 512 bytes intact, and that Dispose
 * resets the position.
 */
using System.Text;
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    public class PacketTests
    {
        private static RecvPacket Received(string text)
        {
            RecvPacket packet = new RecvPacket();
            // The parsers are given text.Length, which equals the byte count only for single-byte
            // text such as these ASCII messages.
            byte[] bytes = Encoding.Default.GetBytes(text);
            bytes.CopyTo(packet.DataBuffer, 0);
            return packet;
        }

        [Fact]
        public void ClientMessageSplitsIntoCommandAndTrimmedFields()
        {
            string text = "LIB_LOGIN|10.0.0.5| agent1 |201";
            RecvPacket packet = Received(text);

            Assert.Equal("LIB_LOGIN", packet.GetCommand(text.Length));
            // Fields after the command are trimmed of surrounding spaces, so " agent1 " comes back
            // as agent1.
            Assert.Equal(new[] { "10.0.0.5", "agent1", "201" }, packet.GetParseData(text.Length));
        }

        [Fact]
        public void MessageWithoutDelimiterHasNoCommand()
        {
            string text = "CMD_LOGIN";
            // With no '|' there is no command to cut off, and the call throws ArgumentException or
            // a type derived from it.
            Assert.ThrowsAny<System.ArgumentException>(() => Received(text).GetCommand(text.Length));
        }

        [Fact]
        public void SendPacketAppendsFieldsAndEmptyFieldWritesOneByte()
        {
            using (SendPacket packet = new SendPacket())
            {
                packet.AddData("CMD_PICKUP|201|");
                // An empty string still writes one byte, a space, so the buffer ends in "| ".
                packet.AddData("");
                Assert.Equal("CMD_PICKUP|201| ", Encoding.Default.GetString(packet.DataBuffer, 0, packet.BufferPos));
            }
        }

        [Fact]
        public void StateMessageForManyClientsOutgrowsTheFirstBuffer()
        {
            StringBuilder state = new StringBuilder("1000\u001800\u0018");
            for (int i = 0; i < 20; i++)
                state.AppendFormat("agent{0}|{1}|0|Connected|External|0212345678|35|-9999||\u0018", i, 200 + i);

            SendPacket packet = new SendPacket();
            packet.AddData(state.ToString());

            Assert.True(packet.BufferPos > 512);
            Assert.Equal(state.ToString(), Encoding.Default.GetString(packet.DataBuffer, 0, packet.BufferPos));

            packet.Dispose();
            // Dispose sets BufferPos back to zero, which is why this test disposes by hand instead
            // of in a using block.
            Assert.Equal(0, packet.BufferPos);
        }
    }
}
