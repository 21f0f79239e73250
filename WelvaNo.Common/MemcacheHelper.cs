/*
 * Keeps one static memcached client: the static constructor splits the comma-separated
 * MemcachedServers setting, gives the list to the socket pool and initializes the pool before
 * building the client, so that setup runs before the first Get, Set or Delete.
 */
using System;
using System.Configuration;
using Memcached.ClientLibrary;

namespace WelvaNo.Common
{
    /// <summary>
    /// Memcached缓存帮助类，服务器地址来自配置文件appSettings的MemcachedServers
    /// </summary>
    public class MemcacheHelper
    {
        private static readonly MemcachedClient mc;

        static MemcacheHelper()
        {
            string[] serverlist = ConfigurationManager.AppSettings["MemcachedServers"].Split(',');
            SockIOPool pool = SockIOPool.GetInstance();
            pool.SetServers(serverlist);
            pool.Initialize();
            mc = new MemcachedClient();
        }

        public static object Get(string key)
        {
            return mc.Get(key);
        }

        public static bool Set(string key, object value)
        {
            // A null value deletes the key instead of storing null, and Set then returns Delete's
            // result.
            if (value == null)
            {
                return mc.Delete(key);
            }
            return mc.Set(key, value);
        }

        public static bool Set(string key, object value, DateTime time)
        {
            if (value == null)
            {
                return mc.Delete(key);
            }
            return mc.Set(key, value, time);
        }

        public static bool Delete(string key)
        {
            return mc.Delete(key);
        }
    }
}
