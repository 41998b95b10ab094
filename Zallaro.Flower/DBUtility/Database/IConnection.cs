using System.Data;
using System.Data.SqlClient;

namespace Zallaro.Flower.DBUtility.Database
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// The constructor maps these to the connection keys FlowER, Online and FlowER_History.
        /// </summary>
        Kernal,
        Online,
        History,
        /// <summary>
        /// The names the parts also write for the same three databases.
        /// </summary>
        FlowER = Kernal, KERNAL = Kernal, FLOWERKernel = Kernal, SQLServer = Kernal, SQLSERVER = Kernal,
        SqlServer = Kernal, SqlClient = Kernal, BPM = Kernal, GLOBAL_DB = Kernal,
        BACKUP_HISTORY = History
    }

    /// <summary>
    /// 需要返回的值的类型
    /// </summary>
    public enum ReturnValueType
    {
        DataSet,
        /// <summary>
        /// With DataReader, the returned object is a SqlDataReader that still holds its connection
        /// open until it is closed.
        /// </summary>
        DataReader,
        AsDataSet = DataSet,
        AsDataReader = DataReader
    }


    /// <summary>
    /// IConnection 的摘要说明。
    /// </summary>
    interface IConnection
    {
        /// <summary>
        /// 获取链接字符串
        /// </summary>
        /// <returns>链接字符串</returns>
        string GetConnectionString();

        /// <summary>
        /// 设置链接字符串
        /// </summary>
        /// <param name="connectionString">链接字符串</param>
        /// <returns></returns>
        bool SetConnectionString(string connectionString);

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="paras">参数</param>
        /// <returns>DataSet</returns>
        DataSet ExecuteStoreProcedure(string spName, SqlParameter[] paras);

        /// <summary>
        /// Under grant sqlserver admin permission, execute storeprocedure by DB
        /// </summary>
        /// <param name="spName">stored procedure name</param>
        /// <param name="paras">stored procedure parameter</param>
        DataSet ExecuteStoreProcedureWithDB(string spName, SqlParameter[] paras);

        /// <summary>
        /// 三层微软方法之一
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <remarks>
        /// 从一个查询语句中返回一个DataSet。
        /// 查询语句只能以SELECT开头。
        /// 调用方不用关闭数据库连接。
        /// </remarks>
        /// <returns></returns>
        DataSet ExecuteQuery(string sql);


        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="returnValueType"></param>
        /// <returns></returns>
        object ExecuteSqlQuery(string sql, ReturnValueType returnValueType);

        /// <summary>
        /// 执行无返回值的SQL
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        bool ExecuteSqlNonQuery(string sql);

        /// <summary>
        /// 执行不带返回值的事务
        /// </summary>
        /// <param name="sql">事务的多个SQL语句</param>
        /// <returns></returns>
        bool ExecuteTransactionQuery(string sql);


        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="paras">存储过程参数</param>
        /// <param name="returnValueType"></param>
        /// <returns>DataReader</returns>
        object ExecuteStoreProcedureQuery(string spName, SqlParameter[] paras, ReturnValueType returnValueType);

        /// <summary>
        /// 执行存储过程，返回true或false
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="paras">存储过程所需参数</param>
        /// <returns>bool</returns>
        bool ExecuteStoreProcedureNonQuery(string spName, SqlParameter[] paras);
    }
}
