/*
 * Gets the XFMainApplication.Instance singleton and prints its module count, catching XFException
 * to print its code and message. It then carries on either way: it inserts a sample module through
 * AppModuleDao and lists every module that DAO returns.
 */
using System;
using BRATALOR.SystemBase;
using BRATALOR.SystemWebComponent;
using BRATALOR.SystemWebComponent.DataAccess;
using BRATALOR.SystemWebComponent.Model;

namespace BRATALOR.Example
{
    // How a web application starts the component (here from the console), and reads the modules without it
    class Program
    {
        static void Main()
        {
            // Only XFException is caught here; any other exception leaves Main.
            try
            {
                XFMainApplication app = XFMainApplication.Instance;
                Console.WriteLine("Started with " + app.ModuleList.Count + " modules");
            }
            catch (XFException e)
            {
                Console.WriteLine("XFMainApplication refused to start: " + e.ErrorCode + " " + e.Message);
            }

            // Runs whether or not startup succeeded, because the DAO is used directly and needs no
            // application instance.
            AppModuleDao dao = new AppModuleDao();
            AppModuleMdl mdl = new AppModuleMdl();
            mdl.ModuleCode = "NEWS";
            mdl.ModuleName = "News";
            mdl.ModuleDesc = "News and notices";
            mdl.SortId = 1;
            mdl.LogoFileName = "news.png";
            mdl.StartPageUrl = "News/Default.aspx";
            mdl.PrivilegeList = "READ;WRITE";
            mdl.StatusCode = "NORMAL";
            dao.InsertAppModule(mdl);

            Console.WriteLine("Modules:");
            // Prints id, code, name, start page and privileges for each module.
            foreach (AppModuleMdl module in dao.GetAllModuleList())
                Console.WriteLine("  " + module.ModuleId + " " + module.ModuleCode + " " + module.ModuleName + " -> " + module.StartPageUrl + " [" + module.PrivilegeList + "]");
        }
    }
}
