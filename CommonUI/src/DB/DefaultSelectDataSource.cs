/*
 * Exposes one static lookup that passes a name to DataSource.GetConnection and returns its
 * string-keyed connection dictionary unchanged.
 */
using System.Collections.Generic;
using Veldavio;
using Cara;
using DataSource;

namespace CommonUI.DB
{
    public class DefaultSelectDataSource
    {
        public static Dictionary<string, InterfaceConnection> getConnection(string name)
        {
            return DataSource.DataSource.GetConnection(name);
        }
    }
}
