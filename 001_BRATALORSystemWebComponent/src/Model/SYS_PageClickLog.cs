/*
 * Holds one page-click log record as a mutable object: each property simply reads and writes its
 * own private field, with no validation, defaults or other logic, so whatever is assigned is
 * returned unchanged.
 */
using System;

namespace BRATALOR.SystemWebComponent.Model
{
    public class SYS_PageClickLog
    {
		private System.String _FromIP;
		/// <summary>
		/// Stays 0 when never assigned; nothing here checks that it matches an existing user.
		/// </summary>
		private System.Int32 _UserID;
		private System.String _PageName;
		/// <summary>
		/// Stays 0 until the caller assigns an identifier.
		/// </summary>
		private System.Int32 _ClickLogID;
		/// <summary>
		/// Not initialised, so it reads as DateTime.MinValue until set, unlike the user record's
		/// timestamps, which default to construction time.
		/// </summary>
		private System.DateTime _ClickDate;
		private System.String _ClickPath;
		private System.String _RefUrl;
		private System.String _PostData;
		private System.String _ModuleName;
		private System.String _Parameter;

        public SYS_PageClickLog()
        { }

		public System.String FromIP
		{
			get{ return _FromIP; }
			set{ _FromIP = value; }
		}

		public System.Int32 UserID
		{
			get{ return _UserID; }
			set{ _UserID = value; }
		}

		public System.String PageName
		{
			get{ return _PageName; }
			set{ _PageName = value; }
		}

		public System.Int32 ClickLogID
		{
			get{ return _ClickLogID; }
			set{ _ClickLogID = value; }
		}

		public System.DateTime ClickDate
		{
			get{ return _ClickDate; }
			set{ _ClickDate = value; }
		}

		public System.String ClickPath
		{
			get{ return _ClickPath; }
			set{ _ClickPath = value; }
		}

		public System.String RefUrl
		{
			get{ return _RefUrl; }
			set{ _RefUrl = value; }
		}

		public System.String PostData
		{
			get{ return _PostData; }
			set{ _PostData = value; }
		}

		public System.String ModuleName
		{
			get{ return _ModuleName; }
			set{ _ModuleName = value; }
		}

		public System.String Parameter
		{
			get{ return _Parameter; }
			set{ _Parameter = value; }
		}
    }
}
