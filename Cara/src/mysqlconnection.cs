/*
 * Runs SQL against one MySQL database through MySqlHelper, passing the connection string on each
 * call. Statements use ?name markers, and common.getParams binds positional arguments to them in
 * order of first appearance. The entity methods build insert, update and delete text from an
 * entity's key/value pairs and primary key; the string methods run the caller's SQL. Paged queries
 * expect two result sets, rows and then a count, in the form GetPageSqlString produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using MySql.Data.MySqlClient;
using Veldavio;
using Veldavio.Collection;

namespace Cara
{
    public class MySQLConnection : InterfaceConnection
    {
        public string Name { get; set; }
        public string Host { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public string Catalog { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        private string connectionStr
        {
            // Zero dates are allowed so rows holding "0000-00-00 00:00:00" can be read; Entity.Set
            // maps them to DateTime.MinValue.
            get { return "server=" + this.Host + ";user id=" + this.User + ";database=" + this.Catalog + ";password=" + this.Password + ";pooling=yes;port="+this.Port.ToString()+"; Allow Zero Datetime=true; CharSet=utf8; default command timeout=3600"; }
        }
        public MySQLConnection()
        {
        }
        public MySQLConnection(string name, string host, string user, string password, int port, string catalog)
        {
            this.Name = name;
            this.Host = host;
            this.User = user;
            this.Password = password;
            this.Port = port;
            this.Catalog = catalog;
            this.Type = "mysql";
        }
        /// <summary>
        /// Any error is reported as 0 rows affected, with its text in Message.
        /// </summary>
        private int executeNonQuery(string sql, params Object[] paramList)
        {
            
            
            try
            {
                return MySqlHelper.ExecuteNonQuery(connectionStr, sql, Cara.common.getParams(sql,paramList));
            }
            catch (System.Exception ex)
            {
				this.Message = ex.Message;
				return 0;
            }


        }
        private IDataReader executeReader(string sql, params Object[] paramList)
        {
            // MySqlHelper opens a connection for the reader that closes when the reader is
            // disposed, so the caller must dispose it.
            return MySqlHelper.ExecuteReader(connectionStr, sql,  Cara.common.getParams(sql,paramList) );
        }
        #region 接口方法
        public int Add(Entity entity)
        {
            // Add reads TableName directly without the attribute fallback; Entity.Push fills it
            // first.
            if (!entity.TableName.IsNotEmpty())
            {
                this.Message = "表名为空，不能执行";
                return -1;
            }
            string sql = "insert into `" + entity.TableName + "` set ";
            // Only mapped, non-null properties appear. For Id=null, Name="a" and table t, the text
            // is insert into `t` set name=?name. Errors here throw instead of landing in Message.
            var p = entity.GetKeysAndValues();
            sql += string.Join(",", p.Map(x => x.Key + "=?" + x.Key));
            // The pairs are enumerated again here in the same reflection order, so each marker in
            // the text has its parameter.
            var ps = p.Map(kv => new MySqlParameter("?" + kv.Key, kv.Value)).ToArray();
            

            return MySqlHelper.ExecuteNonQuery(connectionStr, sql, ps);
        }
        public int Add(string sql, params Object[] paramList)
        {
            return executeNonQuery(sql, paramList);
        }

        public int Delete(Entity entity)
        {
            string tablename = entity.GetTableName();
            if (tablename.IsEmpty())
            {
                this.Message = "表名为空，不能执行";
                return -1;
            }
            var p = entity.GetPrimaryAndValue();
            // GetPrimaryAndValue returns null when there is no key value or an Int32 key is 0.
            if (Veldavio.common.IsEmpty(p))
            {
                this.Message = "未获取主键和值";
                return -1;
            }
                
           
            

            return MySqlHelper.ExecuteNonQuery(
                connectionStr,
                "delete from `" + tablename + "` where " + p.Item1 + "=?p",
                new MySqlParameter("?p", p.Item2));
        }
        public int Delete(string sql, params Object[] paramList)
        {
            return executeNonQuery(sql, paramList);
        }
        public int Update(Entity entity)
        {
            string tablename = entity.GetTableName();
            if (tablename.IsEmpty())
            {
                this.Message = "表名为空，不能执行";
                return -1;
            }
            
            var kv = entity.GetKeysAndValues();
            string sql = entity.GetSqlStatmentFieldsPairs(kv);
            string primary = entity.GetPrimaryName();


            // kv still holds the key pair, so ?primary is bound from it; only the set list drops
            // it. A null key property is absent from kv and leaves that marker unbound.
            string sqlstr = "update `" + entity.TableName + "` set " + sql + " where " + primary + "=?" + primary;
            var par = kv.Map(kv2 => new MySqlParameter("?" + kv2.Key, kv2.Value)).ToArray();

            return MySqlHelper.ExecuteNonQuery(connectionStr, sqlstr, par);
        }
        public int Update(string sql, params Object[] paramList)
        { 
            return executeNonQuery(sql, paramList);
        }

        /// <summary>
        /// 返回标量值
        /// </summary>
        public object GetScalar(string sql, params Object[] paramList)
        {
            var n = common.getParamNames(sql);
            var p=n.Zip(paramList,(f,s)=> new MySqlParameter("?"+f,s)).ToArray();
            return MySqlHelper.ExecuteScalar(connectionStr, sql, p);
        }
        public DataRow GetOne(string sql, params Object[] paramList)
        {
            var n = common.getParamNames(sql);
            var p = n.Zip(paramList, (f, s) => new MySqlParameter("?" + f, s)).ToArray();

            // ExecuteDataRow gives null when no row matches, which Entity.Set turns into a
            // Message.
            return MySqlHelper.ExecuteDataRow(connectionStr, sql, p);
        }
        /// <summary>
        /// 获取元素完全基于列表的实体对象列表方法
        /// </summary>
        public List<DataRow> GetDataList(string sql, params Object[] paramList)
        {
            MySqlParameter[] ps = Cara.common.getParams(sql,paramList);
            var ds = MySqlHelper.ExecuteDataset(connectionStr, sql,ps);
            List<DataRow> l = new List<DataRow>();
            // Only the first result set is read.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                l.Add(dr);
            }
            return l;
        }


        
        /// <summary>
        /// 获取映射数据行,
        /// 多结果集返回，当前结果集返回本身对象列表，后结果集返回总条数
        /// </summary>
        public Tuple<List<DataRow>,int,string> GetPageDataList(string sql, params Object[] paramList)
        {
            try
            {
                MySqlParameter[] ps = Cara.common.getParams(sql, paramList);
                var ds = MySqlHelper.ExecuteDataset(connectionStr, sql, ps);
                List<DataRow> l = new List<DataRow>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    l.Add(dr);
                }
                // The second result set must hold the count in its first cell. If it is missing,
                // the exception is caught and the tuple carries null rows, -1 and the error text.
                int count = Int32.Parse(ds.Tables[1].Rows[0][0].ToString());

                return new Tuple<List<DataRow>, int, string> (l,count,null);
            }
            catch (Exception ex)
            {
                return new Tuple<List<DataRow>, int, string>(null, -1, ex.Message);
                
            }
         
        }
        /// <summary>
        /// wheres is reused for the count so it counts the same filtered rows, while orderby and
        /// limits apply only to the rows; wheres must include its own "where". For table t, wheres
        /// "where a=?a" and limits "limit 0,10", the result is "select * from t where a=?a  limit
        /// 0,10;select count(*) from t where a=?a".
        /// </summary>
        public string GetPageSqlString(string tablename, string fields="", string wheres="", string orderby="", string limits="")
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("select ");

            sb.Append(fields.IsEmpty() ? "*" : fields);
            sb.Append(" from " + tablename);
            sb.Append(" ");
            sb.Append(wheres);
            sb.Append(" ");
            sb.Append(orderby);
            sb.Append(" ");
            sb.Append(limits);
            sb.Append(";");
            sb.Append("select count(*) from " + tablename);
            sb.Append(" ");
            sb.Append(wheres);

            return sb.ToString();
        }
        public IDataReader GetReader(string sql, params Object[] paramList)
        {
            return executeReader(sql,paramList);
        }
        public DataSet GetDataSet(string sql, params Object[] paramList)
        {
            MySqlParameter[] ps = Cara.common.getParams(sql, paramList);
            return MySqlHelper.ExecuteDataset(connectionStr, sql, ps);
        }
        #endregion
    }
}
