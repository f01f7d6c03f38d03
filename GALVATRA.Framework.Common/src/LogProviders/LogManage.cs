/*
 * Appends error entries to one text file per day under the Log folder of the application base
 * directory. The two shorter overloads only build a message string and hand it to the first
 * overload. That overload formats the entry and writes it under a shared lock, so concurrent
 * writers never interleave inside the file.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace Winson.Framework.LogProviders
{
    /// <summary>
    /// 错误日志，写入程序目录下的 Log 文件夹，每天一个文件
    /// </summary>
    public class LogManage
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// 记录错误日志
        /// </summary>
        public static void OutputErrLog(Exception ex, string message)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // The entry holds the timestamp, the message, the exception message and the stack
            // trace, and ends with a blank line that separates it from the next entry.
            string entry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + "\r\n"
                + ex.Message + "\r\n" + ex.StackTrace + "\r\n\r\n";
            lock (_lock)
            {
                // Creating the folder on every call does nothing when it already exists, and it
                // restores the folder if it was deleted.
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"), entry);
            }
        }
        /// <summary>
        /// 记录错误日志，附带条件值(name=value)
        /// </summary>
        public static void OutputErrLog(Exception ex, NameValueCollection values)
        {
            string message = "";
            if (values != null)
            {
                // Example: grp=1 and id=4 give the message "grp=1 id=4 ", with a trailing space; a
                // null collection logs an empty message.
                foreach (string name in values.AllKeys)
                    message += name + "=" + values[name] + " ";
            }
            OutputErrLog(ex, message);
        }
        /// <summary>
        /// 记录错误日志，附带调用的类和方法
        /// </summary>
        public static void OutputErrLog(Exception ex, string useClass, string method)
        {
            // The class and method names are joined with no separator between them.
            OutputErrLog(ex, useClass + method);
        }
    }
}
