/*
 * Maps plain objects to SQLite tables by reflection. Every public settable property of type
 * string, int or bool becomes one column with the same name. ReadTable builds objects from the
 * rows a SELECT returns, and CreateTable, AddRecord and SaveTable write them through the same
 * column list. All SQL goes through SQLiteHelper, which opens a fresh connection for each
 * statement, so no two statements here share a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using Eplan.QuariLio.PelveDor.Utilities;
using System.Windows.Forms;

namespace Eplan.QuariLio.PelveDor
{
    public class ElfDatabase
    {
        #region Private Members
        ///<summary>
        ///数据库文件名
        ///</summary>
        private string databaseFileName;
        ///<summary>数据库连接口令</summary>
        private string databasePassword;
        private string databasePath;

        /// <summary>
        /// The kinds of public settable property that are stored, one column each, with the column's
        /// SQL type and the type its parameter binds as. Lists are not stored.
        /// </summary>
        private static readonly Dictionary<Type, string> columnTypes = new Dictionary<Type, string>
        {
            { typeof(string), "TEXT" }, { typeof(int), "INTEGER" }, { typeof(bool), "BOOLEAN" }
        };
        /// <summary>
        /// Must hold the same keys as columnTypes, because AddRecord looks up every column's type
        /// here; a type added to only one map makes AddRecord throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, DbType> parameterTypes = new Dictionary<Type, DbType>
        {
            { typeof(string), DbType.String }, { typeof(int), DbType.Int32 }, { typeof(bool), DbType.Boolean }
        };
        #endregion

        #region Private Method
        private static IEnumerable<PropertyInfo> GetColumns(Type type)
        {
            // The type must match a key exactly, so an int? or enum property is silently left out
            // of every table.
            return type.GetProperties().Where(property => property.GetSetMethod() != null && columnTypes.ContainsKey(property.PropertyType));
        }

        /// <summary>
        /// Names are quoted, since a property such as Group is an SQL keyword.
        /// </summary>
        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        /// <summary>
        /// Every row of the table, or those that condition selects, as a new list of objects whose
        /// stored properties are set from the row.
        /// </summary>
        private static List<T> ReadTable<T>(string tableName, string condition, params object[] cmdParms) where T : new()
        {
            List<T> items = new List<T>();
            List<PropertyInfo> columns = GetColumns(typeof(T)).ToList();
            // The condition is appended right after the table name, so a non-empty one must begin
            // with a space, as GetFuncDef's " WHERE ..." does; "" reads every row.
            DataTable table = SQLiteHelper.ExecuteDataset("SELECT * FROM " + Quote(tableName) + condition, cmdParms).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (PropertyInfo property in columns)
                {
                    // Every stored property of T needs a column of that name in the result, or the
                    // indexer throws. A NULL cell leaves the default that new T() set.
                    if (row[property.Name] != DBNull.Value)
                    {
                        // ChangeType converts a cell whose runtime type differs from the
                        // property's, such as a long 5 for an int property, into 5; a value beyond
                        // int's range throws OverflowException.
                        property.SetValue(item, Convert.ChangeType(row[property.Name], property.PropertyType), null);
                    }
                }
                items.Add(item);
            }
            return items;
        }
        #endregion

        #region Public Method
        public IList<EFactory> GetFactory()
        {
            IList<EFactory> factoryList = ReadTable<EFactory>("EFactory", "");
            return factoryList;
        }

        public IList<EProduct> GetProduct()
        {
            IList<EProduct> ProductList = ReadTable<EProduct>("EProduct", "");
            return ProductList;
        }

        public IList<EArticleGroup> GetGroup()
        {
            IList<EArticleGroup> groupList = ReadTable<EArticleGroup>("EArticleGroup", "");
            return groupList;
        }

        public IList<EFuncDefBase> GetFuncDef(String keyFunction, String description)
        {
            IList<EFuncDefBase> funcDefList = new List<EFuncDefBase>();
            // Both tables are filtered by the same two bound values, so each needs KeyFunction and
            // Description columns.
            string condition = " WHERE \"KeyFunction\" = @KeyFunction AND \"Description\" = @Description";
            object[] cmdParms = new object[]
            {
                SQLiteHelper.CreateSqliteParameter("@KeyFunction", DbType.String, 0, keyFunction),
                SQLiteHelper.CreateSqliteParameter("@Description", DbType.String, 0, description)
            };
            // EFunctionDefine rows come first in the result, then EFunctionDefinePLC rows.
            foreach (EFunctionDefine funcDef in ReadTable<EFunctionDefine>("EFunctionDefine", condition, cmdParms))
            {
                funcDefList.Add(funcDef);
            }
            foreach (EFunctionDefinePLC funcDef in ReadTable<EFunctionDefinePLC>("EFunctionDefinePLC", condition, cmdParms))
            {
                funcDefList.Add(funcDef);
            }
            return funcDefList;
        }

        public IList<string> GetFactoryName()
        {
            IList<string> factoryNameList = GetFactory().Select(factory => factory.Name).ToList();
            return factoryNameList;
        }

        public IList<string> GetGroupName()
        {
            IList<string> groupNameList = GetGroup().Select(group => group.KeyName).ToList();
            return groupNameList;
        }

        /// <summary>
        /// Afterwards the table holds exactly items.
        /// </summary>
        public void SaveTable<T>(IList<T> items, string tableName)
        {
            // The delete and each insert commit separately, so an insert that throws leaves only
            // the rows added before it.
            SQLiteHelper.ExecuteNonQuery("DELETE FROM " + Quote(tableName));
            AddRecord<T>(tableName, items);
        }

        /// <summary>
        /// One column for each stored property of T, named as the property.
        /// </summary>
        public void CreateTable<T>(string tableName)
        {
            // With stored properties string Name and bool Group, this runs CREATE TABLE "T"
            // ("Name" TEXT, "Group" BOOLEAN). It throws if the table already exists.
            SQLiteHelper.ExecuteNonQuery("CREATE TABLE " + Quote(tableName) + " (" +
                string.Join(", ", GetColumns(typeof(T)).Select(property => Quote(property.Name) + " " + columnTypes[property.PropertyType])) + ")");
        }

        public void AddRecord<T>(string tableName, IList<T> items)
        {
            List<PropertyInfo> columns = GetColumns(typeof(T)).ToList();
            // The statement text is built once and reused for every item, e.g. INSERT INTO "T"
            // ("Name", "Group") VALUES (@Name, @Group). An empty list runs nothing.
            string sql = "INSERT INTO " + Quote(tableName) + " (" + string.Join(", ", columns.Select(property => Quote(property.Name))) +
                ") VALUES (" + string.Join(", ", columns.Select(property => "@" + property.Name)) + ")";
            foreach (T item in items)
            {
                // Each item gets a new parameter set and its own connection and statement.
                SQLiteHelper.ExecuteNonQuery(sql, columns.Select(property => (object)SQLiteHelper.CreateSqliteParameter(
                    "@" + property.Name, parameterTypes[property.PropertyType], 0, property.GetValue(item, null))).ToArray());
            }
        }

        /// <summary>
        /// 备份当前数据库
        /// </summary>
        public void BackupDB()
        {
            // The path is taken from the connection string, so the copy lands beside whichever
            // file GetSQLiteConnection chose: data.s3db gets a copy named
            // data_yyyyMMdd_HHmmss_fff.s3db in the same folder.
            string databaseFile = new SQLiteConnectionStringBuilder(SQLiteHelper.GetSQLiteConnection().ConnectionString).DataSource;
            string backupFile = Path.Combine(Path.GetDirectoryName(databaseFile), Path.GetFileNameWithoutExtension(databaseFile) +
                DateTime.Now.ToString("_yyyyMMdd_HHmmss_fff") + Path.GetExtension(databaseFile));
            // Copying never overwrites: a backup of the same name already there makes it throw.
            File.Copy(databaseFile, backupFile);
        }
        #endregion
    }
}
