using System.Collections.Generic;

namespace Cara
{
    /// <summary>
    /// Process-wide registry of connections keyed by Name; each call locks the list.
    /// </summary>
    public static class ConnectionPool
    {
        static List<InterfaceConnection> pool=new List<InterfaceConnection>();
        /// <summary>
        /// Returns null when no connection has that name.
        /// </summary>
        static internal InterfaceConnection Get(string name)
        {
            lock (pool) return pool.Find(c => c.Name == name);
        }
        static internal void Add(InterfaceConnection connection)
        {
            // Adding replaces any earlier entry with the same name, so names stay unique.
            lock (pool)
            {
                pool.RemoveAll(c => c.Name == connection.Name );
                pool.Add(connection);
            }
        }
    }
}
