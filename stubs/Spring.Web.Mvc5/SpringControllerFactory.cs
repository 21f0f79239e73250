// Stand-in for Spring.NET's Spring.Web.Mvc5 (not served by any registry here).
// Builds each controller from its object definition, so that its services and MsgModel are set.
using System;
using System.Web.Mvc;
using System.Web.Routing;
using Spring.Context;
using Spring.Context.Support;

namespace Spring.Web.Mvc
{
    public class SpringControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            if (controllerType != null)
            {
                IApplicationContext context = ContextRegistry.GetContext();
                string[] names = context.GetObjectNamesForType(controllerType);
                if (names.Length > 0)
                {
                    return (IController)context.GetObject(names[0]);
                }
            }
            return base.GetControllerInstance(requestContext, controllerType);
        }
    }
}
