/*
 * Reads files as UTF-8 and tests physical paths for existence; FsoMethod decides whether a folder,
 * a file or either one counts.
 */
using System.IO;
using System.Text;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// 判断标志(Exist，IsFolder，IsFile)
    /// </summary>
    public enum FsoMethod
    {
        Exist,
        IsFolder,
        IsFile
    }
    /// <summary>
    /// 文件操作类
    /// </summary>
    public class FileSystemObject
    {
        /// <summary>
        /// 读取文件全部内容
        /// </summary>
        public static string ReadFile(string path)
        {
            // The whole file is read into memory at once, and a missing file throws.
            return File.ReadAllText(path, Encoding.UTF8);
        }
        /// <summary>
        /// 判断文件或文件夹是否存在
        /// </summary>
        public static bool IsExist(string path, FsoMethod method)
        {
            switch (method)
            {
                case FsoMethod.IsFolder:
                    return Directory.Exists(path);
                case FsoMethod.IsFile:
                    return File.Exists(path);
                // Exist, and any other enum value, accepts either a file or a folder at the path.
                default:
                    return File.Exists(path) || Directory.Exists(path);
            }
        }
    }
}
