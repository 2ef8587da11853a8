// Stand-in for FishTank.exe, the fish tank companion program that the tray program starts and talks
// to; that program is not part of this code. This one only listens on the "fishtank" channel,
// writes each message it receives to standard output, and exits on "close".
using System;
using System.IO;
using System.IO.Pipes;

namespace FishTank
{
    static class Program
    {
        static void Main()
        {
            while (true)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream("fishtank", PipeDirection.In))
                using (StreamReader reader = new StreamReader(pipe))
                {
                    pipe.WaitForConnection();
                    string message = reader.ReadToEnd();
                    Console.WriteLine(message);
                    if (message == "close")
                        return;
                }
            }
        }
    }
}
