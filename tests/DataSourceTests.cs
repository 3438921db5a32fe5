/*
 * Checks CommonUI.DB's DataSource against its registry table data_source in the migrater catalog:
 * each test clears the rows for cara_test, adds one, and looks connections up by the row's name. A
 * row without a master gives one connection for reads and writes; a row with one gives a slave on
 * its own host and a master on the master's host.
 */
using System.Configuration;
using System.Linq;
using Cara;
using CommonUI.DB;
using Xunit;

namespace Tests
{
    public class DataSourceTests
    {
        /// <summary>
        /// The registry's own table, reached with the account that DataSource names.
        /// </summary>
        static InterfaceConnection Registry()
        {
            // DataSource reads its host once; never let it fall back to the address in the code.
            Assert.Equal("127.0.0.1", ConfigurationManager.AppSettings["DataSourceHost"]);
            // Create replaces whatever was registered as "registry", so the connection always
            // points at the migrater catalog.
            var conn = ConnectionFactory.Create("registry", "127.0.0.1", "<db_user>", "<db_password>", 3306, "migrater");
            // Clearing every cara_test row leaves no entry for "pair" or for names added by an
            // earlier test.
            conn.Delete("delete from data_source where catalog=?catalog", "cara_test");
            return conn;
        }

        static void AddPair()
        {
            // The master column names localhost, a second host for the same catalog, which the
            // pair tests see as the master's Host.
            Registry().Add("insert into data_source (name, host, user, password, port, catalog, master) values (?name, '127.0.0.1', 'cara', 'cara', 3306, 'cara_test', 'localhost')", "pair");
        }

        static void AssertQueries(InterfaceConnection conn, string host)
        {
            Assert.Equal(host, conn.Host);
            Assert.Equal("cara_test", conn.GetScalar("select database()"));
        }

        [Fact]
        public void AddConnection_RegistersLowercasedHostAndCatalog()
        {
            Registry();
            DataSource.DataSource.AddConnection("LocalHost", "cara", "cara", 3306, "cara_test");
            // The name is the lowercased host, a dash and the catalog, while the host column keeps
            // "LocalHost" and master stays empty.
            var added = DataSource.DataSource.GetConnections().Single(c => c.name == "localhost-cara_test");
            Assert.Equal("LocalHost", added.host);
            Assert.Equal("", added.master);
        }

        [Fact]
        public void GetConnection_WithoutMaster_WritesToTheSlave()
        {
            Registry();
            DataSource.DataSource.AddConnection("127.0.0.1", "cara", "cara", 3306, "cara_test");
            var pair = DataSource.DataSource.GetConnection("127.0.0.1-cara_test");
            // With no master both keys give the same connection object.
            Assert.Same(pair["slave"], pair["master"]);
            AssertQueries(pair["slave"], "127.0.0.1");
        }

        [Fact]
        public void GetConnection_WithMaster_GivesTwoHosts_ForReadAndForWrite()
        {
            AddPair();
            var pair = DataSource.DataSource.GetConnection("pair");
            AssertQueries(pair["slave"], "127.0.0.1");
            AssertQueries(pair["master"], "localhost");
            AssertQueries(DataSource.DataSource.GetConnectionForRead("pair"), "127.0.0.1");
            AssertQueries(DataSource.DataSource.GetConnectionForWrite("pair"), "localhost");
        }

        [Fact]
        public void MissingName_GivesNull()
        {
            Registry();
            Assert.Null(DataSource.DataSource.GetConnection("pair"));
            Assert.Null(DataSource.DataSource.GetConnectionForRead("pair"));
            Assert.Null(DataSource.DataSource.GetConnectionForWrite("pair"));
        }

        [Fact]
        public void DefaultSelectDataSource_HandsBackThePair()
        {
            AddPair();
            var pair = DefaultSelectDataSource.getConnection("pair");
            Assert.Equal("127.0.0.1", pair["slave"].Host);
            Assert.Equal("localhost", pair["master"].Host);
        }
    }
}
