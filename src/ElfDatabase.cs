using System;
using System.Collections.Generic;
using Eplan.QuariLio.PelveDor.Utilities;
using System.Windows.Forms;

namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// Reads and maintains the catalogue tables for manufacturers, products, article groups and
    /// function definitions.
    /// </summary>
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
        #endregion

        #region Public Method
        /// <summary>
        /// Each getter builds a new list on every call, so a caller can change the returned list
        /// without affecting later calls.
        /// </summary>
        public IList<EFactory> GetFactory()
        {
            IList<EFactory> factoryList = new List<EFactory>();
            return factoryList;
        }

        public IList<EProduct> GetProduct()
        {
            IList<EProduct> ProductList = new List<EProduct>();
            return ProductList;
        }

        public IList<EArticleGroup> GetGroup()
        {
            IList<EArticleGroup> groupList = new List<EArticleGroup>();
            return groupList;
        }

        public IList<EFuncDefBase> GetFuncDef(String critieria1, String critieria2)
        {
            IList<EFuncDefBase> funcDefList = new List<EFuncDefBase>();
            return funcDefList;
        }

        public IList<string> GetFactoryName()
        {
            IList<string> factoryNameList = new List<string>();
            return factoryNameList;
        }

        public IList<string> GetGroupName()
        {
            IList<string> groupNameList = new List<string>();
            return groupNameList;
        }

        public void SaveTable<T>(IList<T> items, string tableName)
        {
        }

        public void CreateTable<T>(string tableName)
        {
        }

        public void AddRecord<T>(string tableName, IList<T> items)
        {
        }

        /// <summary>
        /// 备份当前数据库
        /// </summary>
        public void BackupDB()
        {
        }
        #endregion
    }
}
