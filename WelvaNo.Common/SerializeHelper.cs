/*
 * Groups static helpers that hold no state: JSON serialization with Json.NET, an MD5 hex digest,
 * int and decimal parsing that falls back to 0, and decoding of Base64 text as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace WelvaNo.Common
{
    /// <summary>
    /// 序列化、加密与类型转换帮助类
    /// </summary>
    public class SerializeHelper
    {
        public static string SerializeToString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeToObject<T>(string str)
        {
            return JsonConvert.DeserializeObject<T>(str);
        }

        /// <summary>
        /// MD5加密，返回大写十六进制字符串
        /// </summary>
        public static string Md5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    // X2 writes two uppercase hex digits per byte, e.g. 10 as 0A, so the 16-byte
                    // digest becomes 32 characters.
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 转换为整数，不是数字时返回0
        /// </summary>
        public static int ConvertToInt(string str)
        {
            int result;
            // TryParse leaves 0 when parsing fails, for null as well as text like "12a", so a
            // failure and a real 0 look the same.
            int.TryParse(str, out result);
            return result;
        }

        /// <summary>
        /// 转换为数值，不是数字时返回0
        /// </summary>
        public static decimal ConvertToDecimal(string str)
        {
            decimal result;
            decimal.TryParse(str, out result);
            return result;
        }

        /// <summary>
        /// 还原页面以Base64(UTF-8)编码提交的文本
        /// </summary>
        public static string ConvertBtoStr(string str)
        {
            if (str == null)
            {
                return null;
            }
            // Input that is not valid Base64 makes FromBase64String throw a FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }
    }
}
