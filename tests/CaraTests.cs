/*
 * Runs Cara's connections and entities against tables that Db.Table drops and recreates, so each
 * test starts from known rows and nothing left by an earlier test. Person and Event map to the
 * people and events tables through their attributes. The tests go through the factory's registry,
 * statements with named placeholders, reads, paging, entity round trips and the conversion of
 * column values into typed properties.
 */
using System;
using System.Data;
using System.Linq;
using Cara;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Red is 0 and Blue is 1, so an events row may name the colour or give its number (see
    /// Set_MapsZeroDatesEnumsAndNullInts).
    /// </summary>
    public enum Colour { Red, Blue }

    [Cara.Attribute.TableName("people")]
    public class Person : Entity
    {
        [Cara.Attribute.Primary]
        public int id { get; set; }
        public string name { get; set; }
        public int age { get; set; }
        /// <summary>
        /// The people table has no nickname column; the round-trip test pushes a Person with one
        /// set.
        /// </summary>
        [Cara.Attribute.NotMapping]
        public string nickname { get; set; }
    }

    [Cara.Attribute.TableName("events")]
    public class Event : Entity
    {
        [Cara.Attribute.Primary]
        public int id { get; set; }
        public DateTime at { get; set; }
        public Colour colour { get; set; }
    }

    public class CaraTests
    {
        /// <summary>
        /// Three rows: Ada 36, Alan 41 and Grace with a null age, which the tests below count on.
        /// </summary>
        static InterfaceConnection People()
        {
            var conn = Db.Table("people", "id int primary key, name varchar(50), age int null");
            conn.Add("insert into people (id, name, age) values (1, 'Ada', 36), (2, 'Alan', 41), (3, 'Grace', null)");
            return conn;
        }

        [Fact]
        public void Registry_ReplacesAndFindsByName()
        {
            var first = ConnectionFactory.Create("registry", "127.0.0.1", "u", "p", 3306, "a");
            var second = ConnectionFactory.Create("registry", "127.0.0.1", "u", "p", 3306, "b", "MySQL");
            Assert.NotSame(first, second);
            Assert.Same(second, ConnectionFactory.Get("registry"));
            // The name is taken, so the registered connection comes back with catalog "b" and the
            // "c" here is ignored; a free name creates one with "c".
            Assert.Same(second, ConnectionFactory.CreateOrGet("registry", "127.0.0.1", "u", "p", 3306, "c"));
            Assert.Equal("c", ConnectionFactory.CreateOrGet("registry2", "127.0.0.1", "u", "p", 3306, "c").Catalog);
            // A type the factory does not know gives null and registers nothing under the name.
            Assert.Null(ConnectionFactory.Create("oracle", "127.0.0.1", "u", "p", 1521, "c", "oracle"));
            Assert.Null(ConnectionFactory.Get("oracle"));
        }

        [Fact]
        public void GetDefault_CreatesAPresetOnce()
        {
            // Creating a connection opens nothing, so the preset's address is never reached.
            var preset = ConnectionFactory.GetDefault("localhost");
            Assert.Equal("test", preset.Catalog);
            Assert.Same(preset, ConnectionFactory.GetDefault("localhost"));
            // Preset names match case-sensitively, so "Localhost" finds none.
            Assert.Null(ConnectionFactory.GetDefault("Localhost"));
        }

        [Fact]
        public void Writes_BindNamedPlaceholdersAndCountRows()
        {
            // Each name appears once, in order of first use, so the second ?id adds nothing;
            // arguments bind to this list by position.
            Assert.Equal(new[] { "id", "Name_1" }, Cara.common.getParamNames("select ?id, ?Name_1 from t where x=?id").ToArray());
            var conn = People();
            // ?v is used twice and takes one argument.
            Assert.Equal(1, conn.Add("insert into people (id, name, age) values (?id, ?v, ?v)", 4, "7"));
            // Row 4 holds "7" as its name and, converted by the server, 7 as its age.
            Assert.Equal("7", conn.GetScalar("select name from people where age=?age", 7));
            // id>2 matches rows 3 and 4, so two rows change.
            Assert.Equal(2, conn.Update("update people set age=?age where id>?id", 50, 2));
            Assert.Equal(1, conn.Delete("delete from people where id=?id", 1));
            // Id 2 exists: the failing insert returns 0 instead of throwing, and the server's
            // error text stays in Message.
            Assert.Equal(0, conn.Add("insert into people (id, name) values (?id, ?name)", 2, "duplicate key"));
            Assert.Contains("Duplicate entry", ((MySQLConnection)conn).Message);
        }

        [Fact]
        public void Reads_ReturnScalarRowsAndSets()
        {
            var conn = People();
            Assert.Equal(3L, Convert.ToInt64(conn.GetScalar("select count(*) from people")));
            Assert.Equal("Alan", conn.GetOne("select * from people where id=?id", 2)["name"]);
            // A query without rows gives null, not an empty row.
            Assert.Null(conn.GetOne("select * from people where id=?id", 99));
            Assert.Equal(new[] { "Alan", "Grace" }, conn.GetDataList("select name from people where id>?id order by id", 1).Select(r => r["name"]));
            Assert.Equal(2, conn.GetDataSet("select 1; select 2").Tables.Count);
            using (IDataReader reader = conn.GetReader("select name from people where id=?id", 3))
            {
                Assert.True(reader.Read());
                Assert.Equal("Grace", reader.GetString(0));
            }
        }

        [Fact]
        public void Paging_GivesRowsAndTotal_OrTheError()
        {
            var conn = People();
            // Only rows 2 and 3 pass id>1, so the limited page holds Alan alone while Item2 counts
            // both matches; Item3 is null on success.
            var sql = conn.GetPageSqlString("people", "id, name", "where id>?id", "order by id", "limit 1");
            var page = conn.GetPageDataList(sql, 1);
            Assert.Equal("Alan", page.Item1.Single()["name"]);
            Assert.Equal(2, page.Item2);
            Assert.Null(page.Item3);

            // A failing query gives no rows, -1 as the total and the server's error text.
            var failed = conn.GetPageDataList("select * from no_such_table");
            Assert.Null(failed.Item1);
            Assert.Equal(-1, failed.Item2);
            Assert.Contains("no_such_table", failed.Item3);
        }

        [Fact]
        public void Entity_RoundTrip_LeavesNotMappingOut()
        {
            var conn = People();
            // nickname has no column: the insert fails unless it is left out.
            Assert.Equal(1, new Person { id = 10, name = "Edsger", age = 72, nickname = "EWD", Connection = conn }.Push());
            var person = new Person { Connection = conn };
            person.Get(10);
            Assert.Equal("Edsger", person.name);
            person.age = 73;
            Assert.Equal(1, person.Update());
            Assert.Equal(73, conn.GetScalar("select age from people where id=10"));
            Assert.Equal(1, person.Remove());
            Assert.Null(conn.GetOne("select * from people where id=10"));
            // Reading a removed key leaves the object's Message set to the text below instead of
            // throwing.
            person.Get(10);
            Assert.Equal("未找到数据", person.Message);
        }

        [Fact]
        public void Remove_ResolvesTheTableAttribute_AndRefusesKeyZero()
        {
            var conn = People();
            // Only the key is set: the table comes from the TableName attribute and the row is
            // chosen by id.
            Assert.Equal(1, new Person { id = 2, Connection = conn }.Remove());
            Assert.Null(conn.GetOne("select * from people where id=2"));
            var zero = new Person { id = 0, Connection = conn };
            // Key 0 is refused with -1 and nothing is deleted, so the count stays at the two rows
            // left after removing id 2.
            Assert.Equal(-1, zero.Remove());
            Assert.Equal("主键值不能等于0", zero.Message);
            Assert.Equal(2L, Convert.ToInt64(conn.GetScalar("select count(*) from people")));
            // The refusal's Message is no column: the same object is pushed once its key is set.
            zero.id = 7;
            Assert.Equal(1, zero.Push());
            Assert.NotNull(conn.GetOne("select * from people where id=7"));
        }

        [Fact]
        public void Set_MapsZeroDatesEnumsAndNullInts()
        {
            var conn = Db.Table("events", "id int primary key, at datetime, colour varchar(10)");
            // Row 1 has a zero date and a colour by name, row 2 a real date and a colour by
            // number.
            conn.Add("insert into events values (1, '0000-00-00 00:00:00', 'Blue'), (2, '2024-05-06 07:08:09', '0')");
            var zero = conn.GetOne<Event>("select * from events where id=1");
            Assert.Equal(DateTime.MinValue, zero.at);
            Assert.Equal(Colour.Blue, zero.colour);
            var valid = conn.GetOne<Event>("select * from events where id=2");
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), valid.at);
            Assert.Equal(Colour.Red, valid.colour);
            // Grace's null age lands as 0 in the int property.
            Assert.Equal(0, People().GetOne<Person>("select * from people where id=3").age);
        }

        [Fact]
        public void TypedQueries_BuildEntities()
        {
            var conn = People();
            Assert.Equal("Ada", conn.GetOne<Person>("select * from people where id=?id", 1).name);
            Assert.Equal(new[] { 36, 41 }, conn.GetDataList<Person>("select * from people where age>?age order by id", 30).Select(p => p.age));
            // Empty column and where parts still build a query; limit 2 gives Ada and Alan while
            // the total counts all three rows.
            var page = conn.GetPageDataList<Person>(conn.GetPageSqlString("people", "", "", "order by id", "limit 2"));
            Assert.Equal(new[] { "Ada", "Alan" }, page.Item1.Select(p => p.name));
            Assert.Equal(3, page.Item2);
            var failed = conn.GetPageDataList<Person>("select * from no_such_table");
            Assert.Equal(-1, failed.Item2);
            Assert.Contains("no_such_table", failed.Item3);
        }
    }
}
