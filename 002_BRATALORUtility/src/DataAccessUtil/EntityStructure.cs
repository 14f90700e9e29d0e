/*
 * Describes a table's schema: its name, a primary key name that can be set after construction, and
 * an ordered list of FieldStructure entries built by AddFields, each with a column name, a type as
 * text and a required flag.
 */
using System.Collections;

namespace BRATALOR.Utility.DataAccessUtil
{
	public class EntityStructure
	{
		protected string tableName;
		protected ArrayList entityFields;
		/// <summary>
		/// Empty until SetPK is called, so PrimayKey returns an empty string rather than null.
		/// </summary>
		protected string pkName = "";
		public string PrimayKey
		{
			get
			{
				return pkName;
			}
		}

		public void SetPK(string mPKName)
		{
			pkName = mPKName;
		}

		public string TableName
		{
			get
			{
				return tableName;
			}
		}
		public ArrayList EntityFields
		{
			get
			{
				return entityFields;
			}
		}

		public EntityStructure(string mTableName)
		{
			tableName = mTableName;
			entityFields = new ArrayList(1000);
		}

		public void AddFields(string mFieldName, string mFieldType, bool mRequired)
		{
			entityFields.Add(new FieldStructure(mFieldName, mFieldType, mRequired));
		}

		public class FieldStructure
		{
			public string FieldName;
			public string FieldType;
			public bool Required;

			public FieldStructure(string mFieldName, string mFieldType, bool mRequired)
			{
				FieldName = mFieldName;
				FieldType = mFieldType;
				Required = mRequired;
			}
		}
	}
}
