/*
 * Provides extension helpers for strings and byte arrays. They test for blank text, hash text to a
 * lowercase hex MD5 digest, compare text case-insensitively against a delimited string or a
 * sequence, scan bytes for control values, and normalise loosely written dates. The negated
 * helpers only invert their positive counterparts. FormatDate relies on IsNotEmpty to turn away
 * null or whitespace-only input before any parsing happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Veldavio
{
    public static class StringExtension
    {
        public static bool IsEmpty(this string str)
        {
            // Null, "" and whitespace-only strings such as "  " all count as empty, because the
            // value is trimmed before the comparison.
            if (str == null || str.Trim() == "") return true; else return false;
        }
        public static bool IsNotEmpty(this string str)
        {
            return !IsEmpty(str);
        }

        /// <summary>
        /// 字符串中包含字符ascii小于32的控制字符
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool IsConatainsControlCharacter(this byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                // Only bytes 0 to 31 match, so space (32) and 127 do not. An empty array returns
                // false.
                if (b < 32)  //除空格外的控制字符
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The result is 32 lowercase hex characters, two for each of the 16 hash bytes. When
        /// IgnoreCase is true, "ABC" and "abc" give the same digest.
        /// </summary>
        public static string MakeMD5(this string str, bool IgnoreCase = false)
        {
            try
            {
                string xstr = str;
                if (IgnoreCase)
                {
                    xstr = str.ToLower();
                }
                MD5 md5 = MD5.Create();
                // The bytes come from Encoding.Default, so the same text can hash differently if
                // that encoding differs.
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(xstr));

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                // Any failure yields "", including a null str.
                return "";
            }
        }


        /// <summary>
        /// 检查字符串是否在一个指定的数组中
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="targetString">列表字符串</param>
        /// <param name="splitChar">列表分隔符</param>
        /// <returns></returns>
        public static bool In(this string str, string targetString, char splitChar)
        {
            char[] sp = { splitChar };
            // Both sides are lowercased but not trimmed, so "a".In("A,B", ',') is true while
            // "a".In(" a,b", ',') is false.
            return targetString.ToLower().Split(sp).ToList().Contains(str.ToLower());
        }

        /// <summary>
        /// 检查字符串是否存在于指定列表中
        /// </summary>
        /// <param name="str"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool In(this string str, IEnumerable<string> list)
        {
            foreach (string item in list)
            {
                // Unlike the delimited overload, this one trims both sides, so " A " matches "a".
                if (item.ToLower().Trim() == str.ToLower().Trim())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///  检查字符串是否不在一个指定数组中
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="targetString">列表字符串</param>
        /// <param name="splitChar">列表分隔符</param>
        /// <returns></returns>
        public static bool NotIn(this string str, string targetString, char splitChar)
        {
            return !In(str, targetString, splitChar);
        }

        /// <summary>
        /// 检查字符串是否不存在于指定列表中
        /// </summary>
        /// <param name="str"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool NotIn(this string str, IEnumerable<string> list)
        {
            return !In(str, list);
        }

        /// <summary>
        /// 统一日期格式
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string FormatDate(this string s)
        {
            if (IsNotEmpty(s))
            {
                // Ordinal suffixes are removed as plain substrings, so "21st" becomes "21" and
                // "11th" becomes "11" (the first "1th" match is replaced). This lets
                // DateTime.TryParse read text such as "March 3rd 2020".
                s = s.Replace("1st", "1").Replace("1th", "1").Replace("2nd", "2").Replace("2th", "2").Replace("3rd", "3").Replace("3th", "3").Replace("4th", "4").Replace("5th", "5").Replace("6th", "6").Replace("7th", "7").Replace("8th", "8").Replace("9th", "9").Replace("0th", "0");
                DateTime dt;
                // Parsing uses the current culture, so an ambiguous input like "03/04/2020"
                // depends on that culture.
                if (DateTime.TryParse(s, out dt))
                {
                    return dt.ToString("yyyy-MM-dd");
                }
            }
            // Unparseable input returns "" rather than throwing, as blank input does.
            return "";

        }

    }
}
