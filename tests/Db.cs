using Cara;
using Xunit;

// The tests share one database, its tables and the process-wide ConnectionPool.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The tests' own database on the local MariaDB (tests/setup.sql).
    /// </summary>
    static class Db
    {
        public static InterfaceConnection Connect()
        {
            return ConnectionFactory.Create("tests", "127.0.0.1", "cara", "cara", 3306, "cara_test");
        }

        /// <summary>
        /// Drops and creates the table, then returns the connection.
        /// </summary>
        public static InterfaceConnection Table(string name, string columns)
        {
            var conn = Connect();
            conn.Update("drop table if exists " + name);
            conn.Update("create table " + name + " (" + columns + ")");
            return conn;
        }
    }
}
