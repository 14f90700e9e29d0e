/*
 * Builds and runs SQL Server insert, update, delete and select statements for one table described
 * by an EntityStructure, over one SqlConnection held by the object. Write methods take column
 * values from a SortedList keyed by column name and bind them as string parameters against the
 * physical table name. Reads fill a DataSet table stored under the logical name. Every method
 * opens the connection only if it finds it closed, and closes it only in that case, so a caller
 * who opens it first keeps it open across several calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Data.SqlClient;

//
// 此部分是数据访问层的对象类。
// 数据层是复杂系统的第一层，负责基础数据的访问。
// 此函数通常功能包含：
// 1、基础的数据库对象的访问方法；
// 2、数据的基本数据规范校验；
// 3、数据访问，的事务处理；
//

namespace BRATALOR.Utility.DataAccessUtil
{
    /// <summary>
    /// 数据操作对象基类
    /// </summary>
    public class DataAccessObj
    {
        protected DataSet internalData;            // 保存DataSet,用于DataBind
        protected DataRow currentDataRow;            // 用户指向Grid当前的数据行
        protected EntityStructure dataAccessInfo;            // 保存当前对象的数据库列信息
        protected string connString;                 // 数据库链接串
        /// <summary>
        /// SQL statements target tableName, while GetData fills the DataSet table named
        /// logicTableName; the two differ only when a physical name is passed to a constructor.
        /// </summary>
        protected string tableName;                  // 数据表名（物理）
        protected string logicTableName;             // 当前操作的逻辑表名        
        /// <summary>
        /// Shared by every method; its open or closed state decides whether a method opens and
        /// closes it itself.
        /// </summary>
        protected SqlConnection conn;            // 链接DataBase的对象SqlConnection,屏蔽原始链接

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="mDataAccessInfo"></param>
        /// <param name="mConnString"></param>
        public DataAccessObj(EntityStructure mDataAccessInfo, string mConnString)
        {
            this.dataAccessInfo = mDataAccessInfo;
            this.connString = mConnString;
            // Physical and logical names both come from the EntityStructure here, so SQL and
            // DataSet use the same table name.
            this.tableName = mDataAccessInfo.TableName;
            this.logicTableName = mDataAccessInfo.TableName;
            // The object gets its own connection, which stays closed until a method needs it.
            this.conn = new System.Data.SqlClient.SqlConnection(this.connString);
        }

        /// <summary>
        /// Lets SQL go to a different physical table while DataSet results are still stored under
        /// the EntityStructure's logical table name.
        /// </summary>
        public DataAccessObj(EntityStructure mDataAccessInfo, string mPhysicsTableName, string mConnString)
        {
            this.dataAccessInfo = mDataAccessInfo;
            this.connString = mConnString;
            this.tableName = mPhysicsTableName;
            this.logicTableName = mDataAccessInfo.TableName;
            this.conn = new System.Data.SqlClient.SqlConnection(this.connString);
        }

        /// <summary>
        /// Uses a connection supplied by the caller, so several objects can share one open
        /// connection; connString is stored but is not used to open this connection.
        /// </summary>
        public DataAccessObj(EntityStructure mDataAccessInfo, string mPhysicsTableName, SqlConnection mConn, string mConnString)
        {
            this.dataAccessInfo = mDataAccessInfo;
            this.connString = mConnString;
            this.tableName = mPhysicsTableName;
            this.logicTableName = mDataAccessInfo.TableName;
            this.conn = mConn;
        }
        
        /// <summary>
        /// Holds a DataSet for binding; the GetData methods take their DataSet as a parameter
        /// rather than using this one.
        /// </summary>
        public DataSet CoreBaseData
        {
            get { return internalData; }
            set { this.internalData = value; }
        }

        public DataRow CurrentDataRow
        {
            get { return currentDataRow; }
            set { this.currentDataRow = value; }
        }

        /// <summary>
        /// 插入一行数据
        /// </summary>
        /// <param name="row"></param>
        public void InsertData(SortedList row)
        {
            string ExeSQL = "insert into " + this.tableName;
            string fieldSQL = " (";
            string valueSQL = " (";
            bool firstPair = true;
            List<SqlParameter> parameters = new List<SqlParameter>();

            // The loop index i is one-based and becomes the parameter suffix, so entries with a
            // null value are skipped but still use up their number.
            for (int i = 1; i <= row.Count; i++)
            {
                if (row.GetByIndex(i - 1) != null)
                {
                    if (firstPair != true)
                    {
                        fieldSQL += ",";
                        valueSQL += ",";
                    }
                    else
                        firstPair = false;
                    fieldSQL += QuoteIdentifier(row.GetKey(i - 1).ToString());
                    valueSQL = valueSQL + "@p" + i;
                    // Each value is bound as its ToString() text, and columns appear in the
                    // SortedList's key order.
                    parameters.Add(new SqlParameter("@p" + i, row.GetByIndex(i - 1).ToString()));
                }

            }

            fieldSQL = fieldSQL + ")";
            valueSQL = valueSQL + ")";

            // Worked example: keys A, B, C with B null give "insert into T ([A],[C])Values
            // (@p1,@p3)".
            ExeSQL = ExeSQL + fieldSQL + "Values" + valueSQL;

            SqlCommand myExeCommand = new SqlCommand(ExeSQL, this.conn);
            myExeCommand.Parameters.AddRange(parameters.ToArray());

            bool blnShouldClose = false;

            // Opens only when closed and remembers doing so, so a connection the caller already
            // opened is left open afterwards.
            if (this.conn.State == ConnectionState.Closed)
            {
                //this should not happen for the time
                blnShouldClose = true;
                this.conn.Open();
            }

            try
            {
                myExeCommand.ExecuteNonQuery();
            }
            catch (System.Exception mye)
            {
                throw mye;
            }            
            finally
            {
                // Closed only if this method opened it.
                if (blnShouldClose)
                    this.conn.Close();
            }
            
        }

        /// <summary>
        /// 插入一行数据，并返回一个自动增长的列值，oledb不支持
        /// </summary>
        /// <param name="row"></param>
        public Int32 InsertData(SortedList row, SqlTransaction trans)
        {
            // Same statement building as the other InsertData, but the command runs inside trans,
            // which must belong to this.conn.
            string ExeSQL = "insert into " + this.tableName;
            string fieldSQL = " (";
            string valueSQL = " (";
            bool firstPair = true;
            List<SqlParameter> parameters = new List<SqlParameter>();

            for (int i = 1; i <= row.Count; i++)
            {
                if (row.GetByIndex(i - 1) != null)
                {
                    if (firstPair != true)
                    {
                        fieldSQL += ",";
                        valueSQL += ",";
                    }
                    else
                        firstPair = false;
                    fieldSQL += QuoteIdentifier(row.GetKey(i - 1).ToString());
                    valueSQL = valueSQL + "@p" + i;
                    parameters.Add(new SqlParameter("@p" + i, row.GetByIndex(i - 1).ToString()));
                }

            }

            fieldSQL = fieldSQL + ")";
            valueSQL = valueSQL + ")";

            ExeSQL = ExeSQL + fieldSQL + "Values" + valueSQL;
            // A second statement selects @@identity, the last identity value generated in this
            // connection's session, so ExecuteScalar returns the new row's identity in the same
            // round trip.
            ExeSQL = ExeSQL + ";\n\r select @@identity;";

            SqlCommand myExeCommand = new SqlCommand(ExeSQL, this.conn, trans);
            myExeCommand.Parameters.AddRange(parameters.ToArray());

            // 因为新ＳＱＬ语句可以返回刚插入的数据的ＩＤ,像以往那样先关闭数据库再新建
            // 再插入的方法将增大资源消耗，影响效率。

            bool blnShouldClose = false;

            if (this.conn.State == ConnectionState.Closed)
            {
                //this should not happen for the time
                blnShouldClose = true;
                this.conn.Open();
            }

            try
            {
                // ExecuteScalar gives the first column of the first row, which is turned into text
                // and parsed; int.Parse throws when no numeric identity comes back.
                return int.Parse(myExeCommand.ExecuteScalar().ToString());
            }
            catch (System.Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    this.conn.Close();
            }
        }

        /// <summary>
        /// 更新数据行（指定主键的列）
        /// </summary>
        /// <param name="row"></param>
        /// <param name="primaryKey"></param>
        public void UpdateData(SortedList row, int primaryKey)
        {
            string ExeSQL = "update " + this.tableName + " set ";
            string pairSQL = "";
            bool firstPair = true;
            List<SqlParameter> parameters = new List<SqlParameter>();

            for (int i = 1; i <= row.Count; i++)
            {
                if (row.GetByIndex(i - 1) != null)
                {
                    if (firstPair != true)
                        pairSQL += ",";
                    else
                        firstPair = false;

                    // Null values are skipped, so their columns are left unchanged rather than set
                    // to NULL.
                    pairSQL = pairSQL + QuoteIdentifier(row.GetKey(i - 1).ToString()) + "=@p" + i;
                    parameters.Add(new SqlParameter("@p" + i, row.GetByIndex(i - 1).ToString()));
                }
            }

            // The key column name from EntityStructure.PrimayKey and the integer key are written
            // into the text: with PrimayKey Id and key 5, a row {Name: x} gives "update T set
            // [Name]=@p1 where Id=5".
            ExeSQL = ExeSQL + pairSQL + " where " + this.dataAccessInfo.PrimayKey + "=" + primaryKey;

            SqlCommand MyExeCommand = new SqlCommand(ExeSQL, this.conn);
            MyExeCommand.Parameters.AddRange(parameters.ToArray());

            // Same open-if-closed rule as InsertData.
            bool blnShouldClose = conn.State == ConnectionState.Closed;
            if (blnShouldClose)
                conn.Open();

            try
            {
                MyExeCommand.ExecuteNonQuery();
            }
            catch (System.Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="pk"></param>
        public void DeleteData(int pk)
        {
            string ExeSQL = "delete " + this.tableName;

            // Deletes every row whose PrimayKey column equals pk, for example "delete T where
            // Id=7"; no matching row is not an error.
            ExeSQL = ExeSQL + " where " + dataAccessInfo.PrimayKey + "=" + pk;

            SqlCommand MyExeCommand = new SqlCommand(ExeSQL, conn);

            bool blnShouldClose = conn.State == ConnectionState.Closed;
            if (blnShouldClose)
                conn.Open();

            try
            {
                MyExeCommand.ExecuteNonQuery();
            }
            catch (System.Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// 从数据库读取数据表
        /// </summary>
        /// <param name="mDs"></param>
        /// <param name="mFieldList"></param>
        /// <param name="mOrder"></param>
        /// <param name="mWhere"></param>
        public void GetData(DataSet mDs, string mFieldList, string mOrder, string mWhere)
        {
            string tempSQL;

            // An empty or null filter becomes the always-true 1=1, so the where clause stays valid
            // and all rows are read.
            if (mWhere == "" || mWhere == null)
                mWhere = "1=1";
            bool blnShouldClose = conn.State == ConnectionState.Closed;
            try
            {
                if (blnShouldClose)
                    conn.Open();
                // mFieldList, mWhere and mOrder are inserted as SQL text, so callers must pass
                // valid column lists and expressions.
                tempSQL = "select " + mFieldList + " from " + this.tableName + " where " + mWhere;

                if (mOrder != "" && mOrder != null)
                    tempSQL = tempSQL + " order by " + mOrder;

                SqlDataAdapter tempDSCommand = new SqlDataAdapter(tempSQL, conn);

                // The DataSet must already contain a table named logicTableName, or the indexer
                // returns null and Clear throws; clearing first makes the fill replace old rows
                // instead of appending.
                mDs.Tables[this.logicTableName].Rows.Clear();
                // Fill writes into that existing table, matching result columns by name.
                tempDSCommand.Fill(mDs, this.logicTableName);
            }
            catch (Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// 从数据库读取数据表
        /// </summary>
        /// <param name="mTable"></param>
        /// <param name="mSQL"></param>
        public void GetData(DataTable mTable, string mSQL)
        {
            bool blnShouldClose = conn.State == ConnectionState.Closed;
            try
            {
                if (blnShouldClose)
                    conn.Open();

                SqlDataAdapter tempDSCommand = new SqlDataAdapter(mSQL, conn);

                // Runs mSQL as given; rows are added to whatever mTable already holds, since the
                // table is not cleared here.
                tempDSCommand.Fill(mTable);
            }
            catch (Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// 从数据库读取数据表
        /// </summary>
        /// <param name="mDs"></param>
        /// <param name="mFieldList"></param>
        /// <param name="mOrder"></param>
        /// <param name="mWhere"></param>
        /// <param name="mMaxSize"></param>
        public void GetData(DataSet mDs, string mFieldList, string mOrder, string mWhere, int mMaxSize)
        {
            string tempSQL;

            if (mWhere == "" || mWhere == null)
                mWhere = "1=1";

            bool blnShouldClose = conn.State == ConnectionState.Closed;
            try
            {
                if (blnShouldClose)
                    conn.Open();
                tempSQL = "select " + mFieldList + " from " + this.tableName + " where " + mWhere;

                if (mOrder != "" && mOrder != null)
                    tempSQL = tempSQL + " order by " + mOrder;

                SqlDataAdapter tempDSCommand = new SqlDataAdapter(tempSQL, conn);

                mDs.Tables[this.logicTableName].Rows.Clear();
                // Reads from record 0 and keeps at most mMaxSize rows; for example, 50 keeps the
                // first 50 rows of the ordered result.
                tempDSCommand.Fill(mDs, 0, mMaxSize, this.logicTableName);
            }
            catch (Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// 从数据库读取数据表
        /// </summary>
        /// <param name="mDs"></param>
        /// <param name="mWhere"></param>
        public void GetData(DataSet mDs, string mWhere)
        {
            string tempSQL;

            if (mWhere == "" || mWhere == null)
                mWhere = "1=1";

            bool blnShouldClose = conn.State == ConnectionState.Closed;
            try
            {
                if (blnShouldClose)
                    conn.Open();
                // Always selects every column, with no ordering.
                tempSQL = "select * from " + this.tableName + " where " + mWhere;

                SqlDataAdapter tempDSCommand = new SqlDataAdapter(tempSQL, conn);

                mDs.Tables[this.logicTableName].Rows.Clear();
                tempDSCommand.Fill(mDs, this.logicTableName);
            }
            catch (Exception mye)
            {
                throw mye;
            }
            finally
            {
                if (blnShouldClose)
                    conn.Close();
            }
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles any closing bracket, so a]b becomes [a]]b]
        /// and the name cannot end the identifier early.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes so text can sit inside a quoted SQL literal; for example, it's
        /// becomes it''s.
        /// </summary>
        private string ConvertValueForSQL(string val)
        {
            string result = val;
            result = result.Replace("'", "''");

            return result;
        }

    }
}
