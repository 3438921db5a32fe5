/*
 * Converts long values to and from base 62 (digits, then uppercase, then lowercase letters) and
 * base 36 (digits and lowercase letters). Encoding uses repeated division, and decoding uses
 * positional summation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldavio.Math
{
    public class NumberBaseConvertor
    {
        public static string Base10TOBase62(long base10)
        {
            var base62 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ToCharArray();//62个字符
            var list = new List<int>();
            //求商，为0时结束循环
            var remainder = base10 % 62;
            var quotient = base10 / 62;
            list.Add((int)remainder);
            while (quotient > 0)
            {
                remainder = quotient % 62;
                quotient = quotient / 62;
                list.Add((int)remainder);
            }
            // Remainders are collected least significant first, hence the Reverse.
            return string.Join("", list.Select(n => base62[n]).Reverse());
        }

        public static long Base62TOBase10(string base62)
        {
            var digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";//62个字符
            var y = base62.Length - 1;
            long x = 0;
            foreach (var b62 in base62.ToCharArray())
            {
                // Each character is weighted by 62 raised to its distance from the right end; "21"
                // gives 2*62 + 1*1 = 125.
                var p = (long)System.Math.Pow(62, y);
                var index = digits.IndexOf(b62);
                x += index * p;
                y--;
            }

            return x;
        }


        public static string Base10TOBase36(long base10)
        {
            var base36 = "0123456789abcdefghijklmnopqrstuvwxyz".ToCharArray();//36个字符
            var list = new List<int>();
            //求商，为0时结束循环
            var remainder = base10 % 36;
            var quotient = base10 / 36;
            list.Add((int)remainder);
            while (quotient > 0)
            {
                remainder = quotient % 36;
                quotient = quotient / 36;
                list.Add((int)remainder);
            }
            return string.Join("", list.Select(n => base36[n]).Reverse());
        }
        
        public static long Base36TOBase10(string base36)
        {
            var digits = "0123456789abcdefghijklmnopqrstuvwxyz";
            var y = base36.Length - 1;
            long x = 0;
            foreach (var b36 in base36.ToCharArray())
            {
                var p = (long)System.Math.Pow(36, y);
                // The table holds only lowercase letters, so letters must be lowercase to be
                // found.
                var index = digits.IndexOf(b36);
                x += index * p;
                y--;
            }
            return x;
        }
    }
}
