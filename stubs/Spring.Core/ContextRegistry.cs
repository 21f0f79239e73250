// Stand-in for Spring.NET's Spring.Core (not served by any registry here).
// The application's context, built once from the resources that the config section spring/context lists.
using System.Configuration;

namespace Spring.Context.Support
{
    public static class ContextRegistry
    {
        private static readonly object sync = new object();
        private static IApplicationContext context;

        public static IApplicationContext GetContext()
        {
            lock (sync)
            {
                if (context == null)
                {
                    string[] resources = (string[])ConfigurationManager.GetSection("spring/context");
                    if (resources == null)
                    {
                        throw new ConfigurationErrorsException("No spring/context section in the configuration file");
                    }
                    context = new XmlApplicationContext(resources);
                }
                return context;
            }
        }
    }
}
