/*
 * Tests the NHibernate DAOs against one shared session factory. StartedApplication derives from
 * XFMainApplication only to reach its protected configuration members. It loads the mapping files,
 * points the connection string at the ConnectionString app setting and builds the factory, without
 * going through the licence check that Instance applies. Each test builds a DAO over that factory,
 * writes through it, then reads back to check how keys, strings, dates and tree structure are
 * mapped.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Linq;
using BRATALOR.SystemBase;
using BRATALOR.SystemWebComponent;
using BRATALOR.SystemWebComponent.DataAccess;
using BRATALOR.SystemWebComponent.Model;
using BRATALOR.Utility.Tree;
using NHibernate;
using Xunit;
using Configuration = NHibernate.Cfg.Configuration;

namespace BRATALOR.Tests
{
    // What XFMainApplication.Start does behind the licence check, built once for the NHibernate DAOs
    public class StartedApplication : XFMainApplication
    {
        /// <summary>
        /// Lazy builds the factory on the first read of Sessions and returns the same one
        /// afterwards, so the mapping and factory build happen once per run; its default
        /// thread-safety mode also limits concurrent first reads to a single build.
        /// </summary>
        static readonly Lazy<StartedApplication> started = new Lazy<StartedApplication>(() => new StartedApplication());

        public static ISessionFactory Sessions { get { return started.Value.HibSessions; } }

        StartedApplication()
        {
            HibCfg = new Configuration();
            LoadHbmMapping(HibCfg);
            // Set before BuildSessionFactory, which reads the configuration at the moment it is
            // called.
            HibCfg.SetProperty("connection.connection_string", ConfigurationManager.AppSettings["ConnectionString"]);
            HibSessions = HibCfg.BuildSessionFactory();
        }
    }

    // NHibernate DAOs on the stand-in SQL Server
    public class HibernateTests
    {
        static SYS_User NewUser(string login, string status, string type)
        {
            SYS_User user = new SYS_User();
            user.LoginName = login;
            user.LoginPassword = "secret";
            user.FullName = "User " + login;
            user.StatusCode = status;
            user.TypeCode = type;
            return user;
        }

        [Fact]
        public void UserDao_InsertUpdateAndFind()
        {
            UserDao dao = new UserDao(StartedApplication.Sessions);
            SYS_User user = NewUser("user-find", "NORMAL", "ADMIN");
            dao.InsertUser(user);
            // The insert writes the generated key back onto the entity.
            Assert.True(user.UserID > 0);

            user.FullName = "Changed";
            dao.UpdatetUser(user);
            Assert.Equal("Changed", dao.GetUser(user.UserID).FullName);
            // The name search matches a substring, so "r-fi" finds "user-find".
            Assert.Equal("user-find", ((SYS_User)dao.GetUserListByUserName("r-fi")[0]).LoginName);
            Assert.Single(dao.GetUserList("where LoginName = 'user-find'"));
        }

        [Fact]
        public void UserDao_CheckUser()
        {
            UserDao dao = new UserDao(StartedApplication.Sessions);
            dao.InsertUser(NewUser("user-ok", "NORMAL", "ADMIN"));
            dao.InsertUser(NewUser("user-locked", "LOCKED", "ADMIN"));

            // The allowed types form a semicolon list, and the empty entry between the two
            // semicolons is harmless; ADMIN is in the list, so the check passes and returns the
            // user.
            Assert.Equal("User user-ok", dao.CheckUser("user-ok", "secret", "USER;;ADMIN").FullName);
            // An unknown login and a known user whose type is not allowed raise the same code,
            // while a wrong password and a LOCKED status each raise a code of their own.
            Assert.Equal("S01005", Assert.Throws<XFException>(() => dao.CheckUser("user-nobody", "secret", "ADMIN")).ErrorCode);
            Assert.Equal("S01003", Assert.Throws<XFException>(() => dao.CheckUser("user-ok", "wrong", "ADMIN")).ErrorCode);
            Assert.Equal("S01004", Assert.Throws<XFException>(() => dao.CheckUser("user-locked", "secret", "ADMIN")).ErrorCode);
            Assert.Equal("S01005", Assert.Throws<XFException>(() => dao.CheckUser("user-ok", "secret", "USER")).ErrorCode);
        }

        static SYS_ResourceTree Node(string code, string type, int order)
        {
            SYS_ResourceTree node = new SYS_ResourceTree();
            node.Code = code;
            node.Name = "Node " + code;
            node.TypeCode = type;
            node.StatusCode = "NORMAL";
            node.OrderNumber = order;
            node.ExtPath = code + ".aspx?id={0}";
            return node;
        }

        [Fact]
        public void ResourceTreeDao_BuildsTreeSets()
        {
            ResourceTreeDao dao = new ResourceTreeDao(StartedApplication.Sessions);
            SYS_ResourceTree root = Node("TREE-ROOT", "CONTAINER", 0);
            // GetResourceTreeSetEx below selects nodes by this same ParentID value.
            root.ParentID = -6;
            dao.SaveResourceTreeNode(root);
            SYS_ResourceTree second = Node("TREE-B", "PAGE", 2);
            SYS_ResourceTree first = Node("TREE-A", "CHANNEL", 1);
            // Children are appended in the reverse of their OrderNumber. Each append points the
            // child's ParentID at the given id and gives the child its own ResourceTreeID, which
            // the grandchild append then uses.
            dao.AppendChildResourceTreeNode(second, root.ResourceTreeID);
            dao.AppendChildResourceTreeNode(first, root.ResourceTreeID);
            dao.AppendChildResourceTreeNode(Node("TREE-A1", "PAGE", 1), first.ResourceTreeID);
            Assert.Equal(root.ResourceTreeID, second.ParentID);

            Assert.Equal(2, dao.GetResourceTreeNodes("where ParentID = " + root.ResourceTreeID).Count);

            // The set is rooted at the matching node and holds its descendants, with children
            // ordered by OrderNumber, so TREE-A (1) comes before TREE-B (2).
            TreeSet set = dao.GetResourceTreeSet("where Code = 'TREE-ROOT'");
            Assert.Equal("TREE-ROOT", set.Root.ItemCode);
            Assert.Equal(new[] { "TREE-A", "TREE-B" }, set.Root.ChildItems.Select(i => i.ItemCode));
            TreeSetItem leaf = set.GetItemByCode("TREE-A1");
            Assert.Equal("PAGE", leaf.ItemType);
            Assert.Equal("NORMAL", leaf.ItemStatus);
            Assert.Equal("TREE-A1.aspx?id={0}", leaf.ExtData["EXT_PATH"]);
            Assert.Equal("PAGE", leaf.ExtData["TYPE"]);

            // The Ex variant puts every matching node under a new root that carries the given name
            // and the CONTAINER type, and still loads descendants, so TREE-A1 is reachable from
            // TREE-ROOT.
            TreeSet ex = dao.GetResourceTreeSetEx("where ParentID = -6", "Site");
            Assert.Equal("Site", ex.Root.ItemName);
            Assert.Equal("CONTAINER", ex.Root.ItemType);
            Assert.Equal("TREE-ROOT", ex.Root.ChildItems.Single().ItemCode);
            Assert.True(ex.IsChildByCode("TREE-ROOT", "TREE-A1"));
        }

        [Fact]
        public void SystemSettingDao_InsertUpdateAndRead()
        {
            SystemSettingDao dao = new SystemSettingDao(StartedApplication.Sessions);
            SYS_SystemSetting setting = new SYS_SystemSetting();
            setting.SystemSettingCode = "MAIL-MAIL";
            setting.SystemSettingValue = "smtp";
            // A 5000-character value checks that the large column comes back without being cut
            // off.
            setting.LargeSystemSettingValue = new string('x', 5000);
            setting.CreatedDate = setting.UpdatedDate = new DateTime(2026, 12, 1, 8, 30, 15);
            dao.InsertSystemSetting(setting);

            setting.SystemSettingValue = "imap";
            dao.UpdateSystemSetting(setting);

            SYS_SystemSetting read = dao.GetSystemSettingByCode("MAIL-MAIL");
            Assert.Equal("imap", read.SystemSettingValue);
            Assert.Equal(5000, read.LargeSystemSettingValue.Length);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 15), read.CreatedDate);
            // An unknown code gives null, not an exception.
            Assert.Null(dao.GetSystemSettingByCode("MAIL-NONE"));
            Assert.Single(dao.GetSystemSettings("where SystemSettingCode = 'MAIL-MAIL'"));
        }

        [Fact]
        public void UserModulePrivilegeDao_InsertUpdateAndRead()
        {
            UserModulePrivilegeDao dao = new UserModulePrivilegeDao(StartedApplication.Sessions);
            SYS_ModulePrivilege privilege = new SYS_ModulePrivilege();
            privilege.UserId = 808;
            privilege.ModuleCode = "PRIV";
            privilege.PrivilegeData = "READ";
            dao.InsertUserModulePrivilege(privilege);

            privilege.PrivilegeData = "READ;WRITE";
            dao.UpdateUserModulePrivilege(privilege);

            // The row is read back by the id the insert assigned, after the update has replaced
            // its privilege text.
            Assert.Equal("READ;WRITE", dao.GetUserModelPrivilegeById(privilege.PrivilegeId).PrivilegeData);
            Assert.Single(dao.GetUserModulePrivilegeList("where UserId = 808"));
        }

        [Fact]
        public void PageClickLogDao_Insert()
        {
            SYS_PageClickLog log = new SYS_PageClickLog();
            log.UserID = 909;
            log.PageName = "Default.aspx";
            log.ClickDate = new DateTime(2026, 12, 14, 9, 0, 0);
            new PageClickLogDao(StartedApplication.Sessions).InsertPageClickLog(log);

            // A new session holds no cached copy of the log, so Get reads it from the database and
            // proves the insert was written.
            using (ISession session = StartedApplication.Sessions.OpenSession())
            {
                SYS_PageClickLog read = session.Get<SYS_PageClickLog>(log.ClickLogID);
                Assert.Equal("Default.aspx", read.PageName);
                Assert.Equal(log.ClickDate, read.ClickDate);
            }
        }
    }
}
