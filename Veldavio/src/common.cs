/*
 * Provides object-level blank checks and a joiner. An object counts as empty when it is null or
 * its ToString() is whitespace. Concat uses that test to skip empty items.
 */
using System;
using System.Linq;
using System.Text;


namespace Veldavio
{
    public static class common
    {
        public static bool IsEmpty(this object o)
        {
            // An object whose ToString() returns only spaces, such as a StringBuilder holding " ",
            // counts as empty.
            if (o == null) return true; else
            {
                string ostr = o.ToString();
                if (ostr.Trim() == "")
                {
                    return true;
                }
                else return false;
            }
        }
        public static bool IsNotEmpty(this object o)
        {
            return !IsEmpty(o);
        }


        public static string TrimString(this object o)
        {
            if (o != null)
            {
                // Null gives "" instead of throwing.
                return o.ToString().Trim();
            }
            else return "";
        }


        /// <summary>
        /// all object concat with 'seperator'
        /// </summary>
        /// <param name="seperator"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Concat(string seperator, params object[] str)
        {
            StringBuilder r = new StringBuilder();
            foreach (var item in str)
            {
                if (IsNotEmpty(item))
                {
                    // The separator is written only before the second and later kept items. For
                    // example, Concat(",", "a", null, " ", 5) yields "a,5".
                    if (r.Length > 0) r.Append(seperator);

                    // Kept items are appended untrimmed, so " b " stays " b ".
                    r.Append(item);
                }
            }
            return r.ToString();

        }
    }
}
