/*
 * Gives the framework's version text and the database type read from the DBOption appSetting,
 * which falls back to MSSQL2005 when the key is absent.
 */
using System;
using GALVATRA.Framework.Common.Utility;

namespace GALVATRA.Framework.Common.Components
{
    /// <summary>
    /// 系统基本信息
    /// </summary>
    public class BasicField
    {
        /// <summary>
        /// 框架名称及版本
        /// </summary>
        public const string SystemVersion = "GALVATRA.Framework 1.0";
        /// <summary>
        /// web.config中配置的数据库类型(DBOption)
        /// </summary>
        public static DBOPtion DBOption
        {
            // Enum.Parse ignores case here and runs again on every read, so a config value that
            // names no DBOPtion member throws each time.
            get { return (DBOPtion)Enum.Parse(typeof(DBOPtion), Tools.ReadWebConfig("DBOption", "MSSQL2005"), true); }
        }
    }
}
