/*
 * Extension methods that turn a connection's DataRows into entities of type T, calling Set on a
 * new T for each row. GetDataList is an iterator, so its query runs only when enumeration starts.
 * GetPageDataList maps the rows and passes on the count and the error text.
 */
using Veldavio;
using Veldavio.Collection;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;

namespace Cara
{
    public static class Query
    {
        /// <summary>
        /// Materializes one row into a new T; when no row matches, Set receives null and the
        /// empty T carries Message.
        /// </summary>
        public static T GetOne<T>(this InterfaceConnection conn, string sql, params Object[] paramList) where T : Entity, new()
        {
            var dr = conn.GetOne(sql,paramList);
            T t = new T();
            t.Set(dr);
            return t;
        }
        public static IEnumerable<T> GetDataList<T>(this InterfaceConnection conn, string sql, params Object[] paramList) where T : Entity, new()
        {
            var l = conn.GetDataList(sql, paramList);
            foreach (var dr in l)
            {
                T t = new T();
                t.Set(dr);
                yield return t;
            }
        }

        public static Tuple<IEnumerable<T>,int,string> GetPageDataList<T>(this InterfaceConnection conn, string sql, params Object[] paramList) where T : Entity, new()
        {
            //确保是首个返回结果集，返回元素，第二个返回count，第三个返回异常信息
            var t = conn.GetPageDataList(sql, paramList);

            // Item2 is the total from the count result set (or -1 on failure), and Item3 is the
            // error text, null on success.
            return new Tuple<IEnumerable<T>, int, string>(
                    t.Item1.Map(dr =>
                        {
                            T e = new T();
                            e.Set(dr);
                            return e;
                        }),
                    t.Item2,
                    t.Item3);
        }

   
    }
}
