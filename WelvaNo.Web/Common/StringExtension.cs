/*
 * Lets code write text.ConvertToInt(); the call forwards to SerializeHelper.ConvertToInt, so both
 * failure and null give 0.
 */
using WelvaNo.Common;

namespace WelvaNo.Web.Common
{
    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    public static class StringExtension
    {
        public static int ConvertToInt(this string str)
        {
            return SerializeHelper.ConvertToInt(str);
        }
    }
}
