/*
 * Static helpers that each run one SQL statement on a new connection. Every method gets a
 * connection from GetSQLiteConnection and hands it to PrepareCommand, which opens it and attaches
 * the command text, parameters and any transaction. The method then executes the command and
 * closes the connection. ExecuteReader is the one method that leaves its connection open, tied to
 * the returned reader. Parameters travel as plain objects, normally made by CreateSqliteParameter.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;

namespace Eplan.QuariLio.PelveDor.Utilities
{
    public class SQLiteHelper
    {
        #region Constructor
        public SQLiteHelper() { }

        /// <summary>
        /// Returns a new connection that is not yet open on every call. The data source is the file
        /// that the environment variable ELF_DATABASE names, else a fixed file path, and
        /// PrepareCommand opens the connection.
        /// </summary>
        public static SQLiteConnection GetSQLiteConnection()
        {
            // A set ELF_DATABASE takes precedence over the fixed path, so the same build can be
            // pointed at another database file.
            var databaseFile = Environment.GetEnvironmentVariable("ELF_DATABASE") ?? "C:/Users/jdoe/Desktop/O_ELF/Eplan.QuariLio.PelveDor/ELF.s3db";
            var connString = string.Format("Data Source={0}", databaseFile);
            var connection = new SQLiteConnection(connString);
            return connection;
        }
        #endregion

        #region 执行简单SQL语句

        /// <summary>
        /// Opens the connection only if it is not already open. Each entry of cmdParms is added as
        /// is, so each must be an SQLiteParameter. A null array adds none.
        /// </summary>
        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, params object[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (cmdParms != null)
            {
                foreach (object parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
            }

            // Every caller in this class passes null here, so each command runs in SQLite's own
            // per-statement transaction.
            if (trans != null)
            {
                cmd.Transaction = trans;
            }
        }

        /// <summary>
        /// 执行Update
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dtVal"></param>
        /// <returns></returns>
        public static bool ExecuteUpdate(string sql, DataTable dtVal, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            // The command builder derives INSERT, UPDATE and DELETE statements from this SELECT.
            // Update then applies each added, changed or deleted row of dtVal. True means only
            // that Update did not throw.
            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            SQLiteCommandBuilder cmdBuilder = new SQLiteCommandBuilder(da);
            da.Update(dtVal);
            conn.Close();
            return true;
        }
        /// <summary>
        /// 执行数据查询，返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataset(string sql, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                // Fill leaves an already-open connection open, which is why the next line closes
                // it explicitly.
                da.Fill(ds);
                conn.Close();
                return ds;
            }
        }

        /// <summary>
        /// 执行数据查询，返回首行
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static DataRow ExecuteDataRow(string sql, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                da.Fill(ds);
                conn.Close();
                // Null means the query produced no rows, so callers must check before reading
                // fields.
                if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                    return null;
                return ds.Tables[0].Rows[0];
            }
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteNonQuery(string sql, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            // Gives the number of rows changed by INSERT, UPDATE or DELETE. ElfDatabase ignores
            // it.
            int val = cmd.ExecuteNonQuery();
            conn.Close();

            return val;
        }

        /// <summary>
        /// 执行数据查询，返回SQLiteDataReader
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static SQLiteDataReader ExecuteReader(string sql, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            // CloseConnection closes the connection when the reader is closed. The caller must
            // close or dispose the reader, since nothing else here does.
            SQLiteDataReader val = cmd.ExecuteReader(CommandBehavior.CloseConnection);

            return val;
        }

        /// <summary>
        /// 执行一个sql命令（返回一个查询结果）
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static object ExecuteScalar(string sql, params object[] cmdParms)
        {
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            // Gives the first column of the first row, or null when the query returns no rows.
            object val = cmd.ExecuteScalar();
            conn.Close();

            return val;
        }

        #endregion

        /// <summary>
        /// 执行分页查询，返回DataSet
        /// </summary>
        /// <param name="rowcount">总记录数</param>
        /// <param name="page">当前页</param>
        /// <param name="countPerPage">每页记录数</param>
        /// <param name="tableName">表名</param>
        /// <param name="orderSql">排序sql统计</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecutePage(ref int rowcount, int page, int countPerPage, string tableName, string orderSql, params object[] cmdParms)
        {
            // The count runs with the same parameters as the page query. rowcount is set before
            // the page is read, so the caller can work out the page total.
            string sql = string.Format("Select COUNT(0) From {0}", tableName);
            SQLiteConnection conn = GetSQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, sql, cmdParms);
            var val = cmd.ExecuteScalar();
            rowcount = Convert.ToInt32(val);

            // Pages start at 1. For page 3 with 10 per page, rows 21 to 30 are returned. For page
            // 1 they are rows 1 to 10.
            int startIndex = (page - 1) * countPerPage + 1;
            int endIndex = page * countPerPage;
            // Without orderSql, OVER() is empty and rows are numbered in whatever order the inner
            // query yields them. The result also carries an extra RowNumber column.
            string pageSql = string.Format("Select * From (Select *,ROW_NUMBER() OVER(" + ((string.IsNullOrEmpty(orderSql)) ? "" : ("Order BY " + orderSql)) + ") as RowNumber From {0}) tt where tt.RowNumber between {1} and {2}", tableName, startIndex, endIndex);
            // The open command is reused with its parameters still attached, so the page query
            // sees the same bound values as the count.
            cmd.CommandText = pageSql;

            using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                da.Fill(ds);
                conn.Close();
                return ds;
            }
        }

        #region 创建SQLiteParameter参数

        /// <summary>
        /// A size of 0 or less, as ElfDatabase always passes, leaves the size unset. The value is
        /// stored as given and is bound when the command runs.
        /// </summary>
        public static SQLiteParameter CreateSqliteParameter(string parameterName, System.Data.DbType dbType, int size, object value)
        {
            SQLiteParameter param;
            if (size > 0)
                param = new SQLiteParameter(parameterName, dbType, size);
            else
                param = new SQLiteParameter(parameterName, dbType);

            param.Value = value;
            return param;
        }

        #endregion
    }
}
