/*
 * Wraps a single SQL Server connection shared by every method of an instance. Each method opens it
 * for one operation and closes it again, so calls on one instance must not overlap.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace BRATALOR.Utility.DataAccessUtil
{
	/// <summary>
	/// DataAccessBase 的摘要说明。
	/// </summary>
	public class DataAccessBase
	{
		protected SqlConnection conn = null;

		public DataAccessBase(string mConnString)
		{
			conn = new SqlConnection(mConnString);
		}

		/// <summary>
		/// Throws if the ConnectionString app setting is missing, because ToString is called on the
		/// null lookup result.
		/// </summary>
		public DataAccessBase():this(ConfigurationManager.AppSettings["ConnectionString"].ToString())
		{
		}

		protected bool CheckConnection()
		{
			try
			{
				// Success means the server accepted the connection string; any exception is
				// swallowed and reported as false.
				conn.Open();
				conn.Close();
				return true;
			}
			catch(Exception)
			{
                return false;
			}
		}

		protected void ExecuteCommand(SqlCommand cmd)
		{
			try
			{
				cmd.Connection = conn;
				conn.Open();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				conn.Close();
			}
		}

		public DataTable GetData(string sql)
		{
			SqlCommand cmd = new SqlCommand(sql, conn);
			SqlDataAdapter adapter = new SqlDataAdapter(cmd);
			DataTable table = new DataTable();
			try
			{
				conn.Open();
				adapter.Fill(table);
			}
			finally
			{
				conn.Close();
			}
			return table;
		}
	}
}
