// Stand-in for the operator's MMS message centre (MMSC), a server that is not on this machine.
// It takes HTTP on 127.0.0.1 at the port given on its command line:
//   mono mmsc.exe PORT [FOLDER]
// Each POST whose body is an m-send-req of the WAP MMS encapsulation is kept in FOLDER
// ("received" when not given) as TRANSACTIONID.mms, and answered with an m-send-conf that carries
// the same transaction id and the status Ok; any other request gets 400. A request line that names
// a whole URL is served the same way, so it stands in for the WAP proxy too.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Mmsc
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string folder = args.Length > 1 ? args[1] : "received";
            Directory.CreateDirectory(folder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, Convert.ToInt32(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Serve(client.GetStream(), folder);
                }
            }
        }

        private static void Serve(NetworkStream stream, string folder)
        {
            string request = ReadLine(stream);
            int length = 0;
            string header;
            while ((header = ReadLine(stream)).Length > 0)
            {
                if (header.ToLower().StartsWith("content-length:"))
                    length = Convert.ToInt32(header.Substring(15).Trim());
                if (header.ToLower() == "expect: 100-continue")
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
            }
            byte[] body = new byte[length];
            int read = 0;
            int n;
            while (read < length && (n = stream.Read(body, read, length - read)) > 0)
                read += n;

            string status = "400 Bad Request";
            byte[] answer = Encoding.ASCII.GetBytes("Not an m-send-req");
            // X-Mms-Message-Type m-send-req, then X-Mms-Transaction-ID as a text-string.
            if (request.StartsWith("POST ") && read > 3 && body[0] == 0x8C && body[1] == 0x80 && body[2] == 0x98)
            {
                int end = Array.IndexOf(body, (byte)0, 3);
                string transactionId = Encoding.ASCII.GetString(body, 3, end - 3);
                File.WriteAllBytes(Path.Combine(folder, transactionId + ".mms"), body);
                MemoryStream conf = new MemoryStream();
                conf.Write(new byte[] { 0x8C, 0x81, 0x98 }, 0, 3);   // m-send-conf, Transaction-ID
                conf.Write(body, 3, end - 2);                       // the id and its NUL
                conf.Write(new byte[] { 0x8D, 0x90, 0x92, 0x80 }, 0, 4); // MMS-Version 1.0, Response-Status Ok
                answer = conf.ToArray();
                status = "200 OK";
            }
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/vnd.wap.mms-message\r\nContent-Length: "
                + answer.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, answer);
        }

        private static string ReadLine(NetworkStream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        private static void Write(NetworkStream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
