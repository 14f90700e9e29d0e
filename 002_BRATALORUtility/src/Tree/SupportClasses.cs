/*
 * Holds tree-shaped data as linked items, each with an id, code, name, type and status, plus a
 * child list and a parent link. Items can be looked up by code. TreeSet keeps only the root, and
 * searches walk down from it recursively, depth first, returning the first item whose code
 * matches. The caller does the linking: AddChild only appends to the child list, so ParentItem
 * must be set separately.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// 提供了一套通用Tree对象，这个Tree对象主要用于存储从数据库中读取的树型数据，各个数据项（节点）通过
/// ItemType属性进行分类。目前支持Product_Category对象的Tree数据。
/// </summary>
namespace BRATALOR.Utility.Tree
{
    /// <summary>
    /// 树型集合中的不同项（节点）通过ItemType属性进行分类。
    /// </summary>
    public class TreeSetItem
    {
        private int itemID;
        private string itemType;
        private string itemStatus;
        private string itemName;
        private string itemCode;
        /// <summary>
        /// Free-form extra values for the item; stays null until assigned.
        /// </summary>
        private SortedList extData;
        private List<TreeSetItem> childItems;
        private TreeSetItem parentItem;

        public TreeSetItem(int mItemID, string mItemName, string mItemCode)
        {
            // The child list is created up front so AddChild works at once; type, status, parent
            // and extra data start null.
            childItems = new List<TreeSetItem>();
            itemID = mItemID;
            itemName = mItemName;
            itemCode = mItemCode;
        }

        #region 可读写属性

        public int ItemID
        {
            get { return itemID; }
            set { this.itemID = value; }
        }
        public string ItemType
        {
            get { return itemType; }
            set { this.itemType = value; }
        }
        public string ItemStatus
        {
            get { return itemStatus; }
            set { this.itemStatus = value; }
        }
        public string ItemName
        {
            get { return itemName; }
            set { this.itemName = value; }
        }
        public string ItemCode
        {
            get { return itemCode; }
            set { this.itemCode = value; }
        }
        public SortedList ExtData
        {
            get { return extData; }
            set { this.extData = value; }
        }
        public List<TreeSetItem> ChildItems
        {
            get { return childItems; }
            set { this.childItems = value; }
        }
        public TreeSetItem ParentItem
        {
            get { return this.parentItem; }
            set { this.parentItem = value; }
        }

        #endregion


        #region 对象操作

        public void AddChild(TreeSetItem childItem)
        {
            // Does not check for duplicates and does not set the child's ParentItem.
            childItems.Add(childItem);
        }

        public void RemoveChild(TreeSetItem childItem)
        {
            // Removes only the first matching entry, compared by reference; the child's ParentItem
            // is left as it was.
            childItems.Remove(childItem);
        }

        #endregion
    }

    /// <summary>
    /// TreeSet是基本的Tree对象，存储TreeSetItem类型的对象。
    /// </summary>
    public class TreeSet
    {
        private string treeName;
        private TreeSetItem root;

        public TreeSet(string mTreeName)
        {
            treeName = mTreeName;
            // Root starts null and must be set before GetItemByCode(string) is called, since the
            // search reads the given item's code.
            root = null;
        }

        #region 可读/写属性

        public string TreeName
        {
            get { return treeName; }
            set { this.treeName = value; }
        }
        public TreeSetItem Root
        {
            get { return root; }
            set { this.root = value; }
        }
        #endregion

        #region 节点操作

        public TreeSetItem GetItemByCode(string itemCode)
        {
            return GetItemByCode(root, itemCode);
        }

        public TreeSetItem GetItemByCode(TreeSetItem parentItem, string itemCode)
        {
            // Checks the item itself before its children, so an item higher up wins; with
            // duplicate codes, the first one in pre-order is returned.
            if (parentItem.ItemCode == itemCode)
                return parentItem;
            else
            {
                // Children are searched in list order, each subtree fully before the next; null
                // comes back when nothing below matches.
                for (int i = 1; i <= parentItem.ChildItems.Count; i++)
                {
                    TreeSetItem childItem = parentItem.ChildItems[i - 1];
                    TreeSetItem returnItem = GetItemByCode(childItem, itemCode);
                    if (returnItem != null)
                        return returnItem;
                }

                return null;
            }
        }

        /// <summary>
        /// 指定父、子节点的编码，判断子节点是否是父节点或者是父节点的子节点
        /// </summary>
        /// <param name="parentCode"></param>
        /// <param name="childCode"></param>
        /// <returns></returns>
        public bool IsChildByCode(string parentCode, string childCode)
        {
            //取父对象
            TreeSetItem parentItem = GetItemByCode(parentCode);

            // An unknown parent code means no relation.
            if (parentItem == null)
                return false;


            //求父对象的子项是否含有指定的子类
            TreeSetItem childItem = GetItemByCode(parentItem, childCode);

            // The search from the parent item covers the parent itself, so equal codes return
            // true, and any depth below counts, so a grandchild's code also returns true.
            if (childItem != null)
                return true;
            else
                return false;

        }
        #endregion
    }
}
