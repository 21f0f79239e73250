/*
 * Registers the default controller/action/id route at startup and frees the "dbSession" and
 * "dbContext" call-context slots at both the start and the end of each request, so objects left in
 * them by an earlier request are dropped.
 */
using System.Runtime.Remoting.Messaging;
using System.Web.Mvc;
using System.Web.Routing;
using Spring.Web.Mvc;

namespace WelvaNo.Web
{
    public class MvcApplication : SpringMvcApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }

        //Mono的线程池线程会保留上一个请求的CallContext，每个请求开始和结束时清掉数据会话与EF上下文，保证其在请求内唯一
        protected void Application_BeginRequest()
        {
            ClearDataSession();
        }

        protected void Application_EndRequest()
        {
            ClearDataSession();
        }

        private static void ClearDataSession()
        {
            // These names must match the keys the factories store under, as "dbContext" does in
            // DBContextFactory.
            CallContext.FreeNamedDataSlot("dbSession");
            CallContext.FreeNamedDataSlot("dbContext");
        }
    }
}
