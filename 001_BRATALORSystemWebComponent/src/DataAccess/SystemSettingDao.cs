/*
 * Reads and writes SYS_SystemSetting entities through NHibernate, with each method opening its own
 * session via GetSession and releasing it in finally. Inserts use Save and updates use
 * SaveOrUpdate, and both flush before the session closes. Lookups return either a list from free
 * HQL conditions or a single setting found by its code.
 */
using BRATALOR.Utility.DataAccessUtil;
using NHibernate;
using BRATALOR.SystemWebComponent.Model;
using BRATALOR.SystemWebComponent.DataAccess;
using System.Collections.Generic;
using System.Collections;

namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class SystemSettingDao : HibDaoBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mSessionFactory">ISession工厂</param>
        public SystemSettingDao(ISessionFactory mSessionFactory, string mTableName)
            : base(mSessionFactory)
        {
            tableName = mTableName;
        }

		public SystemSettingDao(ISessionFactory mSessionFactory)
			: base(mSessionFactory)
		{
			// Default entity name, used by GetSystemSettings in its HQL from clause.
			tableName = "SYS_SystemSetting";
		}

		public void InsertSystemSetting(SYS_SystemSetting model)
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

		public void UpdateSystemSetting(SYS_SystemSetting model)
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

		public IList GetSystemSettings(string mWhere)
		{
			GetSession();
			try
			{
                return session.CreateQuery("from " + tableName + " " + mWhere).List();
			}
			finally
			{
				CloseSession();
			}
		}

        public SYS_SystemSetting GetSystemSettingByCode(string mCode)
        {
            GetSession();
            try
            {
                IQuery q = session.CreateQuery("from SYS_SystemSetting where SystemSettingCode = :code");
                // A null code is bound as an empty string, so the parameter always has a value.
                q.SetString("code", mCode ?? string.Empty);
                IList list = q.List();
                // No match gives null; when several rows match, only the first one returned is
                // used.
                if (list.Count == 0)
                    return null;
                return (SYS_SystemSetting)list[0];
            }
            finally
            {
                CloseSession();
            }
        }
    }
}
