// Stand-in for the network time servers the game asks (Encryption): a daytime (RFC 867) TCP server on this machine that answers its UTC clock.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TimeServer
{
    public static class DaytimeServer
    {
        static TcpListener listener;

        /// <summary>How many answers the server has given.</summary>
        public static int Answered { get; private set; }

        /// <summary>Starts the server once, on a free port of 127.0.0.1; returns its "host:port".</summary>
        public static string Start()
        {
            if (listener == null)
            {
                listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }
            return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>Each connection gets the clock as one line, then is closed, as the daytime protocol does.</summary>
        static void Serve()
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        byte[] answer = Encoding.ASCII.GetBytes(Answer(DateTime.UtcNow));
                        client.GetStream().Write(answer, 0, answer.Length);
                    }
                    Answered++;
                }
                catch (Exception e) when (e is SocketException || e is System.IO.IOException)
                {
                    // A client that left before its answer: the next one is served.
                }
            }
        }

        /// <summary>The reply form of the servers the game names: "JJJJJ YY-MM-DD HH:MM:SS TT L H msADV UTC(NIST) *", the
        /// modified Julian day, the date and time, then the daylight saving, leap second and health (0: healthy) flags.</summary>
        static string Answer(DateTime now)
        {
            int modifiedJulianDay = (int)(now.Date - new DateTime(1858, 11, 17)).TotalDays;
            return modifiedJulianDay + " " + now.ToString("yy-MM-dd HH:mm:ss") + " 00 0 0 50.0 UTC(NIST) *\n";
        }
    }
}
