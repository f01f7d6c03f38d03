namespace GALVATRA.Framework.Common.Components
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DBOPtion
    {
        /// <summary>
        /// Access 2000 版本
        /// </summary>
        ACCESS2000 = 1,
        /// <summary>
        /// Access 2003 版本
        /// </summary>
        ACCESS2003 = 2,
        /// <summary>
        /// Access 2007 版本
        /// </summary>
        ACCESS2007 = 3,
        /// <summary>
        /// MSSQL2000 版本
        /// </summary>
        MSSQL2000 = 4,
        /// <summary>
        /// MSSQL2005 版本
        /// </summary>
        MSSQL2005 = 5,
        /// <summary>
        /// MSSQL2008 版本
        /// </summary>
        MSSQL2008 = 6

    }
}
