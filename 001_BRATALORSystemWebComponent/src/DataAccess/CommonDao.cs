/*
 * Generic NHibernate data access over an entity name given at construction; each call opens a
 * session, does one save or HQL query, and closes the session in a finally block.
 */
using BRATALOR.Utility.DataAccessUtil;
using NHibernate;
using BRATALOR.SystemWebComponent.Model;
using BRATALOR.SystemWebComponent.DataAccess;
using System.Collections.Generic;
using System.Collections;

namespace BRATALOR.SystemWebComponent.DataAccess
{
    internal class CommonDao<T> : HibDaoBase
	{
		private string pkColumnName;
		private string codeColumnName;

        public CommonDao(ISessionFactory mSessionFactory, string mTableName,string mPkColumnName,string mCodeColumnName)
            : base(mSessionFactory)
        {
			tableName = mTableName;
			pkColumnName = mPkColumnName;
			codeColumnName = mCodeColumnName;
        }

		public void InsertData(T model)
		{
			GetSession();
			try
			{
				session.Save(model);
				// Flush writes the insert to the database before the session is closed in the
				// finally block.
				session.Flush();
			}
			finally
			{
				CloseSession();
			}
		}

		public IList GetData(string where)
		{
			GetSession();
			try
			{
				return session.CreateQuery("from " + tableName + " " + where).List();
			}
			finally
			{
				CloseSession();
			}
		}
    }
}
