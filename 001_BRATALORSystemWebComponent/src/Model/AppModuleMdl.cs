/*
 * Plain data holder for one application module: numeric id, code, display name, description, sort
 * position, logo file name, start page URL, two privilege lists and a status code. Each value is a
 * private field behind a get/set property that does no checking. Program fills one of these and
 * passes it to AppModuleDao.InsertAppModule, then reads the same properties back from the objects
 * GetAllModuleList returns.
 */
namespace BRATALOR.SystemWebComponent.Model
{
    public class AppModuleMdl
    {
        /// <summary>
        /// Program never sets this before inserting, so it stays zero there, and it prints it from
        /// the listed modules.
        /// </summary>
        private int _ModuleId;
        private string _ModuleCode;
        private string _ModuleName;
        private string _ModuleDesc;
        private int _SortId;
        private string _LogoFileName;
        private string _StartPageUrl;
        /// <summary>
        /// Program fills this with semicolon-separated codes, as in "READ;WRITE".
        /// </summary>
        private string _PrivilegeList;
        /// <summary>
        /// Program never sets this, so on its sample module it stays null.
        /// </summary>
        private string _UserPrivilegeList;
        private string _StatusCode;

        /// <summary>
        /// Leaves every string null and both integers zero.
        /// </summary>
        public AppModuleMdl()
        { }

        public int ModuleId
        {
            get { return _ModuleId; }
            set { _ModuleId = value; }
        }

        public string ModuleCode
        {
            get { return _ModuleCode; }
            set { _ModuleCode = value; }
        }

        public string ModuleName
        {
            get { return _ModuleName; }
            set { _ModuleName = value; }
        }

        public string ModuleDesc
        {
            get { return _ModuleDesc; }
            set { _ModuleDesc = value; }
        }

        public int SortId
        {
            get { return _SortId; }
            set { _SortId = value; }
        }

        public string LogoFileName
        {
            get { return _LogoFileName; }
            set { _LogoFileName = value; }
        }

        public string StartPageUrl
        {
            get { return _StartPageUrl; }
            set { _StartPageUrl = value; }
        }

        public string PrivilegeList
        {
            get { return _PrivilegeList; }
            set { _PrivilegeList = value; }
        }

        public string UserPrivilegeList
        {
            get { return _UserPrivilegeList; }
            set { _UserPrivilegeList = value; }
        }

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value; }
        }
    }
}
