// Stand-in for SQL Server, which cannot be had here: it speaks the part of TDS 7.4 that Mono's
// SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches, attention) on 127.0.0.1 and
// hands the SQL to SQLite, one database file per database name given at login.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public class TdsServer
    {
        private readonly TcpListener listener;
        private readonly string folder;

        public TdsServer(int port, string folder)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>Usage: SqlServer.exe PORT FOLDER</summary>
        public static void Main(string[] args)
        {
            var server = new TdsServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("SQL Server-ersättaren lyssnar på 127.0.0.1:" + server.Port + ", databaser i " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                new Thread(() => new Session(client, folder).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>Writes tokens into TDS packets of at most 4096 bytes, header included.</summary>
    public class TdsWriter
    {
        private const int Payload = 4096 - 8;
        private readonly Stream stream;
        private readonly MemoryStream buffer = new MemoryStream();
        private byte packetId;

        public TdsWriter(Stream stream)
        {
            this.stream = stream;
        }

        public void Byte(int value)
        {
            buffer.WriteByte((byte)value);
        }

        public void Bytes(byte[] value)
        {
            buffer.Write(value, 0, value.Length);
        }

        public void UShort(int value)
        {
            Bytes(BitConverter.GetBytes((ushort)value));
        }

        public void Int(int value)
        {
            Bytes(BitConverter.GetBytes(value));
        }

        public void Long(long value)
        {
            Bytes(BitConverter.GetBytes(value));
        }

        /// <summary>A string with a one-byte count of UTF-16 characters.</summary>
        public void BVarChar(string value)
        {
            Byte(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void USVarChar(string value)
        {
            UShort(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>Sends the full packets; with endOfMessage also the rest, marked as the last, with all the rest unmarked.</summary>
        public void Send(bool endOfMessage, bool all = false)
        {
            byte[] data = buffer.ToArray();
            int offset = 0;
            do
            {
                int length = Math.Min(Payload, data.Length - offset);
                if (length < Payload && !endOfMessage && !all)
                {
                    break;
                }

                bool last = endOfMessage && offset + length == data.Length;
                var header = new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, ++packetId, 0 };
                stream.Write(header, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
            }
            while (offset < data.Length);

            buffer.SetLength(0);
            buffer.Write(data, offset, data.Length - offset);
            stream.Flush();
        }
    }
}
