// Stand-in for Spring.NET's Spring.Core (not served by any registry here): the calls WelvaNo makes on a context.
using System;

namespace Spring.Context
{
    public interface IApplicationContext
    {
        /// <summary>The object that the definition with this id or name describes, its properties set.</summary>
        object GetObject(string name);

        /// <summary>The ids of the definitions whose type is the given type.</summary>
        string[] GetObjectNamesForType(Type type);
    }
}
