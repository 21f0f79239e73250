// Stand-in for Spring.NET's Spring.Core (not served by any registry here).
// Object definitions from XML files: <object id|name="" type="" singleton="true|false"> with
// <property name="" ref=""/> children, set into public or private instance properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Spring.Context.Support
{
    public class XmlApplicationContext : IApplicationContext
    {
        private class ObjectDefinition
        {
            public Type Type;
            public bool Singleton;
            public List<KeyValuePair<string, string>> References = new List<KeyValuePair<string, string>>();
        }

        private readonly Dictionary<string, ObjectDefinition> definitions = new Dictionary<string, ObjectDefinition>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();

        public XmlApplicationContext(params string[] locations)
        {
            foreach (string location in locations)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ResolvePath(location));
                foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(x => x.LocalName == "object"))
                {
                    string name = e.HasAttribute("id") ? e.GetAttribute("id") : e.GetAttribute("name");
                    ObjectDefinition definition = new ObjectDefinition
                    {
                        Type = Type.GetType(e.GetAttribute("type"), true),
                        Singleton = e.GetAttribute("singleton") != "false"
                    };
                    foreach (XmlElement p in e.ChildNodes.OfType<XmlElement>().Where(x => x.LocalName == "property"))
                    {
                        // Only the ref attribute is read, whereas Spring.NET also accepts literal
                        // value attributes and nested object definitions for a property.
                        definition.References.Add(new KeyValuePair<string, string>(p.GetAttribute("name"), p.GetAttribute("ref")));
                    }
                    definitions[name] = definition;
                }
            }
        }

        private static string ResolvePath(string uri)
        {
            string path = uri.StartsWith("file://") ? uri.Substring("file://".Length) : uri;
            if (path.StartsWith("~"))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Substring(1).TrimStart('/', '\\'));
            }
            return path;
        }

        public object GetObject(string name)
        {
            ObjectDefinition definition;
            if (!definitions.TryGetValue(name, out definition))
            {
                // Spring.NET throws NoSuchObjectDefinitionException for an unknown name, whereas
                // this stub throws ArgumentException.
                throw new ArgumentException("No object named '" + name + "' is defined");
            }
            if (!definition.Singleton)
            {
                return Create(definition);
            }
            lock (singletons)
            {
                object instance;
                // Singletons are made on their first request here, whereas Spring.NET by default
                // creates them when the context starts.
                if (!singletons.TryGetValue(name, out instance))
                {
                    instance = Create(definition);
                    singletons[name] = instance;
                }
                return instance;
            }
        }

        public string[] GetObjectNamesForType(Type type)
        {
            // Only definitions of exactly this type match, whereas Spring.NET also returns the
            // names of subclasses and of implementers of an interface.
            return definitions.Where(d => d.Value.Type == type).Select(d => d.Key).ToArray();
        }

        private object Create(ObjectDefinition definition)
        {
            object instance = Activator.CreateInstance(definition.Type, true);
            foreach (KeyValuePair<string, string> reference in definition.References)
            {
                PropertyInfo property = null;
                for (Type t = definition.Type; property == null && t != null; t = t.BaseType)
                {
                    property = t.GetProperty(reference.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                }
                if (property == null)
                {
                    throw new MissingMemberException(definition.Type.FullName, reference.Key);
                }
                property.SetValue(instance, GetObject(reference.Value));
            }
            return instance;
        }
    }
}
