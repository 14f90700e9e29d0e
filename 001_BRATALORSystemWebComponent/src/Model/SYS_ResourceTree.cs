/*
 * Holds one resource tree node as plain properties; ResourceTreeDao reads and writes these nodes
 * through NHibernate and turns them into TreeSetItem objects. Each node carries its own id, its
 * parent's id and a list of its child nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BRATALOR.SystemWebComponent.Model
{
	/// <summary>
	/// SYS_ResourceTree 的摘要说明
	/// </summary>
	public class SYS_ResourceTree
	{
		public SYS_ResourceTree()
		{
		}

		#region properties

		private string _ShortExtData;
		
		private string _IDTree;
		
		/// <summary>
		/// Trimmed and used both as the tree item's type and as its TYPE entry, so it must not be
		/// null.
		/// </summary>
		private string _TypeCode;
		
		private int _OrderNumber;

		private string _Description;
		
		/// <summary>
		/// Copied into the EXT_PATH entry of the tree item's ExtData, with a null value replaced by
		/// an empty string there.
		/// </summary>
		private string _ExtPath;
	
		/// <summary>
		/// AppendChildResourceTreeNode sets this to the parent node's id before it saves the node.
		/// </summary>
		private int _ParentID;
		
		private string _InternalDescription;
	
		private string _Name;

		private string _Code;
		
		private int _ResourceTreeID;
	
		/// <summary>
		/// Trimmed into the tree item's status, so it must not be null.
		/// </summary>
		private string _StatusCode;


	
		/// <summary>
		/// The child nodes that are walked recursively when a TreeSet is built; each element is
		/// cast to SYS_ResourceTree, so the list must hold only that type.
		/// </summary>
		private IList _ChildNodes;


		public string ShortExtData
		{
			get
			{
				return _ShortExtData;
			}
			set
			{
				_ShortExtData=value;
			}
		}
	
		public string IDTree
		{
			get
			{
				return _IDTree;
			}
			set
			{
				_IDTree=value;
			}
		}
		
		public string TypeCode
		{
			get
			{
				return _TypeCode;
			}
			set
			{
				_TypeCode=value;
			}
		}
		
		public int OrderNumber
		{
			get
			{
				return _OrderNumber;
			}
			set
			{
				_OrderNumber=value;
			}
		}
		
		
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				_Description=value;
			}
		}

		public string ExtPath
		{
			get
			{
				return _ExtPath;
			}
			set
			{
				_ExtPath=value;
			}
		}
		
		public int ParentID
		{
			get
			{
				return _ParentID;
			}
			set
			{
				_ParentID=value;
			}
		}
		
		public string InternalDescription
		{
			get
			{
				return _InternalDescription;
			}
			set
			{
				_InternalDescription=value;
			}
		}
		
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name=value;
			}
		}

		public string Code
		{
			get
			{
				return _Code;
			}
			set
			{
				_Code=value;
			}
		}
		
		public int ResourceTreeID
		{
			get
			{
				return _ResourceTreeID;
			}
			set
			{
				_ResourceTreeID=value;
			}
		}
		
		public string StatusCode
		{
			get
			{
				return _StatusCode;
			}
			set
			{
				_StatusCode=value;
			}
		}

	

		public IList ChildNodes
		{
			get
			{
				return _ChildNodes;
			}
			set
			{
				_ChildNodes=value;
			}
		}

		#endregion

    }
}
