/*
 * Ties Person to the example_people table through its attributes, with id as the key, so a Person
 * that has its Connection set can be pushed, filled by key with Get, or built from query rows by
 * GetDataList<Person>.
 */
using System;
using Cara;

namespace Example
{
    [Cara.Attribute.TableName("example_people")]
    public class Person : Entity
    {
        [Cara.Attribute.Primary]
        public int id { get; set; }
        public string name { get; set; }
        public int age { get; set; }
    }

    /// <summary>
    /// Writes two people through Cara on the local MariaDB (the database and account that
    /// tests/setup.sql creates) and prints what it reads back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var conn = ConnectionFactory.Create("example", "127.0.0.1", "cara", "cara", 3306, "cara_test");
            conn.Update("create table if not exists example_people (id int primary key, name varchar(50), age int)");
            // Emptying the table first lets a rerun push ids 1 and 2 again without breaking the
            // primary key.
            conn.Delete("delete from example_people");

            new Person { id = 1, name = "Ada", age = 36, Connection = conn }.Push();
            new Person { id = 2, name = "Alan", age = 41, Connection = conn }.Push();

            var ada = new Person { Connection = conn };
            ada.Get(1);
            Console.WriteLine("Get(1): " + ada.name + ", " + ada.age);

            // ?age takes 30, so Ada (36) and Alan (41) come back as Person objects in id order.
            foreach (var p in conn.GetDataList<Person>("select * from example_people where age > ?age order by id", 30))
            {
                Console.WriteLine("GetDataList: " + p.id + " " + p.name + ", " + p.age);
            }
        }
    }
}
