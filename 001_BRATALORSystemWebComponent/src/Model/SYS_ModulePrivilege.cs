/*
 * Holds one privilege record as plain properties: which user (UserId) holds which privilege data
 * (PrivilegeData) on which module (ModuleCode). The module-list query joins a table of the same
 * name on these two keys and reads its privilege data as UserPrivilegeList.
 */
namespace BRATALOR.SystemWebComponent.Model
{
    public class SYS_ModulePrivilege
    {
      

		#region properties

		private int _PrivilegeId;
		
		private int _UserId;

        private string _ModuleCode;
	
		private string _PrivilegeData;


		public int PrivilegeId
		{
			get
			{
				return _PrivilegeId;
			}
			set
			{
				_PrivilegeId=value;
			}
		}
		
		public int UserId
		{
			get
			{
				return _UserId;
			}
			set
			{
				_UserId=value;
			}
		}

        public string ModuleCode
		{
			get
			{
                return _ModuleCode;
			}
			set
			{
                _ModuleCode = value;
			}
		}
		
		public string PrivilegeData
		{
			get
			{
				return _PrivilegeData;
			}
			set
			{
				_PrivilegeData=value;
			}
		}

		#endregion

    }
}
