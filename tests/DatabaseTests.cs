/*
 * Tests of the catalogue database against real SQLite files. Each test points ELF_DATABASE at a
 * file in its own temporary folder, creates the tables it needs, writes records and reads them
 * back through ElfDatabase's getters. One test drives the static SQLiteHelper directly and counts
 * its connections. The constructor and Dispose bracket every test, so no file or setting outlives
 * it.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Eplan.QuariLio.PelveDor.Utilities;
using Xunit;

namespace Eplan.QuariLio.PelveDor.Tests
{
    /// <summary>
    /// Each test works on a new catalogue file in a temporary folder, reached through ELF_DATABASE.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder and no file
        /// is shared between tests.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly ElfDatabase database = new ElfDatabase();

        public DatabaseTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("ELF_DATABASE", Path.Combine(folder, "ELF.s3db"));
        }

        public void Dispose()
        {
            // The variable is process-wide, so it is cleared before the folder and every file in
            // it, backups included, are deleted.
            Environment.SetEnvironmentVariable("ELF_DATABASE", null);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CatalogueKeepsEveryKind()
        {
            // Each table is created before records go in;
            // GetterWithoutItsTableFailsWithSQLiteError shows what reading a missing table does.
            database.CreateTable<EFactory>("EFactory");
            database.CreateTable<EProduct>("EProduct");
            database.CreateTable<EArticleGroup>("EArticleGroup");
            database.CreateTable<EFunctionDefine>("EFunctionDefine");
            database.CreateTable<EFunctionDefinePLC>("EFunctionDefinePLC");
            database.AddRecord("EFactory", new[] { new EFactory { Name = "F1" }, new EFactory { Name = "F2" } });
            database.AddRecord("EProduct", new[] { new EProduct { Name = "P1" } });
            database.AddRecord("EArticleGroup", new[] { new EArticleGroup { KeyName = "K", Group = "G", IsAccessory = true } });
            database.AddRecord("EFunctionDefine", new[]
            {
                new EFunctionDefine("Coil") { Description = "24V", Symbol = "S1" },
                new EFunctionDefine("Coil") { Description = "230V" },
                new EFunctionDefine("Lamp") { Description = "24V" },
            });
            database.AddRecord("EFunctionDefinePLC", new[] { new EFunctionDefinePLC("Coil") { Description = "24V", connectiondescription = "DI" } });

            Assert.Equal(new[] { "F1", "F2" }, database.GetFactoryName());
            Assert.Equal("P1", database.GetProduct().Single().Name);
            EArticleGroup group = database.GetGroup().Single();
            // TopGroup was never set and reads back as null, and IsAccessory comes back as the
            // bool true.
            Assert.Equal(new object[] { "K", "G", null, true }, new object[] { group.KeyName, group.Group, group.TopGroup, group.IsAccessory });
            Assert.Empty(group.FuncDef);
            Assert.Equal(new[] { "K" }, database.GetGroupName());
            // Of the four function definitions, only the two with name Coil and description 24V
            // match, one from each table. The plain one comes first and the PLC one second, as the
            // casts below require.
            var funcDefs = database.GetFuncDef("Coil", "24V");
            Assert.Equal(2, funcDefs.Count);
            Assert.Equal("S1", ((EFunctionDefine)funcDefs[0]).Symbol);
            Assert.Equal("DI", ((EFunctionDefinePLC)funcDefs[1]).connectiondescription);
        }

        [Fact]
        public void SaveTableReplacesEarlierRows()
        {
            database.CreateTable<EFactory>("EFactory");
            database.AddRecord("EFactory", new[] { new EFactory { Name = "Old" } });
            // SaveTable drops the Old row and leaves only the two new rows, in the order given.
            database.SaveTable(new[] { new EFactory { Name = "New1" }, new EFactory { Name = "New2" } }, "EFactory");
            Assert.Equal(new[] { "New1", "New2" }, database.GetFactoryName());
        }

        [Fact]
        public void BackupLeavesCopyWithSameRows()
        {
            database.CreateTable<EProduct>("EProduct");
            database.AddRecord("EProduct", new[] { new EProduct { Name = "P1" } });
            database.BackupDB();
            // Single asserts that the backup is the one other file in the folder, beside the
            // catalogue.
            string backup = Directory.GetFiles(folder).Single(file => Path.GetFileName(file) != "ELF.s3db");
            Assert.Matches(@"^ELF_\d{8}_\d{6}_\d{3}\.s3db$", Path.GetFileName(backup));
            Environment.SetEnvironmentVariable("ELF_DATABASE", backup);
            Assert.Equal("P1", database.GetProduct().Single().Name);
        }

        [Fact]
        public void HelperBindsParametersUpdatesAndPagesAndClosesItsConnections()
        {
            // Running pending finalizers before the count is taken keeps closes left over from
            // earlier code out of this test's comparison.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            long open = SQLiteConnection.OpenCount - SQLiteConnection.CloseCount;
            SQLiteHelper.ExecuteNonQuery("CREATE TABLE Item (Id INTEGER PRIMARY KEY, Name TEXT)");
            DataTable items = SQLiteHelper.ExecuteDataset("SELECT * FROM Item").Tables[0];
            // Id is left null, so SQLite gives the INTEGER PRIMARY KEY values 1 to 5, in insert
            // order, to a through e.
            foreach (string name in new[] { "a", "b", "c", "d", "e" }) items.Rows.Add(null, name);
            Assert.True(SQLiteHelper.ExecuteUpdate("SELECT * FROM Item", items));
            // Id 3 is the third insert, so the scalar is c.
            Assert.Equal("c", SQLiteHelper.ExecuteScalar("SELECT Name FROM Item WHERE Id = @Id",
                SQLiteHelper.CreateSqliteParameter("@Id", DbType.Int32, 0, 3)));
            int rowcount = 0;
            // rowcount comes back as all 5 rows. Sorted by Name descending, the rows are e d c b
            // a, and the second page of two is c, b.
            DataTable page = SQLiteHelper.ExecutePage(ref rowcount, 2, 2, "Item", "Name DESC").Tables[0];
            Assert.Equal(5, rowcount);
            Assert.Equal(new object[] { "c", "b" }, page.Rows.Cast<DataRow>().Select(row => row["Name"]));
            // With an empty order the rows keep their Id order a b c d e, so the same page is c,
            // d.
            page = SQLiteHelper.ExecutePage(ref rowcount, 2, 2, "Item", "").Tables[0];
            Assert.Equal(new object[] { "c", "d" }, page.Rows.Cast<DataRow>().Select(row => row["Name"]));
            Assert.Equal("a", SQLiteHelper.ExecuteDataRow("SELECT Name FROM Item")["Name"]);
            // Equal counts mean that every connection the helper opened in this test was closed
            // again.
            Assert.Equal(open, SQLiteConnection.OpenCount - SQLiteConnection.CloseCount);
        }

        [Fact]
        public void GetterWithoutItsTableFailsWithSQLiteError()
        {
            // No CreateTable ran, so the getter fails with a SQLiteException that names the
            // missing table.
            SQLiteException error = Assert.Throws<SQLiteException>(() => database.GetFactory());
            Assert.Contains("no such table: EFactory", error.Message);
        }
    }
}
