/*
 * Holds one user record as a mutable object whose properties only read and write private fields,
 * with no validation or derived values. Unlike the other model records, some fields get defaults
 * when the object is built: both audit user names start as "SYS", both audit timestamps start at
 * the local time of construction, and Gender starts as "N". Every other string stays null and
 * UserID stays 0 until a caller assigns them.
 */
using BRATALOR.Utility.DataAccessUtil;
using System;
using BRATALOR.SystemWebComponent.DataAccess;

namespace BRATALOR.SystemWebComponent.Model
{
    public class SYS_User
    {
        private string _TypeCode;
        private string _Attribute02;
        private string _Attribute03;
        private string _Attribute01;
        private string _CountryCode;
        private string _StreetAddress;
        private string _Groups;
        private string _Attribute04;
        private string _Attribute05;
        private string _PhotoPath;
        private string _City;
        private string _StatusCode;
        private string _Telephone;
        /// <summary>
        /// Stored and returned exactly as assigned; this class applies no hashing or other
        /// transformation to the value.
        /// </summary>
        private string _LoginPassword;
        private string _FullName;
        private string _LoginName;
        private string _InternalDescription;
        private string _Email;
        private string _Description;
        private int _UserID;

        /// <summary>
        /// Defaults to "SYS", so an object built without a caller-supplied user still carries a
        /// non-null audit name.
        /// </summary>
        private string _UpdatedBy = "SYS";
        /// <summary>
        /// DateTime.Now is read once per instance at construction, so an object built early and
        /// used later still carries its construction time until a caller resets it.
        /// </summary>
        private DateTime _UpdatedDate = DateTime.Now;        
        /// <summary>
        /// Defaults to "N" rather than null; a caller that never sets Gender reads back "N".
        /// </summary>
        private string _Gender = "N";
        private string _CretedBy = "SYS";
        /// <summary>
        /// Filled by a separate DateTime.Now read during the same construction, so it can differ
        /// very slightly from _UpdatedDate.
        /// </summary>
        private DateTime _CreatedDate = DateTime.Now;
        private string _ExtData;
        private string _ZipCode; 

        /// <summary>
        /// The body is empty because the defaults come from the field initialisers above, which run
        /// before it.
        /// </summary>
        public SYS_User()
        { }

		public string UpdatedBy
		{
			get { return _UpdatedBy; }
			set { _UpdatedBy = value; }
		}

        public string TypeCode
        {
            get { return _TypeCode; }
            set { _TypeCode = value; }
        }

        public string Attribute02
        {
            get { return _Attribute02; }
            set { _Attribute02 = value; }
        }

        public string Attribute03
        {
            get { return _Attribute03; }
            set { _Attribute03 = value; }
        }

        /// <summary>
        /// The setter replaces the construction-time value; changing other properties never
        /// refreshes this date.
        /// </summary>
        public DateTime UpdatedDate
        {
            get { return _UpdatedDate; }
            set { _UpdatedDate = value; }
        }

        public string Attribute01
        {
            get { return _Attribute01; }
            set { _Attribute01 = value; }
        }

        public string CountryCode
        {
            get { return _CountryCode; }
            set { _CountryCode = value; }
        }

        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }

        public string StreetAddress
        {
            get { return _StreetAddress; }
            set { _StreetAddress = value; }
        }

        public string Groups
        {
            get { return _Groups; }
            set { _Groups = value; }
        }

        public string Attribute04
        {
            get { return _Attribute04; }
            set { _Attribute04 = value; }
        }

        public string Attribute05
        {
            get { return _Attribute05; }
            set { _Attribute05 = value; }
        }

        public string PhotoPath
        {
            get { return _PhotoPath; }
            set { _PhotoPath = value; }
        }

        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value; }
        }

        public string Telephone
        {
            get { return _Telephone; }
            set { _Telephone = value; }
        }

        public string LoginPassword
        {
            get { return _LoginPassword; }
            set { _LoginPassword = value; }
        }

        public string FullName
        {
            get { return _FullName; }
            set { _FullName = value; }
        }

		public string CretedBy
		{
			get { return _CretedBy; }
			set { _CretedBy = value; }
		}

        public string LoginName
        {
            get { return _LoginName; }
            set { _LoginName = value; }
        }

        public string InternalDescription
        {
            get { return _InternalDescription; }
            set { _InternalDescription = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }

	    public string ExtData
	    {
			get { return _ExtData; }
			set { _ExtData = value; }
	    }

        public string ZipCode
        {
            get { return _ZipCode; }
            set { _ZipCode = value; }
        }
    }
}
