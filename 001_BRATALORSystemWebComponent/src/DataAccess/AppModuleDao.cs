/*
 * Reads and writes rows of the SYS_AppModules table and maps them onto AppModuleMdl objects, using
 * the connection and the GetData and ExecuteCommand helpers inherited from DataAccessBase. The two
 * list readers open the shared conn themselves and close it in a finally block. The name, id and
 * code lookups leave the connection handling to SqlDataAdapter.Fill or GetData. Only
 * GetAllModuleList and GetUserModuleList filter on statuscode 'NORMAL', so the other readers
 * return modules in any status. GetUserModuleList gets its results from a three-table join that
 * puts each user's privilege data into UserPrivilegeList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BRATALOR.Utility;
using BRATALOR.Utility.DataAccessUtil;
using BRATALOR.SystemWebComponent.Model;

namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class AppModuleDao:DataAccessBase
    {
        #region Constructor

        public AppModuleDao(string connString)
            : base(connString)
        { 
        }

        public AppModuleDao()
            : base()
        { 
        }

        #endregion

        /// <summary>
        /// Returns every module whose statuscode is 'NORMAL', ordered by sortid; an empty table
        /// gives an empty list rather than null.
        /// </summary>
        public List<AppModuleMdl> GetAllModuleList()
        {
            string sql = "select * from SYS_AppModules where statuscode='NORMAL' order by sortid ";
            List<AppModuleMdl> li = new List<AppModuleMdl>();

            SqlDataAdapter da = new SqlDataAdapter(sql, conn);

            // Because conn is opened before Fill, the adapter leaves it open, so the finally block
            // below is what closes it, even when Fill or a parse throws.
            conn.Open();

            try
            {
                DataSet ds = new DataSet();
                da.Fill(ds, "modules");

                // The 1-based counter reads row i - 1, so each row is visited once in query order.
                for (int i = 1; i <= ds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = ds.Tables[0].Rows[i - 1];

                    AppModuleMdl mdl = new AppModuleMdl();
                    // ModuleId must hold an integer, because a NULL turns into an empty string
                    // that Int32.Parse rejects with a FormatException.
                    mdl.ModuleId = Int32.Parse(row["ModuleId"].ToString());
                    mdl.ModuleCode = row["ModuleCode"].ToString();
                    mdl.ModuleName = row["ModuleName"].ToString();
                    mdl.StartPageUrl = row["StartPageUrl"].ToString();
                    mdl.LogoFileName = row["LogoFileName"].ToString();
                    mdl.PrivilegeList = row["PrivilegeList"].ToString();
                    // No user is involved here, so UserPrivilegeList gets the fixed marker "N/A";
                    // SortId, ModuleDesc and StatusCode keep their default values.
                    mdl.UserPrivilegeList = "N/A";

                    //add
                    li.Add(mdl);
                }

                return li;
                }
            finally
            {
                conn.Close();
                
            }

        }
        /// <summary>
        /// Returns the raw rows, in any status, whose ModuleName contains the given text; for
        /// example "Log" matches "Login Audit". A null name is sent as an empty string, which makes
        /// the pattern '%%' and matches every row with a non-null ModuleName.
        /// </summary>
        public DataTable GetModuleListByName(string moduleName)
        {
            string sql = "select * from SYS_AppModules where ModuleName like '%' + @ModuleName + '%' order by sortid" ;
            SqlDataAdapter da = new SqlDataAdapter(sql, conn);
            da.SelectCommand.Parameters.AddWithValue("@ModuleName", moduleName ?? "");
            DataTable dt = new DataTable();
            // Fill opens conn if it is closed and closes it again afterwards, so this method needs
            // no explicit Open or Close.
            da.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Loads one module by its key, or returns null when no row matches; the id is an int, so
        /// the concatenated SQL contains only digits.
        /// </summary>
        public AppModuleMdl GetModuleById(int moduleId )
        {
            string sql = "select * from SYS_AppModules where ModuleId = "+moduleId;

            DataTable dt=GetData(sql);

            if (dt.Rows.Count == 0) return null;

            AppModuleMdl mdl = new AppModuleMdl();

            DataRow row = dt.Rows[0];
            mdl.ModuleId = Int32.Parse(row["ModuleId"].ToString());
            mdl.ModuleCode = row["ModuleCode"].ToString();
            mdl.ModuleName = row["ModuleName"].ToString();
            mdl.StartPageUrl = row["StartPageUrl"].ToString();
            mdl.LogoFileName = row["LogoFileName"].ToString();
            mdl.PrivilegeList = row["PrivilegeList"].ToString();
            // Unlike the list readers, this copies the module's own PrivilegeList into
            // UserPrivilegeList.
            mdl.UserPrivilegeList = row["PrivilegeList"].ToString();
            // SortId must be a non-null integer for the same reason as ModuleId.
            mdl.SortId = Int32.Parse(row["SortId"].ToString());
            mdl.ModuleDesc = row["ModuleDesc"].ToString();
            mdl.StatusCode = row["StatusCode"].ToString();

            return mdl;
        }


        /// <summary>
        /// Uses the same mapping as GetModuleById but looks up by ModuleCode; if several rows share
        /// the code, only the first one returned is used, and a null code is searched as an empty
        /// string.
        /// </summary>
        public AppModuleMdl GetModuleByCode(string moduleCode)
        {
            string sql = "select * from SYS_AppModules where ModuleCode = @ModuleCode";

            SqlDataAdapter da = new SqlDataAdapter(sql, conn);
            da.SelectCommand.Parameters.AddWithValue("@ModuleCode", moduleCode ?? "");
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count == 0) return null;

            AppModuleMdl mdl = new AppModuleMdl();

            DataRow row = dt.Rows[0];
            mdl.ModuleId = Int32.Parse(row["ModuleId"].ToString());
            mdl.ModuleCode = row["ModuleCode"].ToString();
            mdl.ModuleName = row["ModuleName"].ToString();
            mdl.StartPageUrl = row["StartPageUrl"].ToString();
            mdl.LogoFileName = row["LogoFileName"].ToString();
            mdl.PrivilegeList = row["PrivilegeList"].ToString();
            mdl.UserPrivilegeList = row["PrivilegeList"].ToString();
            mdl.SortId = Int32.Parse(row["SortId"].ToString());
            mdl.ModuleDesc = row["ModuleDesc"].ToString();
            mdl.StatusCode = row["StatusCode"].ToString();

            return mdl;
        }




        /// <summary>
        /// Lists the 'NORMAL' modules that a user holds privileges on, matching the login name
        /// through SYS_User_MAINAPP and SYS_ModulePrivilege, ordered by sortid. Each matching
        /// privilege row gives one entry, so two privilege rows for the same user and module give
        /// two entries.
        /// </summary>
        public List<AppModuleMdl> GetUserModuleList(string userName)
        {
            string sql = @"select m.*,p.privilegedata UserPrivilegeList from SYS_AppModules m
                ,SYS_User_MAINAPP u
                ,SYS_ModulePrivilege p
                where 
                m.modulecode=p.modulecode
                and u.userid=p.userid
                and u.loginname=@username and
                m.statuscode='NORMAL' order by m.sortid ";
            

            
            List <AppModuleMdl> li=new List<AppModuleMdl>();

            SqlDataAdapter da = new SqlDataAdapter(sql, conn);
            da.SelectCommand.Parameters.AddWithValue("@username", userName);

            conn.Open();

            try
            {

                DataSet ds = new DataSet();
                da.Fill(ds, "modules");

                for (int i = 1; i <= ds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = ds.Tables[0].Rows[i-1];

                    AppModuleMdl mdl = new AppModuleMdl();
                    // ModuleId is not set here, so each entry keeps its default value.
                    mdl.ModuleCode = row["ModuleCode"].ToString();
                    mdl.ModuleName = row["ModuleName"].ToString();
                    mdl.StartPageUrl = row["StartPageUrl"].ToString();
                    mdl.LogoFileName = row["LogoFileName"].ToString();
                    mdl.PrivilegeList = row["PrivilegeList"].ToString();
                    // UserPrivilegeList is the alias the query gives to p.privilegedata, so it
                    // holds the user's own privilege data rather than the module's full list.
                    mdl.UserPrivilegeList = row["UserPrivilegeList"].ToString();

                    //add
                    li.Add(mdl);
                }

                return li;

            }
            finally
            {
                conn.Close();
 
            }

            
        }




        /// <summary>
        /// Inserts a new module; CreatedDate comes from the database server's getdate(), not from
        /// the model, and this statement does not supply ModuleId.
        /// </summary>
        public void InsertAppModule(AppModuleMdl mdl)
        {
            string sql = "insert into SYS_AppModules(ModuleCode,ModuleName,ModuleDesc,SortId,CreatedDate,LogoFileName,StartPageUrl,PrivilegeList,StatusCode)";
                sql+= "values(@ModuleCode,@ModuleName,@ModuleDesc,@SortId,getdate(),@LogoFileName,@StartPageUrl,@PrivilegeList,@StatusCode)";

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("@ModuleCode",mdl.ModuleCode);
            cmd.Parameters.AddWithValue("@ModuleName", mdl.ModuleName);
            cmd.Parameters.AddWithValue("@ModuleDesc", mdl.ModuleDesc);
            cmd.Parameters.AddWithValue("@SortId", mdl.SortId);
            cmd.Parameters.AddWithValue("@LogoFileName", mdl.LogoFileName);
            cmd.Parameters.AddWithValue("@StartPageUrl", mdl.StartPageUrl);
            cmd.Parameters.AddWithValue("@PrivilegeList", mdl.PrivilegeList);
            cmd.Parameters.AddWithValue("@StatusCode", mdl.StatusCode);

            ExecuteCommand(cmd);
        }
        /// <summary>
        /// Overwrites every editable column of the row whose ModuleId equals mdl.ModuleId and
        /// leaves CreatedDate unchanged; if no row has that id, the statement changes nothing.
        /// </summary>
        public void UpdateAppModule(AppModuleMdl mdl)
        {
            string sql = "update SYS_AppModules set ModuleCode=@ModuleCode,ModuleName=@ModuleName,ModuleDesc=@ModuleDesc,SortId=@SortId,LogoFileName=@LogoFileName,StartPageUrl=@StartPageUrl,PrivilegeList=@PrivilegeList,StatusCode=@StatusCode where ModuleId=@ModuleId";


            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("ModuleId", mdl.ModuleId);
            cmd.Parameters.AddWithValue("@ModuleCode", mdl.ModuleCode);
            cmd.Parameters.AddWithValue("@ModuleName", mdl.ModuleName);
            cmd.Parameters.AddWithValue("@ModuleDesc", mdl.ModuleDesc);
            cmd.Parameters.AddWithValue("@SortId", mdl.SortId);
            cmd.Parameters.AddWithValue("@LogoFileName", mdl.LogoFileName);
            cmd.Parameters.AddWithValue("@StartPageUrl", mdl.StartPageUrl);
            cmd.Parameters.AddWithValue("@PrivilegeList", mdl.PrivilegeList);
            cmd.Parameters.AddWithValue("@StatusCode", mdl.StatusCode);

            ExecuteCommand(cmd);
        }

      
    
    }
}
