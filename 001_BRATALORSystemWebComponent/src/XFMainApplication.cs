/*
 * Holds the application-wide startup state. It checks the serial number, loads the module list and
 * the resource node types through DAOs, and builds the NHibernate session factory that other code
 * reads from HibSessions. Start does this work in a fixed order. A serial-number failure throws
 * before any data is loaded or any factory is built.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using NHibernate;
using NHibernate.Cfg;
using Configuration = NHibernate.Cfg.Configuration;
using BRATALOR.SystemBase;
using BRATALOR.SystemBase.Model;

using BRATALOR.SystemWebComponent.Model;
using BRATALOR.SystemWebComponent.DataAccess;
using BRATALOR.SystemWebComponent.Common;

namespace BRATALOR.SystemWebComponent
{
    /// <summary>
    /// XFMainApplication 的摘要说明
    /// </summary>
    public class XFMainApplication
    {
        public Configuration HibCfg;
        public ISessionFactory HibSessions;
       
        string connectionString;
        string appSerialNo;

        private List<AppModuleMdl> moduleList;
        private SortedList<string, ResourceNodeTypeMdl> resourceNodeTypeList;

        public List<AppModuleMdl> ModuleList
        {
            get
            {
                return moduleList;
            }
            set
            {
                moduleList = value;
            }
        }

        public SortedList<string, ResourceNodeTypeMdl> ResourceNodeTypeList
        {
            get
            {
                return resourceNodeTypeList;
            }
            set
            {
                resourceNodeTypeList = value;
            }
        }

        private static XFMainApplication instance=null;
        /// <summary>
        /// Creates and starts the application on first access. The field is set only after Start
        /// returns, so if Start throws, instance stays null and the next access tries again.
        /// </summary>
        public static XFMainApplication Instance
        {
            get
            {
                if (instance == null)
                {
                    XFMainApplication app = new XFMainApplication();
                    app.Start();
                    instance = app;
                }
                return instance;
            }
        }

        public void Start()
        {
            // Both the ConnectionString and AppSerialNo app settings must exist; a missing key
            // throws here.
            connectionString = ConfigurationManager.AppSettings["ConnectionString"].ToString();
            appSerialNo = ConfigurationManager.AppSettings["AppSerialNo"].ToString();

            if (! SystemLock.CheckSerialNo(appSerialNo))
                throw new XFException("S01001", "Check SerialNo Error!");

            //System Config Data Loading...
            AppModuleDao moduleDao = new AppModuleDao(connectionString);
            moduleList = moduleDao.GetAllModuleList();

            ResourceNodeTypeDao nodeTypeDao = new ResourceNodeTypeDao(connectionString);
            resourceNodeTypeList = nodeTypeDao.GetResourceNodeTypeList();

            //System Config Data Loading OK
            HibCfg = new Configuration();
            // Mappings must be added before BuildSessionFactory. The connection string set from
            // app settings is the same one the DAOs above used.
            LoadHbmMapping(HibCfg);
            HibCfg.SetProperty("connection.connection_string", connectionString);
            HibSessions = HibCfg.BuildSessionFactory();
        }

        protected void LoadHbmMapping(NHibernate.Cfg.Configuration mHibCfg)
        {
            // NHMappingAssemblies is a semicolon-separated list; for example "A;B" adds assembly A
            // and then assembly B.
            string[] lstAss = ConfigurationManager.AppSettings["NHMappingAssemblies"].Split(";".ToCharArray());
            foreach (string strAss in lstAss)
            {
                mHibCfg.AddAssembly(strAss);
            }
        }


    }
}
