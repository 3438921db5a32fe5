/*
 * Binds positional arguments to named MySQL parameters. getParamNames collects the distinct ?name
 * markers in a statement, in order of first appearance, and getParams pairs them with the
 * arguments by position.
 */
using MySql.Data.MySqlClient;
using System;
       
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cara
{
    public static class common
    {
        public static MySqlParameter[] getParams(string sql, params Object[] paramList)
        {
            var n = getParamNames(sql);
            // Zip stops at the shorter list, so extra arguments are dropped. For "where a=?x or
            // b=?y or c=?x" with (1, 2), ?x gets 1 and ?y gets 2.
            return n.Zip(paramList, (f, s) => new MySqlParameter("?" + f, s)).ToArray();
        }

        public static List<String> getParamNames(string sql)
        {
            var regex = new Regex(@"\?(?<n>[a-z0-9_]+)", RegexOptions.IgnoreCase);
            List<String> l=new List<string>();
            if (regex.IsMatch(sql))
            {
                var ms = regex.Matches(sql);
                for (int i = 0; i < ms.Count; i++)
                {
                    var m = ms[i];
                    var n = m.Groups["n"].Value;
                    if ( !l.Contains(n) )
                    {
                        l.Add(n);    
                    }
                }

            }
            return l;
        }
    }
}
