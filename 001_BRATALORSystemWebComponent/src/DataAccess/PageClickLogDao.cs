/*
 * Saves page-click log records through NHibernate and opens a session for each insert; the table
 * name defaults to SYS_PageClickLog unless one is passed in.
 */
using NHibernate;
using NHibernate.Cfg;


using BRATALOR.SystemWebComponent.Model;


namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class PageClickLogDao : HibDaoBase
    {
        public PageClickLogDao(ISessionFactory mSessionFactory, string mTableName)
            : base(mSessionFactory)
        {
            tableName = mTableName;
        }

        public PageClickLogDao(ISessionFactory mSessionFactory)
            : base(mSessionFactory)
        {
            tableName = "SYS_PageClickLog";
        }


        /// <summary>
        /// Flush sends the insert before the session is closed, and the finally block closes the
        /// session whether or not Save or Flush throws.
        /// </summary>
        public void InsertPageClickLog( SYS_PageClickLog model)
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
    }
}
