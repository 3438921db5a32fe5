/*
 * Builds named connections and registers each one in ConnectionPool, which drops any earlier entry
 * with the same name before adding. Create knows only the "mysql" type, matched ignoring case; any
 * other type returns null and registers nothing. GetDefault maps a fixed set of names to built-in
 * settings and reuses a pooled connection when one exists. CreateOrGet does the same
 * lookup-then-create for settings the caller supplies. All lookups match Name exactly.
 */
using System;

namespace Cara
{
    public static class ConnectionFactory
    {
        public static InterfaceConnection Create( string name , string host,string user,string password,int port,string catalog, string type = "mysql")
        {
            InterfaceConnection r=null;
            // ToLower lets "MySQL" and "mysql" select the same branch; a null type throws here.
            switch (type.ToLower())
            {
                case "mysql":
                    var m = new MySQLConnection( name,  host,  user,  password,  port,  catalog);
                    // Registering before returning lets later Get calls by this name find this
                    // object.
                    ConnectionPool.Add(m);
                    r = m;
                    break;
            }
            return r;
        }

        public static InterfaceConnection Get(string name)
        {
            return ConnectionPool.Get(name);
        }
		
		public static InterfaceConnection GetDefault(string name)
		{
			InterfaceConnection r=default(InterfaceConnection);
			// Names are matched exactly and case-sensitively; an unknown name falls through,
			// returns null and leaves the pool untouched.
			switch (name)
			{
				case "ixneren.cn":
					r=Get(name);
					if (r==null)
					{
						r=Create("ixneren.cn", "203.0.113.12", "root", "YOUR_PASSWORD", 8499, "portal2014","mysql");
					}
					break;
				case "localhost":
					r=Get(name);
					if (r==null)
					{
						r=Create("localhost", "localhost", "root", "YOUR_PASSWORD", 3306, "test","mysql");
					}
					break;
				case "forum":
					r=Get(name);
					if (r==null)
					{
						r=Create("forum", "203.0.113.8", "admin", "YOUR_PASSWORD", 3306, "dev","mysql");
					}
					break;
				case "mirenix.kehu":
					r=Get(name);
					if (r==null)
					{
						// This case leaves the type to its default, which is also "mysql".
						r=Create("mirenix.kehu", "192.168.1.10", "root", "YOUR_PASSWORD", 8499, "kehu");
					}
					break;
				case "storm146":
					r=Get(name);
					if (r==null)
					{
						r=Create("storm146","192.168.1.146","root","YOUR_PASSWORD",3306,"storm","mysql");
					}
					break;
                 case "storm145":
					r=Get(name);
					if (r==null)
					{
						r=Create("storm145","192.168.1.145","root","YOUR_PASSWORD",3306,"storm","mysql");
					}
					break;
				case "tbref":
					r=Get(name);
					if (r==null)
					{
						r=Create("tbref","203.0.113.197","root","YOUR_PASSWORD",8499,"refdb","mysql");
					}
					break;
				case "cloud31":
					r=Get(name);
					if (r==null)
					{
						r=Create("cloud31","192.168.1.31","root","YOUR_PASSWORD",8499,"rec","mysql");
					}
					break;
				case "specialsci":
					r=Get(name);
					if (r==null)
					{
						r=Create("specialsci","203.0.113.10","root","YOUR_PASSWORD",8499,"scidb","mysql");
					}
					break;
				case "oadds":
					r=Get(name);
					if (r==null)
					{
						r=Create("oadds","203.0.113.16","root","YOUR_PASSWORD",8499,"oadb","mysql");
					}
					break;
				case "local.12":
					r=Get(name);
					if (r==null)
					{
						r=Create("local.12","192.168.1.12","root","YOUR_PASSWORD",3306,"mysql","mysql");
					}
					break;
				case "wkw":
					r=Get(name);
					if (r==null)
					{
						r=Create("wkw","203.0.113.147","siteuser","YOUR_PASSWORD",3306,"sitedb","mysql");
					}
					break;
				case "usercenter":
					r=Get(name);
					if (r==null)
					{
						r=Create("usercenter","203.0.113.155","root","YOUR_PASSWORD",3306,"usercenter","mysql");
					}
					break;
			}
			return r;
		}

        /// <summary>
        /// When a connection of this name is already pooled, the given settings are ignored and the
        /// pooled object is returned as it is.
        /// </summary>
        public static InterfaceConnection CreateOrGet( string name , string host,string user,string password,int port,string catalog, string type = "mysql")
        {
            InterfaceConnection r = Get(name);
            if (r == null)
            {
                r = Create(name, host, user, password, port, catalog, type);
            }
            return r;
        }
    }
}
