using System;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace MsgStuff
{
    /// <summary>
    /// Sends a text message to whatever program listens on a channel now: one named pipe per
    /// channel name. Fire-and-forget: with nobody listening the message is dropped after a short
    /// connect wait.
    /// </summary>
    public static class MsgSender
    {
        private const int ConnectTimeout = 200;

        public static void SendToChannel(string channel, string message)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", channel, PipeDirection.Out))
                {
                    pipe.Connect(ConnectTimeout);
                    byte[] bytes = Encoding.UTF8.GetBytes(message);
                    pipe.Write(bytes, 0, bytes.Length);
                    pipe.Flush();
                }
            }
            catch (TimeoutException)
            {
            }
            catch (IOException)
            {
            }
        }
    }
}
