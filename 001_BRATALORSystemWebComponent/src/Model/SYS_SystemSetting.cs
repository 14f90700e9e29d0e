/*
 * Holds one system-setting record as a mutable object whose properties only read and write their
 * own private fields, with no validation, defaults or derived values, so unassigned strings stay
 * null.
 */
using System;

namespace BRATALOR.SystemWebComponent.Model
{
    public class SYS_SystemSetting
    {
		/// <summary>
		/// Stays 0 until the caller assigns an identifier.
		/// </summary>
		private System.Int32 _SystemSettingID;
		private System.String _CreatedBy;
		private System.String _SystemSettingValue;
		/// <summary>
		/// Both audit dates have no initialiser and read as DateTime.MinValue until assigned,
		/// unlike the defaults in the user record.
		/// </summary>
		private System.DateTime _CreatedDate;
		private System.DateTime _UpdatedDate;
		private System.String _UpdatedBy;
		private System.String _SystemSettingCode;
		/// <summary>
		/// Nothing links this to SystemSettingValue: either, both or neither may hold text at once.
		/// </summary>
		private System.String _LargeSystemSettingValue;
		private System.String _SwitchCode;

        public SYS_SystemSetting()
        { }

		public System.Int32 SystemSettingID
		{
			get{ return _SystemSettingID; }
			set{ _SystemSettingID = value; }
		}

		public System.String CreatedBy
		{
			get{ return _CreatedBy; }
			set{ _CreatedBy = value; }
		}

		public System.String SystemSettingValue
		{
			get{ return _SystemSettingValue; }
			set{ _SystemSettingValue = value; }
		}

		public System.DateTime CreatedDate
		{
			get{ return _CreatedDate; }
			set{ _CreatedDate = value; }
		}

		public System.DateTime UpdatedDate
		{
			get{ return _UpdatedDate; }
			set{ _UpdatedDate = value; }
		}

		public System.String UpdatedBy
		{
			get{ return _UpdatedBy; }
			set{ _UpdatedBy = value; }
		}

		public System.String SystemSettingCode
		{
			get{ return _SystemSettingCode; }
			set{ _SystemSettingCode = value; }
		}

		public System.String LargeSystemSettingValue
		{
			get{ return _LargeSystemSettingValue; }
			set{ _LargeSystemSettingValue = value; }
		}

		public System.String SwitchCode
		{
			get{ return _SwitchCode; }
			set{ _SwitchCode = value; }
		}
    }
}
