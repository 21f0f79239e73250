// Stand-in for Spring.NET's Spring.Core (not served by any registry here).
// Reads <spring><context><resource uri="..."/></context></spring> into the list of resource uris.
using System.Configuration;
using System.Linq;
using System.Xml;

namespace Spring.Context.Support
{
    public class ContextHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section.ChildNodes.OfType<XmlElement>()
                .Where(e => e.LocalName == "resource")
                .Select(e => e.GetAttribute("uri"))
                .ToArray();
        }
    }
}
