/*
 * Runs SQL through one connection that is created on first use and shared by every caller, built
 * from the provider name and connection string of the ConnectionString entry. Both Execute methods
 * go through CreateCommand. It opens the connection if needed and appends an equality where clause
 * built from the condition values, so callers pass SQL without a where clause of their own.
 * Nothing here ever closes the connection; it stays open between calls until a caller closes it.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Winson.Framework.DBProviders
{
    /// <summary>
    /// 数据库操作类，连接串及其providerName取自配置的connectionStrings中的ConnectionString
    /// </summary>
    public class DBManage
    {
        /// <summary>
        /// Created on the first read of Conn and then kept; closing it does not clear this field,
        /// so the next command reopens the same object.
        /// </summary>
        private static DbConnection _conn;

        /// <summary>
        /// 所有操作共用的连接
        /// </summary>
        public static DbConnection Conn
        {
            get
            {
                if (_conn == null)
                {
                    ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["ConnectionString"];
                    _conn = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection();
                    _conn.ConnectionString = setting.ConnectionString;
                }
                return _conn;
            }
        }
        /// <summary>
        /// 执行查询，返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(string sql, NameValueCollection conditionValue)
        {
            return CreateCommand(sql, conditionValue).ExecuteScalar();
        }
        /// <summary>
        /// 执行语句，返回影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, NameValueCollection conditionValue)
        {
            return CreateCommand(sql, conditionValue).ExecuteNonQuery();
        }
        /// <summary>
        /// 打开连接，条件值以参数加到where子句(name = @name，以and连接)
        /// </summary>
        private static DbCommand CreateCommand(string sql, NameValueCollection conditionValue)
        {
            // Reopens the shared connection after a caller has closed it, which the database test
            // relies on right after it changes the schema.
            if (Conn.State != ConnectionState.Open) Conn.Open();
            DbCommand cmd = Conn.CreateCommand();
            // Null or empty conditions leave the SQL text exactly as given.
            if (conditionValue != null && conditionValue.Count > 0)
            {
                string where = "";
                foreach (string name in conditionValue.AllKeys)
                {
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@" + name;
                    parameter.Value = conditionValue[name];
                    cmd.Parameters.Add(parameter);
                    where += (where == "" ? " where " : " and ") + name + " = @" + name;
                }
                // Example: keys grp and id append " where grp = @grp and id = @id". Each key
                // serves as both the column name and the parameter name, and every value is sent
                // as a string.
                sql += where;
            }
            cmd.CommandText = sql;
            return cmd;
        }
    }
}
