/*
 * Exercises the SQL Server data layer against the database named by the ConnectionString app
 * setting. DataAccessObj wraps one table through an EntityStructure that names the table and its
 * primary key, and turns SortedList rows and where-clause text into insert, update, delete and
 * select statements. The helpers build that object, a row, and a sorted read of SYS_SystemSetting.
 * The tests then check row order, identity values, transactions on a connection the caller owns,
 * error propagation, and the AppModuleDao and ResourceNodeTypeDao readers that map rows onto
 * models.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BRATALOR.SystemBase.Model;
using BRATALOR.SystemWebComponent.DataAccess;
using BRATALOR.SystemWebComponent.Model;
using BRATALOR.Utility.DataAccessUtil;
using Xunit;

namespace BRATALOR.Tests
{
    // ADO.NET data access on the stand-in SQL Server
    public class DataTests
    {
        /// <summary>
        /// Read once, when the type is initialised; WebTestsLast keeps the System.Web tests from
        /// running before this read.
        /// </summary>
        public static readonly string ConnString = ConfigurationManager.AppSettings["ConnectionString"];

        static DataAccessObj Table(string name, string pk)
        {
            EntityStructure entity = new EntityStructure(name);
            entity.SetPK(pk);
            return new DataAccessObj(entity, ConnString);
        }

        /// <summary>
        /// Pairs alternate column name and value, so Row("A","1","B","2") gives A=1 and B=2. An odd
        /// count fails with IndexOutOfRangeException on the missing value, and a repeated column
        /// fails in SortedList.Add.
        /// </summary>
        static SortedList Row(params string[] pairs)
        {
            SortedList row = new SortedList();
            for (int i = 0; i < pairs.Length; i += 2)
                row.Add(pairs[i], pairs[i + 1]);
            return row;
        }

        /// <summary>
        /// The where text is passed through unchanged, and rows come back ordered by
        /// SystemSettingCode, which the tests rely on when they read rows by position.
        /// </summary>
        static DataTable Select(string where)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add("SYS_SystemSetting");
            Table("SYS_SystemSetting", "SystemSettingID").GetData(ds, "SystemSettingID,SystemSettingCode,SystemSettingValue", "SystemSettingCode", where);
            return ds.Tables[0];
        }

        [Fact]
        public void DataAccessObj_InsertUpdateDeleteAndRead()
        {
            DataAccessObj settings = Table("SYS_SystemSetting", "SystemSettingID");
            settings.InsertData(Row("SystemSettingCode", "SETB", "SystemSettingValue", "b"));
            // This row is inserted after SETB so the ordered read proves the sort, and its
            // apostrophe checks that quoted text survives the insert.
            settings.InsertData(Row("SystemSettingCode", "SETA", "SystemSettingValue", "it's a"));

            DataTable table = Select("SystemSettingCode like 'SET%'");
            Assert.Equal(new[] { "SETA", "SETB" }, table.Rows.Cast<DataRow>().Select(r => (string)r["SystemSettingCode"]));
            Assert.Equal("it's a", table.Rows[0]["SystemSettingValue"]);
            int id = (int)table.Rows[0]["SystemSettingID"];

            settings.UpdateData(Row("SystemSettingValue", "changed"), id);
            Assert.Equal("changed", Select("SystemSettingID=" + id).Rows[0]["SystemSettingValue"]);

            DataSet ds = new DataSet();
            ds.Tables.Add("SYS_SystemSetting");
            // The trailing 1 limits the read to a single row even though two codes match.
            settings.GetData(ds, "*", "SystemSettingCode", "SystemSettingCode like 'SET%'", 1);
            Assert.Single(ds.Tables[0].Rows);
            // Rows[0] holding SETB's value shows that this read into the same DataSet does not
            // leave the earlier SETA row in front of it.
            settings.GetData(ds, "SystemSettingCode='SETB'");
            Assert.Equal("b", ds.Tables[0].Rows[0]["SystemSettingValue"]);

            settings.DeleteData(id);
            DataTable left = new DataTable();
            // This overload runs a whole select statement instead of a where clause; after SETA is
            // deleted, only SETB remains.
            settings.GetData(left, "select SystemSettingCode from SYS_SystemSetting where SystemSettingCode like 'SET%'");
            Assert.Equal("SETB", ((DataRow)Assert.Single(left.Rows))[0]);
        }

        [Fact]
        public void DataAccessObj_InsertInTransactionReturnsIdentity()
        {
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                EntityStructure entity = new EntityStructure("SYS_SystemSetting");
                entity.SetPK("SystemSettingID");
                // The DAO is built on the caller's connection, which is opened only afterwards, so
                // every call below has to use that connection rather than opening its own.
                DataAccessObj settings = new DataAccessObj(entity, "SYS_SystemSetting", conn, ConnString);
                conn.Open();

                SqlTransaction trans = conn.BeginTransaction();
                int kept = settings.InsertData(Row("SystemSettingCode", "TX-KEPT"), trans);
                trans.Commit();

                trans = conn.BeginTransaction();
                int dropped = settings.InsertData(Row("SystemSettingCode", "TX-DROPPED"), trans);
                trans.Rollback();

                // SQL Server does not hand back identity values taken by a rolled-back insert, so
                // the second id is larger even though its row is gone.
                Assert.True(dropped > kept);

                // the shared connection stays open for its owner
                settings.UpdateData(Row("SystemSettingValue", "updated"), kept);
                // Deleting the rolled-back id matches no row and must not fail.
                settings.DeleteData(dropped);
                DataTable read = new DataTable();
                settings.GetData(read, "select SystemSettingValue from SYS_SystemSetting where SystemSettingCode like 'TX%'");
                Assert.Equal("updated", ((DataRow)Assert.Single(read.Rows))[0]);
                Assert.Equal(ConnectionState.Open, conn.State);
            }
            // A fresh connection sees only the committed row, which confirms the rollback.
            DataTable table = Select("SystemSettingCode like 'TX%'");
            Assert.Equal("TX-KEPT", ((DataRow)Assert.Single(table.Rows))["SystemSettingCode"]);
        }

        [Fact]
        public void MissingTableReachesCallerAsSqlException()
        {
            // The SqlException from the server reaches the caller unchanged, with the table name
            // in its first error.
            SqlException e = Assert.Throws<SqlException>(() => new AppModuleDao(ConnString).GetData("select * from NO_SUCH_TABLE"));
            Assert.Contains("NO_SUCH_TABLE", e.Errors[0].Message);
            // the pooled connection stays usable
            Assert.Equal(1, new AppModuleDao(ConnString).GetData("select 1 as one").Rows.Count);
        }

        /// <summary>
        /// Builds a module whose name, logo and start page come from its code, so the code MODA
        /// gives the name "Module MODA".
        /// </summary>
        static AppModuleMdl NewModule(string code, int sortId, string status)
        {
            AppModuleMdl mdl = new AppModuleMdl();
            mdl.ModuleCode = code;
            mdl.ModuleName = "Module " + code;
            mdl.ModuleDesc = "desc";
            mdl.SortId = sortId;
            mdl.LogoFileName = code + ".png";
            mdl.StartPageUrl = code + "/Default.aspx";
            mdl.PrivilegeList = "READ;WRITE";
            mdl.StatusCode = status;
            return mdl;
        }

        [Fact]
        public void AppModuleDao_InsertUpdateAndLists()
        {
            AppModuleDao dao = new AppModuleDao(ConnString);
            dao.InsertAppModule(NewModule("MODB", 902, "NORMAL"));
            dao.InsertAppModule(NewModule("MODA", 901, "NORMAL"));
            dao.InsertAppModule(NewModule("MODX", 900, "LOCKED"));

            // The list leaves out the LOCKED module and orders by SortId, so MODX is absent
            // despite its lowest SortId of 900, and MODA (901) comes before MODB (902) whatever
            // the insert order.
            List<AppModuleMdl> all = dao.GetAllModuleList().Where(m => m.ModuleCode.StartsWith("MOD")).ToList();
            Assert.Equal(new[] { "MODA", "MODB" }, all.Select(m => m.ModuleCode));
            Assert.Equal("READ;WRITE", all[0].PrivilegeList);
            // The name search matches a substring inside "Module MODx" and includes the LOCKED
            // module, which gives all three.
            Assert.Equal(3, dao.GetModuleListByName("dule MOD").Rows.Count);

            AppModuleMdl a = dao.GetModuleByCode("MODA");
            Assert.Equal(901, a.SortId);
            Assert.Null(dao.GetModuleByCode("NO-SUCH"));
            a.ModuleName = "Renamed";
            dao.UpdateAppModule(a);
            Assert.Equal("Renamed", dao.GetModuleById(a.ModuleId).ModuleName);

            // The user is found by login name, and only MODB has a privilege row for that user, so
            // GetUserModuleList returns just that module.
            Table("SYS_User_MAINAPP", "UserID").InsertData(Row("LoginName", "moduser"));
            object userId = dao.GetData("select UserID from SYS_User_MAINAPP where LoginName='moduser'").Rows[0][0];
            Table("SYS_ModulePrivilege", "PrivilegeId").InsertData(Row("UserId", userId.ToString(), "ModuleCode", "MODB", "PrivilegeData", "READ"));
            AppModuleMdl mine = Assert.Single(dao.GetUserModuleList("moduser"));
            Assert.Equal("MODB", mine.ModuleCode);
            // UserPrivilegeList comes from the privilege row, while PrivilegeList stays the
            // module's own list.
            Assert.Equal("READ", mine.UserPrivilegeList);
            Assert.Equal("READ;WRITE", mine.PrivilegeList);
        }

        [Fact]
        public void ResourceNodeTypeDao_ListKeyedByCode()
        {
            DataAccessObj types = Table("SYS_ResourceNodeType", "NodeTypeId");
            // SortId is passed as text and read back as an integer, and the rows go in the reverse
            // of their SortId order.
            types.InsertData(Row("SortId", "2", "NodeTypeCode", "NT-PAGE", "NodeTypeName", "Page", "NodeTypeUrl", "Page.aspx"));
            types.InsertData(Row("SortId", "1", "NodeTypeCode", "NT-DIR", "NodeTypeName", "Folder", "NodeTypeUrl", "Dir.aspx"));

            // The result is keyed by NodeTypeCode.
            SortedList<string, ResourceNodeTypeMdl> list = new ResourceNodeTypeDao(ConnString).GetResourceNodeTypeList();
            Assert.Equal("Page.aspx", list["NT-PAGE"].NodeTypeUrl);
            Assert.Equal(1, list["NT-DIR"].SortId);
            Assert.Equal("Folder", list["NT-DIR"].NodeTypeName);
        }
    }
}
