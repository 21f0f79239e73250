// Stand-in for the Memcached.ClientLibrary package (no registry here serves a .NET memcached client).
// Speaks the memcached text protocol (get, set, delete) to the servers of SockIOPool; values are kept as UTF-8 text.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Memcached.ClientLibrary
{
    public class MemcachedClient
    {
        public object Get(string key)
        {
            byte[] value;
            Send(key, "get " + key + "\r\n", null, out value);
            // Every value comes back as a UTF-8 string, whatever type was stored, whereas the real
            // client reads the flags it wrote and gives back the stored type, deserializing
            // objects.
            return value == null ? null : Encoding.UTF8.GetString(value);
        }

        public bool Set(string key, object value)
        {
            return Store(key, value, 0);
        }

        public bool Set(string key, object value, DateTime expiry)
        {
            int seconds = (int)Math.Ceiling((expiry - DateTime.Now).TotalSeconds);
            return Store(key, value, Math.Max(seconds, 1));
        }

        public bool Delete(string key)
        {
            byte[] value;
            return Send(key, "delete " + key + "\r\n", null, out value) == "DELETED";
        }

        private bool Store(string key, object value, int exptime)
        {
            // The stored value is the ToString text of the object, with flags 0, so its type is
            // lost, whereas the real client serializes the object.
            byte[] data = Encoding.UTF8.GetBytes(Convert.ToString(value));
            byte[] reply;
            return Send(key, "set " + key + " 0 " + exptime + " " + data.Length + "\r\n", data, out reply) == "STORED";
        }

        private string Send(string key, string command, byte[] data, out byte[] value)
        {
            DnsEndPoint[] servers = SockIOPool.GetInstance().EndPoints;
            DnsEndPoint server = servers[(key.GetHashCode() & int.MaxValue) % servers.Length];
            // Each call opens and closes its own TCP connection, whereas the real client takes
            // sockets from the pool that SockIOPool keeps.
            using (TcpClient client = new TcpClient(server.Host, server.Port))
            using (NetworkStream stream = client.GetStream())
            {
                byte[] head = Encoding.UTF8.GetBytes(command);
                stream.Write(head, 0, head.Length);
                if (data != null)
                {
                    stream.Write(data, 0, data.Length);
                    stream.Write(new byte[] { 13, 10 }, 0, 2);
                }
                string line = ReadLine(stream);
                value = null;
                if (line.StartsWith("VALUE "))
                {
                    int length = int.Parse(line.Split(' ')[3]);
                    value = new byte[length + 2];
                    for (int read = 0; read < value.Length; )
                    {
                        int n = stream.Read(value, read, value.Length - read);
                        if (n == 0) throw new IOException("memcached closed the connection");
                        read += n;
                    }
                    Array.Resize(ref value, length);
                }
                return line;
            }
        }

        private static string ReadLine(Stream stream)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r') line.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }
    }
}
