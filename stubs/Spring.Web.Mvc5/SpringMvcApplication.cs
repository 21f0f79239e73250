// Stand-in for Spring.NET's Spring.Web.Mvc5 (not served by any registry here).
// The application class that Global.asax inherits: it hands controller creation to the Spring context.
using System.Web;
using System.Web.Mvc;

namespace Spring.Web.Mvc
{
    public class SpringMvcApplication : HttpApplication
    {
        private static readonly object sync = new object();
        private static bool installed;

        public override void Init()
        {
            base.Init();
            lock (sync)
            {
                if (!installed)
                {
                    ControllerBuilder.Current.SetControllerFactory(new SpringControllerFactory());
                    installed = true;
                }
            }
        }
    }
}
