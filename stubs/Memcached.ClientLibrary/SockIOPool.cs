// Stand-in for the Memcached.ClientLibrary package (no registry here serves a .NET memcached client).
// Holds the memcached servers that MemcachedClient talks to; written from WelvaNo.Common.MemcacheHelper's calls.
namespace Memcached.ClientLibrary
{
    public class SockIOPool
    {
        private static readonly SockIOPool instance = new SockIOPool();

        public static SockIOPool GetInstance()
        {
            return instance;
        }

        public string[] Servers { get; private set; }

        public bool Initialized { get; private set; }

        public void SetServers(string[] servers)
        {
            Servers = servers;
        }

        public void Initialize()
        {
            Initialized = Servers != null && Servers.Length > 0;
        }
    }
}
