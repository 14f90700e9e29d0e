/*
 * Reads and saves SYS_ModulePrivilege records through NHibernate, using the session and tableName
 * inherited from HibDaoBase. Each method calls GetSession before touching session and CloseSession
 * in a finally block, so each call gets its own session, which is closed even when the work
 * throws.
 */
using System.Collections;

using NHibernate;
using BRATALOR.Utility;
using BRATALOR.SystemWebComponent.Model;

namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class UserModulePrivilegeDao : HibDaoBase
    {


        public UserModulePrivilegeDao(ISessionFactory mSessionFactory, string mTableName)
            : base( mSessionFactory)
        {
            tableName = mTableName;
        }

        public UserModulePrivilegeDao(ISessionFactory mSessionFactory)
            : base(mSessionFactory)
        {
            tableName = "SYS_ModulePrivilege";
        }

                
        /// <summary>
        /// The HQL is "from {tableName} {mWhere}", so mWhere must be empty or a whole clause
        /// starting with where.
        /// </summary>
        public IList GetUserModulePrivilegeList(string mWhere)
        {
            GetSession();
            try
            {
                return session.CreateQuery(string.Format("from {0} {1}",tableName, mWhere)).List();
            }
            finally
            {
                CloseSession();
            }


        }



        /// <summary>
        /// Example: id 5 with the default table name runs "from SYS_ModulePrivilege  where
        /// PrivilegeId=5" and returns the first match, or null if there is none.
        /// </summary>
        public SYS_ModulePrivilege GetUserModelPrivilegeById(int id)
        {
            IList li = GetUserModulePrivilegeList(" where PrivilegeId=" + id);
            return li.Count > 0 ? li[0] as SYS_ModulePrivilege : null;
        }

        public void InsertUserModulePrivilege( SYS_ModulePrivilege model)
        {
            GetSession();
            try
            {

                session.Save(model);
                // Flush writes the insert before the session is closed.
                session.Flush();
            }
            finally
            {
                CloseSession();
            }
        }

        public void UpdateUserModulePrivilege(SYS_ModulePrivilege model)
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


     
    }
}
