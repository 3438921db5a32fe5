/*
 * Reads database connection records from a data_source table through one static connection and
 * turns them into connection objects. GetConnection looks up a row by name and builds a read
 * ("slave") connection from its host and a write ("master") connection from its master column.
 * When master is empty, the read connection is reused for writes. The read and write helpers each
 * pick one entry from that dictionary, and AddConnection inserts a new row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Cara;

using System.Data;

namespace DataSource
{
	public class DataConnection
	{
		public string name { get; set; }
		public string host { get; set; }
		public string catalog { get; set; }
		public string master { get; set; }
		public DataConnection()
		{

		}
		public DataConnection(DataRow dr)
		{
			name = dr["name"].ToString();
			host = dr["host"].ToString();
			catalog = dr["catalog"].ToString();
			master = dr["master"].ToString();
		}
	}
	public class DataSource
	{
		/// <summary>
		/// Created once, when the class is first used; the host comes from the DataSourceHost app
		/// setting and falls back to a fixed address when that setting is absent.
		/// </summary>
		static private InterfaceConnection conn = ConnectionFactory.Create("mysql", ConfigurationManager.AppSettings["DataSourceHost"] ?? "203.0.113.10", "<db_user>", "<db_password>", 3306, "migrater", "mysql");

		public static IEnumerable<DataConnection> GetConnections()
		{
			// As an iterator, the query runs only when the caller starts enumerating.
			foreach (DataRow dr in conn.GetDataList("select name, host,catalog, master from data_source"))
			{
				yield return new DataConnection(dr);
			}
		}

		public static Dictionary<string, InterfaceConnection> GetConnection(string name)
		{
			string sql = "select * from data_source where name=?name";
			List<DataRow> rows = conn.GetDataList(sql, name);
			// No matching row and several matching rows both end in the null return below.
			if (rows.Count == 1)
			{
				DataRow dr = rows[0];
				InterfaceConnection master = null, slave = null;
				// int.Parse throws if the stored port is not numeric.
				slave = ConnectionFactory.Create("", dr["host"].ToString(),
				                                          dr["user"].ToString(), dr["password"].ToString(),
				                                          int.Parse(dr["port"].ToString()), dr["catalog"].ToString(), "mysql");

				// For example, a row with an empty master maps both keys to the same connection
				// object.
				if(dr["master"] != null && dr["master"].ToString() != "")
				{
					master = ConnectionFactory.Create("", dr["master"].ToString(),
				                                          dr["user"].ToString(), dr["password"].ToString(),
				                                          int.Parse(dr["port"].ToString()), dr["catalog"].ToString(), "mysql");
				}
				else
				{
					master = slave;
				}

				var connections = new Dictionary<string, InterfaceConnection>();
				connections.Add("master", master);
				connections.Add("slave", slave);
				return connections;
			}
			return null;
		}

		public static InterfaceConnection GetConnectionForRead(string name)
		{
			var dict = GetConnection(name);
			// Null here means the name matched no single row.
			if(dict != null && dict.Count > 0)
			{
				if(dict.ContainsKey("slave"))
				{
					return dict["slave"];
				}
			}
			return null;
		}

		public static InterfaceConnection GetConnectionForWrite(string name)
		{
			var dict = GetConnection(name);
			if(dict != null && dict.Count > 0)
			{
				if(dict.ContainsKey("master"))
				{
					return dict["master"];
				}
			}
			return null;
		}

		public static void AddConnection(string host, string user, string password, int port, string catalog)
		{
			if(conn != null)
			{
				// For example, host "DB1" with catalog "shop" gives "db1-shop", the name
				// GetConnection later looks up.
				string name = host.ToLower() + "-" + catalog;
				conn.Add("insert into data_source (name, host, user, password, port, catalog) values (?name, ?host, ?user, ?password, ?port, ?catalog)", name, host, user, password, port, catalog);
			}
		}
	}
}
