/*
 * Validates strings with regular expressions; the named checks are fixed patterns passed to
 * QuickValidate, and they reject empty input.
 */
using System.Text.RegularExpressions;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// 数据验证类
    /// </summary>
    public class DataValidator
    {
        /// <summary>
        /// 用正则表达式验证输入，allowEmpty表示空值是否通过
        /// </summary>
        public static bool QuickValidate(string input, string pattern, bool allowEmpty)
        {
            // Null and empty input skip the regex entirely and return allowEmpty.
            if (string.IsNullOrEmpty(input)) return allowEmpty;
            return Regex.IsMatch(input, pattern);
        }
        /// <summary>
        /// 是否为IPv4地址
        /// </summary>
        public static bool IsIPAddress(string text)
        {
            return QuickValidate(text, @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$", false);
        }
        /// <summary>
        /// 是否为数字ID
        /// </summary>
        public static bool IsNumberId(string text)
        {
            return QuickValidate(text, @"^\d+$", false);
        }
    }
}
