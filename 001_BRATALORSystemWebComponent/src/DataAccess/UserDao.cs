/*
 * Holds two data access classes. UserDao stores and queries SYS_User entities through NHibernate
 * sessions opened per call and checks login credentials. ResourceNodeTypeDao reads
 * SYS_ResourceNodeType rows through plain ADO.NET into a lookup keyed by node type code. UserDao
 * methods open the session first and close it in finally, flushing after writes.
 */
using BRATALOR.Utility.DataAccessUtil;
using NHibernate;
using BRATALOR.SystemWebComponent.Model;
using BRATALOR.SystemWebComponent.DataAccess;
using System;
using System.Collections.Generic;
using System.Collections;

namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class UserDao : HibDaoBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mSessionFactory">ISession工厂</param>
        public UserDao(ISessionFactory mSessionFactory, string mTableName)
            : base(mSessionFactory)
        {
            tableName = mTableName;
        }

		public UserDao(ISessionFactory mSessionFactory)
			: base(mSessionFactory)
		{
			tableName = "SYS_User_MAINAPP";
		}

		public void InsertUser(SYS_User model)
		{
			GetSession();
			try
			{
				session.Save(model);
				session.Flush();
			}
			finally
			{
				CloseSession();
			}
		}

		public void UpdatetUser(SYS_User model)
		{
			GetSession();
			try
			{
				session.SaveOrUpdate(model);
				session.Flush();
			}
			finally
			{
				CloseSession();
			}
		}

		public IList GetUserList(string where)
		{
			GetSession();
			try
			{
				return session.CreateQuery("from SYS_User " + where).List();
			}
			finally
			{
				CloseSession();
			}
		}

		public SYS_User GetUser(int userId)
		{
			try
			{
				GetSession();
				SYS_User model = (SYS_User)session.Load(typeof(SYS_User), userId);
				session.Flush();
				return model;
			}
			finally
			{
				CloseSession();
			}
		}

		public IList GetUserListByUserName(string mUserName)
		{
			GetSession();
			try
			{
				IQuery q = session.CreateQuery("from SYS_User where LoginName like :loginname");
				// The name is wrapped in % for a substring match, so "li" finds "alice"; a null
				// name gives "%%".
				q.SetParameter("loginname", "%" + mUserName + "%");
				return q.List();
			}
			finally
			{
				CloseSession();
			}
		}

		public SYS_User CheckUser(string mUserName, string mUserPassword,string mAllowedTypes)
		{
            ArrayList allowedTypeCodeList = new ArrayList();
            // Allowed types are separated by ";;" and empty pieces are dropped, so
            // ";;ADMIN;;USER;;" gives ADMIN and USER; mAllowedTypes must not be null.
            allowedTypeCodeList.AddRange(mAllowedTypes.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries));
			SYS_User model = null;
			IList list;
			GetSession();
			try
			{
				IQuery q = session.CreateQuery("from SYS_User where LoginName = :loginname");
				q.SetString("loginname", mUserName ?? string.Empty);
				list = q.List();
			}
			finally
			{
				CloseSession();
			}
			// The result list is already loaded, so these checks run after the session is closed.
			// They go in order: the user exists, the password matches, the status is NORMAL, then
			// the type code is allowed. The first check that fails throws.
			if (list.Count == 0)
				throw new BRATALOR.SystemBase.XFException("S01005", "用户不存在!");
			model = (SYS_User)list[0];
			if (model.LoginPassword != mUserPassword)
				throw new BRATALOR.SystemBase.XFException("S01003", "密码错误!");
			else if (model.StatusCode.Trim() != "NORMAL")
				throw new BRATALOR.SystemBase.XFException("S01004", "用户已被锁定");
            else if (!allowedTypeCodeList.Contains(model.TypeCode.Trim()))
            {
                throw new BRATALOR.SystemBase.XFException("S01005", "错误的用户类型");
            }
			return model;
		}
    }
    /// <summary>
    /// Reads resource node types with ADO.NET over the connection string given to DataAccessBase,
    /// not through NHibernate.
    /// </summary>
    public class ResourceNodeTypeDao : BRATALOR.Utility.DataAccessUtil.DataAccessBase
    { 
        public ResourceNodeTypeDao(string connString):base(connString){
        
        }
        public SortedList<string,SystemBase.Model.ResourceNodeTypeMdl> GetResourceNodeTypeList()
        {
            string strSQL = "select * from SYS_ResourceNodeType order by sortid ";
            SortedList<string,SystemBase.Model.ResourceNodeTypeMdl> mdlList = new SortedList<string,SystemBase.Model.ResourceNodeTypeMdl>();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(strSQL,conn);
            conn.Open();
            try
            {
                System.Data.DataSet ds = new System.Data.DataSet();
                da.Fill(ds, "types");

                // Loops 1..Count and reads row i - 1, so every row is visited once; a NULL
                // NodeTypeId or SortId gives an empty string, and int.Parse then throws.
                for (int i = 1; i <= ds.Tables[0].Rows.Count; i++)
                {
                    System.Data.DataRow dr = ds.Tables[0].Rows[i - 1];
                    SystemBase.Model.ResourceNodeTypeMdl mdl = new SystemBase.Model.ResourceNodeTypeMdl();
                    mdl.NodeTypeId = int.Parse(dr["NodeTypeId"].ToString());
                    mdl.SortId = int.Parse(dr["SortId"].ToString());
                    mdl.NodeTypeCode = dr["NodeTypeCode"].ToString().Trim();
                    mdl.NodeTypeName = dr["NodeTypeName"].ToString().Trim();
                    mdl.NodeTypeUrl = dr["NodeTypeUrl"].ToString().Trim();
                    // Keys are trimmed codes. A repeated code makes Add throw, and the SortedList
                    // enumerates by code, not in the SortId order of the query.
                    mdlList.Add(mdl.NodeTypeCode, mdl);
                }
                return mdlList;
            }
            finally
            {
                // The connection opened before Fill is closed even when Fill or parsing throws.
                conn.Close();
            }

        }
    }
}
