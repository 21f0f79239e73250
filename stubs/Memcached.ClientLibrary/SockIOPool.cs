// Stand-in for the Memcached.ClientLibrary package (no registry here serves a .NET memcached client).
// Holds the memcached servers ("host:port") that MemcachedClient talks to; written from WelvaNo.Common.MemcacheHelper's calls.
using System.Linq;
using System.Net;

namespace Memcached.ClientLibrary
{
    public class SockIOPool
    {
        private static readonly SockIOPool instance = new SockIOPool();
        private string[] servers;

        public static SockIOPool GetInstance()
        {
            return instance;
        }

        /// <summary>The servers as endpoints, once Initialize has read them.</summary>
        public DnsEndPoint[] EndPoints { get; private set; }

        public void SetServers(string[] servers)
        {
            this.servers = servers;
        }

        public void Initialize()
        {
            EndPoints = servers.Select(s => s.Trim().Split(':')).Select(s => new DnsEndPoint(s[0], int.Parse(s[1]))).ToArray();
        }
    }
}
