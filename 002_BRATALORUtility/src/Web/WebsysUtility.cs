/*
 * Static helpers for ASP.NET Web Forms pages: building a TreeView from a TreeSet, finding controls
 * inside grid cells, binding a DataGrid with its page kept in range, filling and reading list
 * controls, streaming a download, and building XML result documents. FillTreeView creates the root
 * node, then FillTreeNode recurses depth-first through ChildItems and passes the same link
 * settings and filter to every level. The sorting BindDataGrid overload sets the requested page,
 * then calls the basic overload, which binds the grid and clamps the page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Xml;
using System.IO;
using System.Web.Security;
using System.Web;
using System.Drawing;
using BRATALOR.Utility.Tree;
using System.Collections.Generic;


namespace BRATALOR.Utility.Web
{
	/// <summary>
	/// WebsysUtility 的摘要说明。
	/// </summary>
	public class WebsysUtility
	{
        public static void FillTreeView(TreeView mTreeView, TreeSet mTreeData, string mLinkTarget, string mLinkUrl)
        {
            FillTreeView(mTreeView, mTreeData, mLinkTarget, mLinkUrl, null);
        }
        public static void FillTreeView(TreeView mTreeView, TreeSet mTreeData, string mLinkTarget, string mLinkUrl, List<string> codeFilter)
        {
            mTreeView.Nodes.Clear();
            TreeNode mCategoryLable = new TreeNode(mTreeData.Root.ItemName, mTreeData.Root.ItemCode);
            // mLinkUrl only acts as an on/off switch. The URL itself comes from the item's
            // EXT_PATH format string.
            if (mLinkUrl != "" && mLinkUrl != null)
            {
                mCategoryLable.Target = mLinkTarget;
                //添加连接
                string mExtPath = mTreeData.Root.ExtData["EXT_PATH"].ToString();
                // EXT_PATH is a string.Format pattern: {0} is ItemID, {1} is the URL-encoded
                // ItemCode and {2} is the URL-encoded ItemName. For example,
                // "show.aspx?id={0}&c={1}" with ID 7 and code "A B" gives "show.aspx?id=7&c=A+B".
                string mUrl = string.Format(mExtPath, mTreeData.Root.ItemID.ToString(), HttpUtility.UrlEncode(mTreeData.Root.ItemCode), HttpUtility.UrlEncode(mTreeData.Root.ItemName));
                mCategoryLable.NavigateUrl = mUrl;
            }
            mTreeView.Nodes.Add(mCategoryLable);
            // The root node is always added, and codeFilter applies only to its descendants.
            FillTreeNode(mCategoryLable, mTreeData.Root, mLinkTarget, mLinkUrl, codeFilter);
        }

        private static void FillTreeNode(TreeNode tvNode, TreeSetItem mItem, string mLinkTarget, string mLinkUrl, List<string> codeFilter)
        {
            foreach (TreeSetItem mChildItem in mItem.ChildItems)
            {
                TreeNode mCategoryLable = new TreeNode(mChildItem.ItemName, mChildItem.ItemCode);
                if (mLinkUrl != "" && mLinkUrl != null)
                {
                    mCategoryLable.Target = mLinkTarget;
                    //添加连接
                    string mExtPath = mChildItem.ExtData["EXT_PATH"].ToString();
                    mCategoryLable.NavigateUrl = string.Format(mExtPath, mChildItem.ItemID.ToString(), HttpUtility.UrlEncode(mChildItem.ItemCode), HttpUtility.UrlEncode(mChildItem.ItemName));
                }
                if (codeFilter != null)
                {
                    // With a filter, CONTAINER items are always kept and other items only when
                    // their ItemType is listed. A skipped item loses its whole subtree, because
                    // recursion happens only after a node is added.
                    if (mChildItem.ItemType != "CONTAINER" && !codeFilter.Contains(mChildItem.ItemType))
                        continue;
                }
                tvNode.ChildNodes.Add(mCategoryLable);
                FillTreeNode(mCategoryLable, mChildItem, mLinkTarget, mLinkUrl, codeFilter);
            }
        }

		#region 用于网格数据管理                
		public static string GetCellItemTextBoxValue(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				// Matching uses the exact runtime type, so a control derived from TextBox is not
				// found. The first match among the direct children wins.
				if(typeof(TextBox)==cell.Controls[i-1].GetType())
					return ((TextBox)cell.Controls[i-1]).Text.Trim();
			}
			return "";
		}

		public static string GetCellItemDropListValue(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				if(typeof(DropDownList)==cell.Controls[i-1].GetType())
					return ((DropDownList)cell.Controls[i-1]).SelectedValue;
			}
			return "";
		}

		public static string GetCellItemRadioBoxListValue(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				if(typeof(RadioButtonList)==cell.Controls[i-1].GetType())
					return ((RadioButtonList)cell.Controls[i-1]).SelectedValue;
			}
			return "";
		}

		public static string GetCellItemTextValue(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				// Each child is tested for Label, then for TextBox, so whichever comes first in
				// the cell supplies the text. Unlike GetCellItemTextBoxValue, the text is returned
				// untrimmed.
				if(typeof(Label)==cell.Controls[i-1].GetType())
					return ((Label)cell.Controls[i-1]).Text;
				if(typeof(TextBox)==cell.Controls[i-1].GetType())
					return ((TextBox)cell.Controls[i-1]).Text;
			}
			return "";
		}
        public static TextBox GetCellItemTextBox(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				if(typeof(TextBox)==cell.Controls[i-1].GetType())
					return ((TextBox)cell.Controls[i-1]);
			}
			return null;
		}

		public static void SetCellItemInvisible(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				Control mControl = cell.Controls[i-1];
				mControl.Visible = false;
			}
		}

		public static CheckBox GetCellItemCheckBox (TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				if(typeof(CheckBox)==cell.Controls[i-1].GetType())
					return ((CheckBox)cell.Controls[i-1]);
			}
			return null;
		}
        public static RadioButton GetCellItemRadioButton(TableCell cell)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				if(typeof(RadioButton)==cell.Controls[i-1].GetType())
					return ((RadioButton)cell.Controls[i-1]);
			}
			return null;
		}
        public static Control GetCellItemWebControl(TableCell cell, Type controlType)
		{
            for (int i = 1; i <= cell.Controls.Count; i++)
			{
				// Compares with the control's immediate base class. It therefore finds controls
				// whose class derives directly from controlType, not instances of controlType
				// itself.
				if(controlType==cell.Controls[i-1].GetType().BaseType)
					return cell.Controls[i-1];
			}
			return null;
		}
        public static Control GetCellItemWebControl(TableCell cell, string controlId)
        {
            for (int i = 1; i <= cell.Controls.Count; i++)
            {
                // Only direct children are checked, so controls nested deeper in the cell are not
                // found.
                if (cell.Controls[i - 1].ID == controlId)
                    return cell.Controls[i - 1];
            }
            return null;
        }

		public static void SetCellTextBoxReadOnly(TableCell cell)
		{
            // In a cell with no TextBox this returns null, and the next line throws
            // NullReferenceException.
            TextBox txtBox = GetCellItemTextBox(cell);
			txtBox.ReadOnly=true;
			txtBox.BackColor=System.Drawing.Color.Transparent;
			txtBox.BorderStyle=BorderStyle.None;
			txtBox.CssClass="gridcell";
		}
		#endregion

		#region 用于绑定DataGrid
		public static void BindDataGrid(DataGrid theGrid, DataTable theTable)
		{
            int tempCurrentPageIndex = theGrid.CurrentPageIndex;
			theGrid.DataSource=theTable;
            // Binding at page 0 first makes PageCount reflect the new data, so the saved index can
            // be checked before it is bound.
            theGrid.CurrentPageIndex = 0;
			theGrid.DataBind();
			
			// 还要判断当前页数是否大于总页数-1。如果大于，则等于总页数-1
			// 所谓的页数大于总页数又是怎么回事？这个时候在网格数据比较好的情况下还真的不会发生，但是
			// 当网格的数据很少的，比如一页数据也没有超过的情况下，CurrentPageIndex的值肯定是0，那么它
			// 如果写1，去看第二页的时候就会出错
            if (tempCurrentPageIndex > theGrid.PageCount - 1)
			{
                // Example: a saved index of 3 with data that now fills 2 pages gives PageCount 2,
                // so the grid moves to index 1, the last page.
                theGrid.CurrentPageIndex = theGrid.PageCount - 1;
			}
			else
			{
                theGrid.CurrentPageIndex = tempCurrentPageIndex;
			}
			theGrid.DataBind();
		}

        public static void BindDataGrid(DataGrid theGrid, DataTable theTable, string sortExpression, int index)
		{
			if (theTable!=null)
			{
				// The sort is set on the table's DefaultView, which is the view the grid binds to.
				// sortExpression must not be null, because it is trimmed.
				if(sortExpression.Trim()!="")
					theTable.DefaultView.Sort=sortExpression;
                // The basic overload reads this value back as the page index to keep or clamp.
                theGrid.CurrentPageIndex = index;
				theGrid.Visible=true;
                BindDataGrid(theGrid,theTable);
			}
			else
			{
				theGrid.Visible = false;
                // Binding null clears rows left from an earlier bind while the grid is hidden.
                theGrid.DataSource = null;
                theGrid.DataBind();
			}
		}
		#endregion

		#region 用于列表控件数据绑定
        /// <summary>
        /// 从ListControl控件中取出所有选择的项放入IList中
        /// </summary>
        /// <param name="listCtl"></param>
        /// <returns></returns>
		public static IList<string> GetListFromListControl(ListControl listCtl)
		{
            IList<string> list = new List<string>();
            // Returns the values of selected items in item order, or an empty list when nothing is
            // selected.
            foreach(ListItem item in listCtl.Items)
            {
                if(item.Selected)
                    list.Add(item.Value.ToString());
            }
            return list;
		}

        /// <summary>
        /// 绑定ListControl控件
        /// </summary>
        /// <param name="listCtl"></param>
        /// <param name="dataSource"></param>
        /// <param name="textField"></param>
        /// <param name="valueField"></param>
        public static void BindListControl(ListControl listCtl, System.Collections.IList dataSource, string textField, string valueField)
        {
            listCtl.Items.Clear();
            listCtl.DataTextField = textField;
            listCtl.DataValueField = valueField;
            listCtl.DataSource = dataSource;
            listCtl.DataBind();
        }
        /// <summary>
        /// 设置ListControl控件的SelectedIndex
        /// </summary>
        /// <param name="listCtl"></param>
        /// <param name="value"></param>
        public static void SetListControlIndex(ListControl listCtl, string value)
		{
			// FindByValue returns null when no item has the value, IndexOf(null) then gives -1,
			// and setting SelectedIndex to -1 clears the selection.
			listCtl.SelectedIndex=listCtl.Items.IndexOf(listCtl.Items.FindByValue(value.Trim()));
		}
		#endregion

		#region 文件上传与下载
		public static void DownLoadFile(HttpResponse response,Stream stream,string fileName)
		{
			// With buffering off, chunks go to the client as they are written instead of being
			// held in memory.
			response.Buffer = false;
			response.AddHeader("Connection", "Keep-Alive");
			response.ContentType = "application/octet-stream";
			response.AddHeader("Content-Disposition", "attachment;filename="+fileName);
			// Content-Length comes from stream.Length, so the stream must support seeking.
			// Position is reset so the whole stream is sent, even if it was read before.
			response.AddHeader("Content-Length",stream.Length.ToString());
			stream.Position = 0;

			try
			{
			while(true)
				//设置循环的目的是为了使读取超出1024个字符的时候，对大于1024个字符的部分进行拷贝
			{
				byte[] bBuffer = new byte[1024];
				int iRead = stream.Read(bBuffer,0,1024 );
				if (iRead == 0)
					break;
				else if (iRead == 1024)
					response.BinaryWrite(bBuffer);
				else
				{
					// A short final read is copied into an exact-size array so the unused tail of
					// the 1024-byte buffer is not sent. For example, a 2500-byte stream goes out
					// as 1024, 1024 and 452 bytes.
					byte[] bBuffer1 = new byte[iRead];
					for( int i=0;i<iRead;i++)
					{
						bBuffer1[i] = bBuffer[i];
					}
					response.BinaryWrite(bBuffer1);
				}
			}
			}
			finally
			{
				// The stream is closed whether or not writing succeeds, so the caller must not use
				// it afterwards.
				stream.Close();
			}
			// Response.End stops page processing, so nothing after this call in the calling page
			// runs.
			response.End();
		}
		#endregion

        /// <summary>
        /// 获得当前站点根目录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetAppBaseURL(HttpRequest request)
        {
            return request.Url.Scheme + "://" + request.Url.Authority;
        }

        #region 用于创建XM返回信息文件的工具
        /// <summary>
        /// 创建一个XmlAttribute
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XmlAttribute CreateXmlAttribute(XmlDocument xmlDoc, string name, string value)
        {
            XmlAttribute xmlAtrrib = xmlDoc.CreateAttribute(name);
            xmlAtrrib.Value = value;
            return xmlAtrrib;
        }

        /// <summary>
        /// 创建Error返回信息
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static XmlDocument CreateErrorXmlDocument(string errorCode, string errorMessage)
        {
            // SecurityElement.Escape replaces quotes, ampersands and angle brackets, so the code
            // and message stay inside their attributes and the string parses.
            string xmlStr = "<XFFInterface code=\"PARTNER_PORTAL\"><Result resultCode=\"ERROR\"  errorCode=\"" + System.Security.SecurityElement.Escape(errorCode) + "\" errorDescription=\"" + System.Security.SecurityElement.Escape(errorMessage) + "\"></Result></XFFInterface>";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlStr);
            return xmlDoc;
        }
        /// <summary>
        /// 创建Success返回信息
        /// </summary>
        /// <returns></returns>
        public static XmlDocument CreateSuccessXmlDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Same root and Result element as the error document, but with resultCode SUCCESS and
            // no error attributes.
            xmlDoc.LoadXml("<XFFInterface code='PARTNER_PORTAL'><Result resultCode='SUCCESS'></Result></XFFInterface>");
            return xmlDoc;
        }
        #endregion
	}//Class_End
}
