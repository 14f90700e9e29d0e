/*
 * Loads and saves SYS_ResourceTree nodes through NHibernate and turns query results into a TreeSet
 * of TreeSetItem objects. GetResourceTreeNodes runs an HQL query built from a clause the caller
 * supplies. Both TreeSet builders then walk each result's ChildNodes recursively through
 * FillTreeSet, copying the id, name, code, trimmed type and status, and an ExtData list keyed
 * EXT_PATH and TYPE. Each public method opens and closes its own session through the base class.
 */
using System;
using System.Collections;

using NHibernate;
using NHibernate.Cfg;

using BRATALOR.Utility;
using BRATALOR.Utility.Tree;

using BRATALOR.SystemWebComponent.Model;



namespace BRATALOR.SystemWebComponent.DataAccess
{
    public class ResourceTreeDao : HibDaoBase
    {
        public ResourceTreeDao(ISessionFactory mSessionFactory, string mTableName)
            : base(mSessionFactory)
        {
            tableName = mTableName;
        }

        public ResourceTreeDao(ISessionFactory mSessionFactory)
            : base(mSessionFactory)
        {
            tableName = "SYS_ResourceTree_MAINAPP";
        }
       

        /// <summary>
        /// SaveOrUpdate lets NHibernate choose between an insert and an update for the node, and
        /// Flush writes it before the session is closed.
        /// </summary>
        public void SaveResourceTreeNode(SYS_ResourceTree model)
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
        /// <summary>
        /// Points the node at the given parent id and then saves it, so the parent link is stored
        /// in the same write.
        /// </summary>
        public void AppendChildResourceTreeNode(SYS_ResourceTree model, int mParentNodeID)
        {
            model.ParentID = mParentNodeID;
            SaveResourceTreeNode(model);
        }

        /// <summary>
        /// mWhere is appended as HQL after "from SYS_ResourceTree ", so it may hold a where or
        /// order by clause such as "where ParentID = 0"; an empty string returns every node.
        /// </summary>
        public IList GetResourceTreeNodes(string mWhere)
        {
            GetSession();
            try
            {
                IList li = session.CreateQuery("from SYS_ResourceTree " + mWhere).List();
                session.Flush();

                return li;
            }
            finally
            {
                CloseSession();
            }

        }
       

        /// <summary>
        /// Uses the first query result as the root, so the clause must match at least one node and
        /// should put the intended root first. The rest of the result list is ignored, and the tree
        /// below the root comes from ChildNodes.
        /// </summary>
        public BRATALOR.Utility.Tree.TreeSet GetResourceTreeSet(string mWhere)
        {
            BRATALOR.Utility.Tree.TreeSet set = new BRATALOR.Utility.Tree.TreeSet("ResourceTree");

            IList list = GetResourceTreeNodes(mWhere);
            SYS_ResourceTree root = (SYS_ResourceTree)list[0];
            TreeSetItem rootItem = new TreeSetItem(root.ResourceTreeID, root.Name, root.Code);

            // TypeCode and StatusCode are trimmed, so they must not be null on any node the walk
            // reaches.
            rootItem.ItemType = root.TypeCode.Trim();
            rootItem.ItemStatus = root.StatusCode.Trim();
            rootItem.ExtData = new SortedList();
            rootItem.ExtData.Add("EXT_PATH", SystemUtility.IsNull(root.ExtPath, "").Trim());
            rootItem.ExtData.Add("TYPE", root.TypeCode.Trim());

            set.Root = rootItem;

            foreach (SYS_ResourceTree node in root.ChildNodes)
            {
                FillTreeSet(node, rootItem);
            }

            return set;
        }

        /// <summary>
        /// Builds a tree under a synthetic root with id -1 and the given name, and adds each query
        /// result as a top-level child followed by its descendants; an empty result gives a root
        /// with no children.
        /// </summary>
        public BRATALOR.Utility.Tree.TreeSet GetResourceTreeSetEx(string mWhere,string rootName)
        {
            BRATALOR.Utility.Tree.TreeSet set = new BRATALOR.Utility.Tree.TreeSet("ResourceTree");

            IList list = GetResourceTreeNodes(mWhere);
            TreeSetItem rootItem = new TreeSetItem(-1, rootName, rootName);
            rootItem.ItemStatus = "NORMAL";
            rootItem.ItemType = "CONTAINER" ;
            rootItem.ExtData = new SortedList();
            rootItem.ExtData.Add("EXT_PATH", "SystemHomePage.aspx");
            rootItem.ExtData.Add("TYPE", "NORMAL");

            set.Root = rootItem;

            for (int i = 1; i <= list.Count; i++)
            {
                SYS_ResourceTree node1 = (SYS_ResourceTree)list[i-1];

                TreeSetItem node1Item = new TreeSetItem(node1.ResourceTreeID, node1.Name, node1.Code);
                node1Item.ItemType = node1.TypeCode.Trim();
                node1Item.ItemStatus = node1.StatusCode.Trim();
                node1Item.ExtData = new SortedList();
                node1Item.ExtData.Add("EXT_PATH", SystemUtility.IsNull(node1.ExtPath, "").Trim());
                node1Item.ExtData.Add("TYPE", node1.TypeCode.Trim());

                rootItem.AddChild(node1Item);

                foreach (SYS_ResourceTree node in node1.ChildNodes)
                {
                    FillTreeSet(node, node1Item);
                }
            }

            return set;
        }


        /// <summary>
        /// Adds mNode under mParentItem and then recurses depth-first into its ChildNodes, so the
        /// TreeSet mirrors the node hierarchy to any depth.
        /// </summary>
        private void FillTreeSet(SYS_ResourceTree mNode, TreeSetItem mParentItem)
        {
            TreeSetItem item = new TreeSetItem(mNode.ResourceTreeID, mNode.Name, mNode.Code);

            item.ItemType = mNode.TypeCode.Trim();
            item.ItemStatus = mNode.StatusCode.Trim();
            item.ExtData = new SortedList();
            item.ExtData.Add("EXT_PATH", SystemUtility.IsNull(mNode.ExtPath,"").Trim());
            item.ExtData.Add("TYPE", mNode.TypeCode.Trim());
            mParentItem.AddChild(item);

            foreach (SYS_ResourceTree node in mNode.ChildNodes)
            {
                FillTreeSet(node, item);
            }
        }
       
    }

}
