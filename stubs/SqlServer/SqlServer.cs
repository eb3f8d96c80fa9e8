// Stand-in for the SQL Server: enough TDS 7.4 on 127.0.0.1:1433 to sign in (unchecked) and call a
// procedure; each call is recorded and printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public class Server
    {
        public List<string> Calls = new List<string>();

        public Server()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    NetworkStream stream = listener.AcceptTcpClient().GetStream();
                    new Thread(() => Serve(stream)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        // A message is one packet: 8-byte header (type, status, length), then the body.
        void Serve(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    byte[] header = new byte[8];
                    stream.ReadExactly(header);
                    byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                    stream.ReadExactly(body);
                    // Pre-login: no encryption. Login: collation, login ack, done.
                    byte[] reply = Convert.FromHexString(header[0] == 0x12 ? "00000B00060100110001FF0E000000000002"
                        : header[0] == 0x10 ? "E3080007050904D0003400AD0A000174000004000E000000FD000000000000000000000000"
                        : Call(body));
                    stream.Write(new byte[] { 4, 1, (byte)(reply.Length + 8 >> 8), (byte)(reply.Length + 8), 0, 0, 1, 0 });
                    stream.Write(reply);
                }
            }
            catch (IOException)
            {
            }
        }

        // Headers, name, flags, then each parameter: name, status, type, size, collation, value.
        string Call(byte[] body)
        {
            int at = BitConverter.ToInt32(body, 0);
            int count = BitConverter.ToUInt16(body, at);
            string line = Encoding.Unicode.GetString(body, at + 2, count * 2);
            for (at += 4 + count * 2; at < body.Length; at += 2 + count)
            {
                count = body[at];
                line += " " + Encoding.Unicode.GetString(body, at + 1, count * 2) + "=";
                at += 10 + count * 2;
                count = BitConverter.ToUInt16(body, at) % 0xFFFF;
                // Each value is read as code page 1252 text whatever its declared type, whereas
                // SQL Server decodes a value according to that type.
                line += Encoding.GetEncoding(1252).GetString(body, at + 2, count);
            }
            Console.WriteLine(line);
            lock (Calls)
            {
                Calls.Add(line);
            }
            // Every call gets the same fixed reply, whatever procedure or values were sent, unlike
            // SQL Server, which runs the procedure and answers with its results.
            return "FE1000E0000100000000000000";
        }

        static void Main()
        {
            new Server();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
