/*
 * Holds an NHibernate session factory and one session per DAO instance. GetSession reopens the
 * session when it is missing or closed, and CloseSession closes it. Subclasses call GetSession
 * before they use session and CloseSession afterwards.
 */
using NHibernate;
using NHibernate.Cfg;




namespace BRATALOR.SystemWebComponent.DataAccess
{
	public class HibDaoBase
	{
        protected string tableName;
       
        protected ISessionFactory sessionFactory;
        protected ISession session = null;

        public HibDaoBase(ISessionFactory mSessionFactory)
        {
            sessionFactory = mSessionFactory;
       
        }

        protected void GetSession()
        {
            if(session==null || !session.IsOpen)
            {
                session = sessionFactory.OpenSession();
            }
        }

        protected void CloseSession()
        {
            session.Close();
        }

		
	}
}
