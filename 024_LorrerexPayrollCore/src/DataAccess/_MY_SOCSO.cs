/*
 * Keeps rows of the SOCSO table in one in-memory DataSet. Each row ties a YEAR and a WAGES_FROM to
 * WAGES_TO range to five TYPE columns. The Load methods fill table 0 and make a row current, and
 * AddNew appends a new row. The typed properties read the current row and, when set, write both
 * that row and the shared param dictionary. Rewind and MoveNext walk the rows through the table's
 * default view. Save checks the row states, builds the insert, update and delete commands those
 * states need, and hands the changes to the adapter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _MY_SOCSO : myDBConnect
    {
         /// <summary>
         /// Set only by the two-argument constructor; when it is null, commands run without a
         /// transaction.
         /// </summary>
         public IDbTransaction transaction;
         /// <summary>
         /// Each load and each Save assigns a fresh GetAdapter result here, so this holds the
         /// adapter of the last such call.
         /// </summary>
         public IDbDataAdapter dataAdapter;
         /// <summary>
         /// Set only by the two-argument constructor; GetConnection uses ActiveConnection while
         /// this is null.
         /// </summary>
         public IDbConnection connection;

        /// <summary>
        /// This query matches no row, so a Fill with it gives table 0 the SOCSO columns but no
        /// data. AddNew relies on this to get a schema before its first new row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM SOCSO WHERE 1 = 0";
        /// <summary>
        /// Row that the properties read and write. It is null until a load finds a row or AddNew
        /// runs; the getters then give 0 or empty, while the setters throw.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Set by Rewind over the default view; while it is null, MoveNext returns false.
        /// </summary>
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Has one entry per column, keyed by GetParamSyntax() plus the column name so the keys
        /// match the placeholders in the SQL text. The constructor fixes the key set; later code
        /// only replaces values.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        public _MY_SOCSO()
        {
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "YEAR", null);
            param.Add(GetParamSyntax() + "WAGES_FROM", null);
            param.Add(GetParamSyntax() + "WAGES_TO", null);
            param.Add(GetParamSyntax() + "TYPE1_ER", null);
            param.Add(GetParamSyntax() + "TYPE1_EE", null);
            param.Add(GetParamSyntax() + "TYPE2_ER", null);
            param.Add(GetParamSyntax() + "TYPE2_EE", null);
            param.Add(GetParamSyntax() + "TYPE3_ER", null);
        }

        public _MY_SOCSO(IDbConnection aConnection, IDbTransaction aTransaction) : this()
        {
            transaction = aTransaction;
            connection = aConnection;
        }

        /// <summary>
        /// Resets every value to 0, or to an empty string for YEAR, rather than back to the
        /// constructor's nulls; LoadAll and a successful Save both call it.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "YEAR"] = "";
            param[GetParamSyntax() + "WAGES_FROM"] = 0;
            param[GetParamSyntax() + "WAGES_TO"] = 0;
            param[GetParamSyntax() + "TYPE1_ER"] = 0;
            param[GetParamSyntax() + "TYPE1_EE"] = 0;
            param[GetParamSyntax() + "TYPE2_ER"] = 0;
            param[GetParamSyntax() + "TYPE2_EE"] = 0;
            param[GetParamSyntax() + "TYPE3_ER"] = 0;
        }

        /// <summary>
        /// The schema query runs only while the data set has no table; after any load, the new row
        /// joins the loaded rows instead. The new row becomes current in the Added state, so a
        /// following Save inserts it.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;

                dataAdapter.Fill(dataSet);
            }

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Reads the whole table, adding its rows to any already held, and returns true when table
        /// 0 then holds any row, making the first one current. With no rows, the current row is
        /// left as it was.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            IDbCommand selectCMD = GetCommand();
            selectCMD.Connection = GetConnection();

            selectCMD.CommandType = CommandType.Text;
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandText = "SELECT * FROM SOCSO;";

            selectCMD.Transaction = GetTransaction(); ;

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }

            // Resets the parameter values while keeping every key, so a Save after this call builds
            // its commands with a parameter for every column.
            InitializeParam();
            return ret;
        }

         /// <summary>
         /// Selects bands whose WAGES_TO is at or below aWages_To, highest first, so the first row
         /// is the band ending nearest below the given wage. For example, with bands ending at 30,
         /// 50 and 70 and a wage of 60, the band ending at 50 becomes current. Only bands of aYear
         /// are considered.
         /// </summary>
         public virtual bool LoadNearest(string aYear, double aWages_To)
        {
            bool ret = false;
            Dictionary<string, object> _whereParam = new Dictionary<string, object>();
            _whereParam.Add(GetParamSyntax() + "YEAR", aYear);
            _whereParam.Add(GetParamSyntax() + "WAGES_TO", aWages_To);
            IDbCommand selectCMD = CreateParameters(_whereParam);

            selectCMD.Connection = GetConnection();
            selectCMD.CommandType = CommandType.Text;
            // With no band ending at or below the wage, no row comes back: a wage of 20 against
            // bands ending at 30, 50 and 70 finds none. The method then returns false unless rows
            // were already held.
            selectCMD.CommandText = "SELECT * FROM SOCSO WHERE " +
                "  YEAR = " + GetParamSyntax() + "YEAR AND" +
                "  WAGES_TO <= " + GetParamSyntax() + "WAGES_TO" +
                " ORDER BY WAGES_TO DESC;";

            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }

            _whereParam.Clear();
            return ret;
        }

        
        /// <summary>
        /// Loads every band of aYear, not just one row. The first returned becomes current, in
        /// whatever order the database yields, since no ORDER BY is given.
        /// </summary>
        public virtual bool LoadByKey(string aYear)
        {
            bool ret = false;
            Dictionary<string, object> _whereParam = new Dictionary<string, object>();
            _whereParam.Add(GetParamSyntax() + "YEAR", aYear);
            IDbCommand selectCMD = CreateParameters(_whereParam);

            selectCMD.Connection = GetConnection();
            selectCMD.CommandType = CommandType.Text;
            selectCMD.CommandText = "SELECT * FROM SOCSO WHERE " +
                "YEAR = " + GetParamSyntax() + "YEAR;";

            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }

            _whereParam.Clear();
            return ret;
        }

        /// <summary>
        /// Matches WAGES_FROM exactly and across all years. A wage inside a band, such as 40 for a
        /// band from 30 to 50, finds nothing.
        /// </summary>
        public virtual bool LoadByWagesFrom(Decimal Wages_From)
        {
            bool ret = false;
            Dictionary<string, object> _whereParam = new Dictionary<string, object>();
            _whereParam.Add(GetParamSyntax() + "WAGES_FROM", Wages_From);
            IDbCommand selectCMD = CreateParameters(_whereParam);

            selectCMD.Connection = GetConnection();
            selectCMD.CommandType = CommandType.Text;
            selectCMD.CommandText = "SELECT * FROM SOCSO WHERE " +
                "WAGES_FROM = " + GetParamSyntax() + "WAGES_FROM;";

            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }

            _whereParam.Clear();
            return ret;
        }

        /// <summary>
        /// Deleted rows stay in Rows until the changes are accepted, so the loop below still sees
        /// them and can flag the delete. Each flag records that a row state is present, so only the
        /// commands those states need are built.
        /// </summary>
        public virtual void Save()
        {
            bool addnew = false;
            bool update = false;
            bool delete = false;

            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                addnew = true;
                            break;
                            case DataRowState.Modified:
                                update = true;
                            break;
                            case DataRowState.Deleted:
                                delete = true;
                            break;
                        }
                    }
                }

                dataAdapter = GetAdapter();
                if (addnew)
                {
                    // The insert and delete commands are bound to the single param dictionary, which
                    // holds the values of the last row set through the accessors. With more than one
                    // added row, every row is written with those same values.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }


                if (update)
                {
                    // Each changed row is written with its own columns, ID included.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }

                if (delete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Runs, for each changed row, the command matching its state; Unchanged rows send
                // nothing.
                dataAdapter.Update(dataSet);

                InitializeParam();
            }
            catch (Exception er)
            {
                // Any failure comes out as a plain Exception carrying only the original message,
                // so callers cannot catch the provider's own exception type.
                throw new Exception("Error found with details: \n\t"+er.Message);
            }
        }

        /// <summary>
        /// A connection given to the constructor is used first; otherwise the base class's
        /// ActiveConnection is returned.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
            return connection ;

            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks a loaded row Deleted so that Save issues the delete. A row still in the Added
        /// state is removed from the table outright instead.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Without a current row, this reports Detached.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }

        }

        /// <summary>
        /// Counts through the default view, which leaves out rows marked Deleted. After deleting
        /// one of three loaded rows, this gives 2 while Rows.Count still gives 3.
        /// </summary>
        public int RowCount
        {
            get
            {
                int iRet = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    iRet = dataSet.Tables[0].DefaultView.Count;
                }
                return iRet;
            }
        }

        /// <summary>
        /// Leaves the first row of the default view current with the enumerator on it, so a walk is
        /// Rewind, read, then read again after each MoveNext that returns true. With an empty view,
        /// no row is current and MoveNext returns false.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                }
            }
        }

        public bool MoveNext()
        {
            bool ret = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView drv = enumerator.Current as DataRowView;
                currentRow = drv.Row;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Clear removes rows outright rather than marking them Deleted, so a Save afterwards
        /// deletes nothing in the database. The tables and columns stay, so true means table 0
        /// exists and is empty; with no table yet, the result is false.
        /// </summary>
        public bool ClearDataSet()
        {
            bool ret = false;
            dataSet.Clear();

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                ret = true;

            return ret;
        }

        public DataSet GetDataSet
		{ 
		    get 
			{
				return dataSet; 
			}
		}

        /// <summary>
        /// ID is not among the inserted columns. Each "".PadLeft(3, ' ') adds three spaces between
        /// the parts of the SQL text.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand InsertCMD = CreateParameters(param);
            InsertCMD.CommandType = CommandType.Text;
            InsertCMD.CommandText = "INSERT INTO SOCSO (" +
            "". PadLeft(3, ' ') + "YEAR," +
            "". PadLeft(3, ' ') + "WAGES_FROM," +
            "". PadLeft(3, ' ') + "WAGES_TO," +
            "". PadLeft(3, ' ') + "TYPE1_ER," +
            "". PadLeft(3, ' ') + "TYPE1_EE," +
            "". PadLeft(3, ' ') + "TYPE2_ER," +
            "". PadLeft(3, ' ') + "TYPE2_EE," +
            "". PadLeft(3, ' ') + "TYPE3_ER" +
                ") VALUES (" +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "YEAR, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "WAGES_FROM, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "WAGES_TO, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "TYPE1_ER, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "TYPE1_EE, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "TYPE2_ER, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "TYPE2_EE, " +
            "". PadLeft(3, ' ') + "" + GetParamSyntax() + "TYPE3_ER " +
                ");";
            return InsertCMD;
        }

        /// <summary>
        /// Updates every column, matching the row by its ID.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand UpdateCMD = CreateParameters(param);
            UpdateCMD.CommandType = CommandType.Text;
            UpdateCMD.CommandText = "UPDATE SOCSO SET " +
            "". PadLeft(3, ' ') + "YEAR = " + GetParamSyntax() + "YEAR," +
            "". PadLeft(3, ' ') + "WAGES_FROM = " + GetParamSyntax() + "WAGES_FROM," +
            "". PadLeft(3, ' ') + "WAGES_TO = " + GetParamSyntax() + "WAGES_TO," +
            "". PadLeft(3, ' ') + "TYPE1_ER = " + GetParamSyntax() + "TYPE1_ER," +
            "". PadLeft(3, ' ') + "TYPE1_EE = " + GetParamSyntax() + "TYPE1_EE," +
            "". PadLeft(3, ' ') + "TYPE2_ER = " + GetParamSyntax() + "TYPE2_ER," +
            "". PadLeft(3, ' ') + "TYPE2_EE = " + GetParamSyntax() + "TYPE2_EE," +
            "". PadLeft(3, ' ') + "TYPE3_ER = " + GetParamSyntax() + "TYPE3_ER " +
                "WHERE " +
            "". PadLeft(3, ' ') + "ID = " + GetParamSyntax() + "ID;";
            return UpdateCMD;
        }

        /// <summary>
        /// Removes the database row whose ID equals the ID value held in param.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand DeleteCMD = CreateParameters(param);
            DeleteCMD.CommandType = CommandType.Text;
            DeleteCMD.CommandText = "DELETE FROM SOCSO WHERE " +
            "". PadLeft(3, ' ') + "ID = " + GetParamSyntax() + "ID;";
            return DeleteCMD;
        }

        /// <summary>
        /// Constants spelling each SOCSO column name as it appears in the SQL and the row indexers.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string YEAR = "YEAR";
            public const string WAGES_FROM = "WAGES_FROM";
            public const string WAGES_TO = "WAGES_TO";
            public const string TYPE1_ER = "TYPE1_ER";
            public const string TYPE1_EE = "TYPE1_EE";
            public const string TYPE2_ER = "TYPE2_ER";
            public const string TYPE2_EE = "TYPE2_EE";
            public const string TYPE3_ER = "TYPE3_ER";
        }

        /// <summary>
        /// Read-only. The cast needs the column to hold an Int32, so a DBNull, another numeric type
        /// or a missing current row gives 0.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A DBNull YEAR makes the cast throw, so the getter gives an empty string.
        /// </summary>
        public virtual string YEAR
        {
            get
            {
                try
                {
                    return (string)currentRow["YEAR"];
                }
                catch
                {
                    return String.Empty;
                }
            }
            
            // Only the getters catch errors, so assigning with no current row throws before param
            // is touched.
            set
            {
                currentRow["YEAR"] = value;
                param[GetParamSyntax() + "YEAR"] = value;
            }
        }

        public virtual double WAGES_FROM
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["WAGES_FROM"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["WAGES_FROM"] = value;
                param[GetParamSyntax() + "WAGES_FROM"] = value;
            }
        }

        public virtual double WAGES_TO
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["WAGES_TO"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["WAGES_TO"] = value;
                param[GetParamSyntax() + "WAGES_TO"] = value;
            }
        }

        public virtual double TYPE1_ER
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["TYPE1_ER"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["TYPE1_ER"] = value;
                param[GetParamSyntax() + "TYPE1_ER"] = value;
            }
        }

        public virtual double TYPE1_EE
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["TYPE1_EE"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["TYPE1_EE"] = value;
                param[GetParamSyntax() + "TYPE1_EE"] = value;
            }
        }

        public virtual double TYPE2_ER
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["TYPE2_ER"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["TYPE2_ER"] = value;
                param[GetParamSyntax() + "TYPE2_ER"] = value;
            }
        }

        public virtual double TYPE2_EE
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["TYPE2_EE"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["TYPE2_EE"] = value;
                param[GetParamSyntax() + "TYPE2_EE"] = value;
            }
        }

        public virtual double TYPE3_ER
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["TYPE3_ER"]);
                }
                catch
                {
                    return 0;
                }
            }
            
            set
            {
                currentRow["TYPE3_ER"] = value;
                param[GetParamSyntax() + "TYPE3_ER"] = value;
            }
        }

    }
}
