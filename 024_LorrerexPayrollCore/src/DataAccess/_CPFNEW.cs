/*
 * Keeps rows of one rate table in a disconnected DataSet and exposes the row under a cursor
 * through typed properties. Load methods fill the shared dataSet through an adapter from the base
 * class. Rewind and MoveNext walk the first table's default view and move currentRow. Each
 * property setter writes both to currentRow and to the param dictionary, and Save hands that
 * dictionary to the insert, update and delete builders before one adapter Update call. The table
 * name defaults to CPFNEW, and an explicit connection given to a constructor takes priority over
 * the inherited one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Summary description for _CPFNEW.
	/// </summary>
	public class _CPFNEW : myDBConnect
	{
		/// <summary>
		/// Backing field for TABLENAME; a null value or one that is only whitespace makes the
		/// getter fall back to the default name.
		/// </summary>
		private string _TABLENAME;
		/// <summary>
		/// The name is concatenated straight into every SQL string built here, so it must be a
		/// usable table identifier. For example, assigning "  " makes the getter return "CPFNEW".
		/// </summary>
		public string TABLENAME
		{
			get
			{if (_TABLENAME != null && _TABLENAME.Trim() != "") return _TABLENAME; else return "CPFNEW";}

			set
			{_TABLENAME = value;}
		}

        /// <summary>
        /// The transaction attached to each command built here; it stays null when the
        /// parameterless constructor is used, and commands then carry no transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// When null, GetConnection falls back to the inherited ActiveConnection.
        /// </summary>
        public IDbConnection connection;                              
		/// <summary>
		/// The row the typed properties read and write. It is null before any load or AddNew, and
		/// then getters return their default value while setters throw.
		/// </summary>
		private DataRow currentRow=null;
		/// <summary>
		/// Created by Rewind over the first table's DefaultView and advanced by MoveNext; null
		/// means no walk is in progress.
		/// </summary>
		private IEnumerator enumerator=null;
		/// <summary>
		/// Every load fills into this same DataSet, and Fill adds rows to the existing table rather
		/// than replacing it, so rows from earlier loads remain until ClearDataSet is called.
		/// </summary>
		protected DataSet dataSet=new DataSet();
		/// <summary>
		/// Entries are keyed by GetParamSyntax() plus the column name. Setters keep them in step
		/// with currentRow, and Save passes this dictionary to the command builders; it is public,
		/// so callers can also write entries directly.
		/// </summary>
		public Dictionary<String,Object> param=new Dictionary< String,Object>();		
      		
		/// <summary>
		/// Registers one null entry per column, so later code only overwrites by indexer; calling
		/// Add again for an existing key would throw.
		/// </summary>
		public _CPFNEW()
		{
			// ID is registered here, but only the update and delete statements use it, as their
			// row key.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "YEAR", null);
			param.Add(GetParamSyntax() + "CPF_CAT", null);
			param.Add(GetParamSyntax() + "CPF_AGE_TYPE", null);
			param.Add(GetParamSyntax() + "AGE_FROM", null);
			param.Add(GetParamSyntax() + "AGE_TO", null);
			param.Add(GetParamSyntax() + "AGE_CODE", null);
			param.Add(GetParamSyntax() + "DESCRIPTION", null);
			param.Add(GetParamSyntax() + "SALARY_TO1", null);
			param.Add(GetParamSyntax() + "SALARY_TO2", null);
			param.Add(GetParamSyntax() + "SALARY_TO3", null);
			param.Add(GetParamSyntax() + "SALARY_TO4", null);
			param.Add(GetParamSyntax() + "SALARY_TO5", null);
			param.Add(GetParamSyntax() + "S1_EE", null);
			param.Add(GetParamSyntax() + "S1_ER", null);
			param.Add(GetParamSyntax() + "S1_MINUS_EE", null);
			param.Add(GetParamSyntax() + "S1_MINUS_ER", null);
			param.Add(GetParamSyntax() + "S1_ADD_EE", null);
			param.Add(GetParamSyntax() + "S1_ADD_ER", null);
			param.Add(GetParamSyntax() + "S2_EE", null);
			param.Add(GetParamSyntax() + "S2_ER", null);
			param.Add(GetParamSyntax() + "S2_MINUS_EE", null);
			param.Add(GetParamSyntax() + "S2_MINUS_ER", null);
			param.Add(GetParamSyntax() + "S2_ADD_EE", null);
			param.Add(GetParamSyntax() + "S2_ADD_ER", null);
			param.Add(GetParamSyntax() + "S3_EE", null);
			param.Add(GetParamSyntax() + "S3_ER", null);
			param.Add(GetParamSyntax() + "S3_MINUS_EE", null);
			param.Add(GetParamSyntax() + "S3_MINUS_ER", null);
			param.Add(GetParamSyntax() + "S3_ADD_EE", null);
			param.Add(GetParamSyntax() + "S3_ADD_ER", null);
			param.Add(GetParamSyntax() + "S4_EE", null);
			param.Add(GetParamSyntax() + "S4_ER", null);
			param.Add(GetParamSyntax() + "S4_MINUS_EE", null);
			param.Add(GetParamSyntax() + "S4_MINUS_ER", null);
			param.Add(GetParamSyntax() + "S4_ADD_EE", null);
			param.Add(GetParamSyntax() + "S4_ADD_ER", null);
			param.Add(GetParamSyntax() + "S5_AW_EE", null);
			param.Add(GetParamSyntax() + "S5_AW_ER", null);
			param.Add(GetParamSyntax() + "S5_OW_EE", null);
			param.Add(GetParamSyntax() + "S5_OW_ER", null);
			param.Add(GetParamSyntax() + "S5_MAXWAGE_EE", null);
			param.Add(GetParamSyntax() + "S5_MAXWAGE_ER", null);
			// EMP_R4 and EMP_E4 take part in insert and update, but they have no typed property
			// and InitializeParam does not reset them, so their values come only from direct
			// writes to param.
			param.Add(GetParamSyntax() + "EMP_R4", null);
			param.Add(GetParamSyntax() + "EMP_E4", null);
			
		}        

		/// <summary>
		/// Binds to the caller's connection and transaction so loads and saves run inside that
		/// transaction, and sets the default table name.
		/// </summary>
		public _CPFNEW(IDbConnection connection, IDbTransaction transaction):this()
        {
            this.transaction = transaction;
            this.connection = connection;
			TABLENAME = "CPFNEW";
        }

        /// <summary>
        /// Only the exact string "1" selects CPFNEW; any other value, including null or "01",
        /// selects CPFNEW2.
        /// </summary>
        public _CPFNEW(IDbConnection connection, IDbTransaction transaction,string sTYPE):this()
        {
            this.transaction = transaction;
            this.connection = connection;
			if (sTYPE=="1")
				TABLENAME = "CPFNEW";
			else
				TABLENAME = "CPFNEW2";

        }


		/// <summary>
		/// Puts placeholder values into the parameters after a successful Save: zero for numeric
		/// columns (ID included) and an empty string for text columns.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] =  0;
			param[GetParamSyntax() + "YEAR"] =  "";
			param[GetParamSyntax() + "CPF_CAT"] =  "";
			param[GetParamSyntax() + "CPF_AGE_TYPE"] =  "";
			param[GetParamSyntax() + "AGE_FROM"] =  0;
			param[GetParamSyntax() + "AGE_TO"] =  0;
			param[GetParamSyntax() + "AGE_CODE"] =  "";
			param[GetParamSyntax() + "DESCRIPTION"] =  "";
			param[GetParamSyntax() + "SALARY_TO1"] =  0;
			param[GetParamSyntax() + "SALARY_TO2"] =  0;
			param[GetParamSyntax() + "SALARY_TO3"] =  0;
			param[GetParamSyntax() + "SALARY_TO4"] =  0;
			param[GetParamSyntax() + "SALARY_TO5"] =  0;
			param[GetParamSyntax() + "S1_EE"] =  0;
			param[GetParamSyntax() + "S1_ER"] =  0;
			param[GetParamSyntax() + "S1_MINUS_EE"] =  0;
			param[GetParamSyntax() + "S1_MINUS_ER"] =  0;
			param[GetParamSyntax() + "S1_ADD_EE"] =  0;
			param[GetParamSyntax() + "S1_ADD_ER"] =  0;
			param[GetParamSyntax() + "S2_EE"] =  0;
			param[GetParamSyntax() + "S2_ER"] =  0;
			param[GetParamSyntax() + "S2_MINUS_EE"] =  0;
			param[GetParamSyntax() + "S2_MINUS_ER"] =  0;
			param[GetParamSyntax() + "S2_ADD_EE"] =  0;
			param[GetParamSyntax() + "S2_ADD_ER"] =  0;
			param[GetParamSyntax() + "S3_EE"] =  0;
			param[GetParamSyntax() + "S3_ER"] =  0;
			param[GetParamSyntax() + "S3_MINUS_EE"] =  0;
			param[GetParamSyntax() + "S3_MINUS_ER"] =  0;
			param[GetParamSyntax() + "S3_ADD_EE"] =  0;
			param[GetParamSyntax() + "S3_ADD_ER"] =  0;
			param[GetParamSyntax() + "S4_EE"] =  0;
			param[GetParamSyntax() + "S4_ER"] =  0;
			param[GetParamSyntax() + "S4_MINUS_EE"] =  0;
			param[GetParamSyntax() + "S4_MINUS_ER"] =  0;
			param[GetParamSyntax() + "S4_ADD_EE"] =  0;
			param[GetParamSyntax() + "S4_ADD_ER"] =  0;
			param[GetParamSyntax() + "S5_AW_EE"] =  0;
			param[GetParamSyntax() + "S5_AW_ER"] =  0;
			param[GetParamSyntax() + "S5_OW_EE"] =  0;
			param[GetParamSyntax() + "S5_OW_ER"] =  0;
			param[GetParamSyntax() + "S5_MAXWAGE_EE"] =  0;
			param[GetParamSyntax() + "S5_MAXWAGE_ER"] =  0;
		}

        /// <summary>
        /// Builds the table schema lazily on first use, then appends a new row and makes it
        /// current. The new row is in the Added state, which Save detects to attach an insert
        /// command.
        /// </summary>
        public virtual void AddNew() 
		{
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand c = GetCommand();
				c.Connection = GetConnection();
				c.CommandType = CommandType.Text;
				c.Transaction = GetTransaction();

				// The condition 1=0 matches no rows, so Fill creates the table with its columns
				// but loads no data.
				c.CommandText = "SELECT * FROM " + TABLENAME + " WHERE 1=0;";

				// dataAdapter is inherited and is reassigned here, by the load methods and by
				// Save, so the adapter from the last of these calls is the one held.
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = c;
				dataAdapter.Fill(dataSet);
			}
			// If an earlier load already created Tables[0], the new row joins that table next to
			// the loaded rows.
			currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);			
		}

		/// <summary>
		/// Unlike the other loads, this passes CONNECTSTRING to GetAdapter instead of setting the
		/// command connection from GetConnection; it still attaches the transaction. It returns
		/// true when the table holds any row after filling, and rows from earlier loads count too.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool recordFound = false;
			dataAdapter = GetAdapter("SELECT * FROM "+ TABLENAME +";", CONNECTSTRING);
         dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				recordFound = true;
			}
			// Rewind starts the enumerator and sets currentRow to the first row of the view, so
			// MoveNext can go on from there.
			Rewind();
         return recordFound;
      }

		/// <summary>
		/// Matches on the four key columns. Rows already in the table stay there, so with 10 rows
		/// from LoadAll and no match here it still returns true, with row 0 of the earlier load
		/// current. It does not call Rewind, so call Rewind before walking its results with
		/// MoveNext.
		/// </summary>
		public virtual bool LoadByKey(string YEAR, string CPF_CAT, string CPF_AGE_TYPE, double AGE_FROM)
		{
			bool recordFound = false;
			// This local dictionary hides the field of the same name, so a lookup leaves the
			// values the setters stored for Save untouched.
			Dictionary< String,Object> param=new Dictionary< String,Object>();			
			param.Add(GetParamSyntax() + "YEAR", YEAR);
			param.Add(GetParamSyntax() + "CPF_CAT", CPF_CAT);
			param.Add(GetParamSyntax() + "CPF_AGE_TYPE", CPF_AGE_TYPE);
			param.Add(GetParamSyntax() + "AGE_FROM", AGE_FROM);

			IDbCommand c = CreateParameters(param);
			c.Connection = GetConnection();
			c.CommandType = CommandType.Text;
			// Key values go in as parameters, while the table name is concatenated into the text.
			c.CommandText = "SELECT * FROM "+ TABLENAME +" WHERE YEAR = " + GetParamSyntax() + "YEAR AND CPF_CAT = " + GetParamSyntax() + "CPF_CAT AND CPF_AGE_TYPE = " + GetParamSyntax() + "CPF_AGE_TYPE AND AGE_FROM = " + GetParamSyntax() + "AGE_FROM;";
			c.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = c;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				recordFound = true;
			}
			// Clearing the local dictionary has no effect on the field that Save uses.
			param.Clear();
			return recordFound;
		}
		/// <summary>
		/// Can match many rows for one year and category; only the first row of the table becomes
		/// current, and the rest are reached through Rewind and MoveNext.
		/// </summary>
		public virtual bool LoadByKey(string YEAR, string CPF_CAT)
		{
			bool recordFound = false;
			Dictionary< String,Object> param=new Dictionary< String,Object>();			
			param.Add(GetParamSyntax() + "YEAR", YEAR);
			param.Add(GetParamSyntax() + "CPF_CAT", CPF_CAT);

			IDbCommand c = CreateParameters(param);
			c.Connection = GetConnection();
			c.CommandType = CommandType.Text;
			c.CommandText = "SELECT * FROM "+ TABLENAME +" WHERE YEAR = " + GetParamSyntax() + "YEAR AND CPF_CAT = " + GetParamSyntax() + "CPF_CAT;";
			c.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = c;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				recordFound = true;
			}
			param.Clear();
			return recordFound;
		}

		/// <summary>
		/// Scans the row states first and attaches only the commands that are needed, because an
		/// adapter Update throws when it meets a changed row whose matching command is not set.
		/// </summary>
		public virtual void Save()
		{
			bool Added = false;
			bool Modified = false;
			bool Deleted = false;

			try
			{
				// With no table yet, Tables[0] throws here, and the catch below wraps that error
				// like any other.
				if(dataSet.Tables[0].Rows.Count > 0 )
				{
					foreach (DataRow r in dataSet.Tables[0].Rows)
					{
						switch (r.RowState)
						{
							case DataRowState.Added:
								Added = true;
							break;
							case DataRowState.Modified:
								Modified = true;
							break;
							case DataRowState.Deleted:
								Deleted = true;
							break;
						}
					}
				}

				dataAdapter = GetAdapter();

				if (Added )
				{
					// Each builder receives the shared param dictionary, so CreateParameters works
					// from the values the setters last stored there.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (Modified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (Deleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Sends each Added, Modified or Deleted row through its matching command; by the
				// adapter's default, rows that succeed are accepted and become Unchanged.
				dataAdapter.Update(dataSet);
				// Runs only after Update succeeds; if Update fails, param keeps the values it had.
				InitializeParam();
		    }
			catch (Exception e)
			{
				// Only the message is kept: the new exception carries neither the original type
				// nor an inner exception, so callers can catch only Exception.
				throw new Exception("Error found with details: \n\t" + e.Message);
			}
		}

		/// <summary>
		/// The connection passed to a constructor wins; otherwise the base class's ActiveConnection
		/// is used.
		/// </summary>
		public  IDbConnection GetConnection()
        {
            if (connection != null)

                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns null when no transaction was supplied, and commands then run without one.
        /// </summary>
        public  IDbTransaction GetTransaction()
        {
            return transaction;
        }

		/// <summary>
		///  This function is used to Delete this Datarow
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			// Only marks the row Deleted in the DataSet, and the database row is removed by the
			// delete command at Save. A row still in the Added state is removed from the table at
			// once instead.
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Returns the RowState of the current datarow
		/// </summary>
		public DataRowState RowState()
		{
			// Reports Detached when no row is current, the same state a row has before it is added
			// to a table.
			if (dataSet.Tables[0] != null && currentRow != null )
			{
				return currentRow.RowState;
			}
			else
			{
				// Callers should treat this as "no current row", not as a real row state.
				return DataRowState.Detached;
			}
		}

		/// <summary>
		/// Gets the Number of Records in this DataSet
		/// </summary>
		public int RowCount
		{
			get
			{
				int recordCount = 0;
				if(dataSet.Tables.Count> 0 && dataSet.Tables[0] != null )
				{
					// DefaultView hides rows marked Deleted by default, so DeleteCurrentRow lowers
					// this count before Save is called.
					recordCount = dataSet.Tables[0].DefaultView.Count;
				}
				return recordCount;
			}
		}

		/// <summary>
		/// Moves back to the first row of the DataSet
		/// </summary>
		public void Rewind()
		{
			// Clears the cursor first, so an empty table leaves no current row and MoveNext then
			// returns false.
			currentRow = null;
			enumerator=null;
			if(dataSet.Tables[0] != null )
			{
				if(dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator= dataSet.Tables[0].DefaultView.GetEnumerator();
					// A fresh enumerator sits before the first element; this call places it on the
					// first row, and later MoveNext calls go on from the second.
					enumerator.MoveNext();
					DataRowView drv = (DataRowView) enumerator.Current;
					currentRow = drv.Row;
				}
			}
		}

		/// <summary>
		/// Returns false when Rewind has not set up an enumerator or the rows are used up, and
		/// currentRow then stays on the last row. With 3 rows, Rewind shows row 0, two MoveNext
		/// calls show rows 1 and 2, and the third returns false with row 2 still current.
		/// </summary>
		public bool MoveNext()
		{
			bool res = false;
	
			if(enumerator != null && enumerator.MoveNext())	
			{
				DataRowView drv = (DataRowView) enumerator.Current;
				currentRow = drv.Row;
				res = true;
			}
			return res;
		}
		
		/// <summary>
		///  This method clears all of the records from the DataSet
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			
			// Removes the rows but keeps the tables and their schema, so Tables.Count is
			// unchanged. currentRow and the enumerator are not reset here, so call Rewind or a
			// load before using the properties again.
			dataSet.Clear();
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;
			
			return result;
		}

		/// <summary>
		///  GetDataSet returns the CPFNEW DataSet
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				// Returns a reference to the live DataSet, so changes made through it are the ones
				// Save later sends.
				return dataSet;
			}
		}


		/// <summary>
		/// Names every column except ID, so no ID value is sent for a new row.
		/// </summary>
		protected  IDbCommand CreateInsertCommand(Dictionary< String,Object> param)
		{
			IDbCommand c = CreateParameters(param);
			c.CommandType = CommandType.Text;
			// The placeholders follow the column order, and each takes its value from the matching
			// param entry.
			c.CommandText = "INSERT INTO "+ TABLENAME +"(YEAR, CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, AGE_CODE, DESCRIPTION, SALARY_TO1, SALARY_TO2, SALARY_TO3, SALARY_TO4, SALARY_TO5, S1_EE, S1_ER, S1_MINUS_EE, S1_MINUS_ER, S1_ADD_EE, S1_ADD_ER, S2_EE, S2_ER, S2_MINUS_EE, S2_MINUS_ER, S2_ADD_EE, S2_ADD_ER, S3_EE, S3_ER, S3_MINUS_EE, S3_MINUS_ER, S3_ADD_EE, S3_ADD_ER, S4_EE, S4_ER, S4_MINUS_EE, S4_MINUS_ER, S4_ADD_EE, S4_ADD_ER, S5_AW_EE, S5_AW_ER, S5_OW_EE, S5_OW_ER, S5_MAXWAGE_EE, S5_MAXWAGE_ER, EMP_R4, EMP_E4) VALUES (" + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "CPF_CAT, " + GetParamSyntax() + "CPF_AGE_TYPE, " + GetParamSyntax() + "AGE_FROM, " + GetParamSyntax() + "AGE_TO, " + GetParamSyntax() + "AGE_CODE, " + GetParamSyntax() + "DESCRIPTION, " + GetParamSyntax() + "SALARY_TO1, " + GetParamSyntax() + "SALARY_TO2, " + GetParamSyntax() + "SALARY_TO3, " + GetParamSyntax() + "SALARY_TO4, " + GetParamSyntax() + "SALARY_TO5, " + GetParamSyntax() + "S1_EE, " + GetParamSyntax() + "S1_ER, " + GetParamSyntax() + "S1_MINUS_EE, " + GetParamSyntax() + "S1_MINUS_ER, " + GetParamSyntax() + "S1_ADD_EE, " + GetParamSyntax() + "S1_ADD_ER, " + GetParamSyntax() + "S2_EE, " + GetParamSyntax() + "S2_ER, " + GetParamSyntax() + "S2_MINUS_EE, " + GetParamSyntax() + "S2_MINUS_ER, " + GetParamSyntax() + "S2_ADD_EE, " + GetParamSyntax() + "S2_ADD_ER, " + GetParamSyntax() + "S3_EE, " + GetParamSyntax() + "S3_ER, " + GetParamSyntax() + "S3_MINUS_EE, " + GetParamSyntax() + "S3_MINUS_ER, " + GetParamSyntax() + "S3_ADD_EE, " + GetParamSyntax() + "S3_ADD_ER, " + GetParamSyntax() + "S4_EE, " + GetParamSyntax() + "S4_ER, " + GetParamSyntax() + "S4_MINUS_EE, " + GetParamSyntax() + "S4_MINUS_ER, " + GetParamSyntax() + "S4_ADD_EE, " + GetParamSyntax() + "S4_ADD_ER, " + GetParamSyntax() + "S5_AW_EE, " + GetParamSyntax() + "S5_AW_ER, " + GetParamSyntax() + "S5_OW_EE, " + GetParamSyntax() + "S5_OW_ER, " + GetParamSyntax() + "S5_MAXWAGE_EE, " + GetParamSyntax() + "S5_MAXWAGE_ER, " + GetParamSyntax() + "EMP_R4, " + GetParamSyntax() + "EMP_E4);";
			return c;
		}

		/// <summary>
		/// Writes every column, and the WHERE clause uses the ID entry of param. ID has no setter,
		/// so that entry changes only through direct writes or InitializeParam.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary< String,Object> param)
		{
			IDbCommand c = CreateParameters(param);
			c.CommandType = CommandType.Text;
			c.CommandText = "UPDATE " + TABLENAME + " SET YEAR=" + GetParamSyntax() + "YEAR, CPF_CAT=" + GetParamSyntax() + "CPF_CAT, CPF_AGE_TYPE=" + GetParamSyntax() + "CPF_AGE_TYPE, AGE_FROM=" + GetParamSyntax() + "AGE_FROM, AGE_TO=" + GetParamSyntax() + "AGE_TO, AGE_CODE=" + GetParamSyntax() + "AGE_CODE, DESCRIPTION=" + GetParamSyntax() + "DESCRIPTION, SALARY_TO1=" + GetParamSyntax() + "SALARY_TO1, SALARY_TO2=" + GetParamSyntax() + "SALARY_TO2, SALARY_TO3=" + GetParamSyntax() + "SALARY_TO3, SALARY_TO4=" + GetParamSyntax() + "SALARY_TO4, SALARY_TO5=" + GetParamSyntax() + "SALARY_TO5, S1_EE=" + GetParamSyntax() + "S1_EE, S1_ER=" + GetParamSyntax() + "S1_ER, S1_MINUS_EE=" + GetParamSyntax() + "S1_MINUS_EE, S1_MINUS_ER=" + GetParamSyntax() + "S1_MINUS_ER, S1_ADD_EE=" + GetParamSyntax() + "S1_ADD_EE, S1_ADD_ER=" + GetParamSyntax() + "S1_ADD_ER, S2_EE=" + GetParamSyntax() + "S2_EE, S2_ER=" + GetParamSyntax() + "S2_ER, S2_MINUS_EE=" + GetParamSyntax() + "S2_MINUS_EE, S2_MINUS_ER=" + GetParamSyntax() + "S2_MINUS_ER, S2_ADD_EE=" + GetParamSyntax() + "S2_ADD_EE, S2_ADD_ER=" + GetParamSyntax() + "S2_ADD_ER, S3_EE=" + GetParamSyntax() + "S3_EE, S3_ER=" + GetParamSyntax() + "S3_ER, S3_MINUS_EE=" + GetParamSyntax() + "S3_MINUS_EE, S3_MINUS_ER=" + GetParamSyntax() + "S3_MINUS_ER, S3_ADD_EE=" + GetParamSyntax() + "S3_ADD_EE, S3_ADD_ER=" + GetParamSyntax() + "S3_ADD_ER, S4_EE=" + GetParamSyntax() + "S4_EE, S4_ER=" + GetParamSyntax() + "S4_ER, S4_MINUS_EE=" + GetParamSyntax() + "S4_MINUS_EE, S4_MINUS_ER=" + GetParamSyntax() + "S4_MINUS_ER, S4_ADD_EE=" + GetParamSyntax() + "S4_ADD_EE, S4_ADD_ER=" + GetParamSyntax() + "S4_ADD_ER, S5_AW_EE=" + GetParamSyntax() + "S5_AW_EE, S5_AW_ER=" + GetParamSyntax() + "S5_AW_ER, S5_OW_EE=" + GetParamSyntax() + "S5_OW_EE, S5_OW_ER=" + GetParamSyntax() + "S5_OW_ER, S5_MAXWAGE_EE=" + GetParamSyntax() + "S5_MAXWAGE_EE, S5_MAXWAGE_ER=" + GetParamSyntax() + "S5_MAXWAGE_ER, EMP_R4=" + GetParamSyntax() + "EMP_R4, EMP_E4=" + GetParamSyntax() + "EMP_E4 WHERE ID=" + GetParamSyntax() + "ID;";
			return c;
		}

		/// <summary>
		/// Deletes by the ID entry of param alone, so that entry must hold the key of the row being
		/// removed.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary< String,Object> param)
		{
			IDbCommand c = CreateParameters(param);
			c.CommandType = CommandType.Text;
			c.CommandText = "DELETE FROM " + TABLENAME + " WHERE ID=" + GetParamSyntax() + "ID;";
			return c;
		}

		// The column names of the CPFNEW DataSet.
		public class ColumnNames 
		{
			/// <summary>
			/// Column name constants for indexing currentRow or the DataTable; EMP_R4 and EMP_E4
			/// are not listed.
			/// </summary>
			public const string ID="ID";
			public const string YEAR="YEAR";
			public const string CPF_CAT="CPF_CAT";
			public const string CPF_AGE_TYPE="CPF_AGE_TYPE";
			public const string AGE_FROM="AGE_FROM";
			public const string AGE_TO="AGE_TO";
			public const string AGE_CODE="AGE_CODE";
			public const string DESCRIPTION="DESCRIPTION";
			public const string SALARY_TO1="SALARY_TO1";
			public const string SALARY_TO2="SALARY_TO2";
			public const string SALARY_TO3="SALARY_TO3";
			public const string SALARY_TO4="SALARY_TO4";
			public const string SALARY_TO5="SALARY_TO5";
			public const string S1_EE="S1_EE";
			public const string S1_ER="S1_ER";
			public const string S1_MINUS_EE="S1_MINUS_EE";
			public const string S1_MINUS_ER="S1_MINUS_ER";
			public const string S1_ADD_EE="S1_ADD_EE";
			public const string S1_ADD_ER="S1_ADD_ER";
			public const string S2_EE="S2_EE";
			public const string S2_ER="S2_ER";
			public const string S2_MINUS_EE="S2_MINUS_EE";
			public const string S2_MINUS_ER="S2_MINUS_ER";
			public const string S2_ADD_EE="S2_ADD_EE";
			public const string S2_ADD_ER="S2_ADD_ER";
			public const string S3_EE="S3_EE";
			public const string S3_ER="S3_ER";
			public const string S3_MINUS_EE="S3_MINUS_EE";
			public const string S3_MINUS_ER="S3_MINUS_ER";
			public const string S3_ADD_EE="S3_ADD_EE";
			public const string S3_ADD_ER="S3_ADD_ER";
			public const string S4_EE="S4_EE";
			public const string S4_ER="S4_ER";
			public const string S4_MINUS_EE="S4_MINUS_EE";
			public const string S4_MINUS_ER="S4_MINUS_ER";
			public const string S4_ADD_EE="S4_ADD_EE";
			public const string S4_ADD_ER="S4_ADD_ER";
			public const string S5_AW_EE="S5_AW_EE";
			public const string S5_AW_ER="S5_AW_ER";
			public const string S5_OW_EE="S5_OW_EE";
			public const string S5_OW_ER="S5_OW_ER";
			public const string S5_MAXWAGE_EE="S5_MAXWAGE_EE";
			public const string S5_MAXWAGE_ER="S5_MAXWAGE_ER";
		}

		/// <summary>
		/// Read-only. It returns 0 when no row is current, when the value is DBNull (as for a row
		/// from AddNew), or when the stored value is not a boxed int.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try{return (int) currentRow["ID"];}
				catch {return 0;}
			}
		}
		
		/// <summary>
		/// Every getter swallows any failure and returns its default, so a new row whose YEAR is
		/// still DBNull reads as "".
		/// </summary>
		public virtual string YEAR
		{
			get
			{
				try{return (string) currentRow["YEAR"];}
				catch {return "";}
			}
			
			// Every setter needs a current row. Writing to an Unchanged row that was loaded turns
			// it Modified, and that is what makes Save attach the update command.
			set
			{
				currentRow["YEAR"] = value;
				param[GetParamSyntax() + "YEAR"] = value;
			}
		}
		
		public virtual string CPF_CAT
		{
			get
			{
				try{return (string) currentRow["CPF_CAT"];}
				catch {return "";}
			}
			
			set
			{
				currentRow["CPF_CAT"] = value;
				param[GetParamSyntax() + "CPF_CAT"] = value;
			}
		}
		
		public virtual string CPF_AGE_TYPE
		{
			get
			{
				try{return (string) currentRow["CPF_AGE_TYPE"];}
				catch {return "";}
			}
			
			set
			{
				currentRow["CPF_AGE_TYPE"] = value;
				param[GetParamSyntax() + "CPF_AGE_TYPE"] = value;
			}
		}
		
		/// <summary>
		/// The (double) cast is an unboxing, so if the column holds decimal or int values this
		/// getter returns 0 even when the row has a value.
		/// </summary>
		public virtual double AGE_FROM
		{
			get
			{
				try{return (double) currentRow["AGE_FROM"];}
				catch {return 0;}
			}
			
			set
			{
				// The same boxed double goes to both the row and param, so the row and the next
				// insert or update carry the same value.
				currentRow["AGE_FROM"] = value;
				param[GetParamSyntax() + "AGE_FROM"] = value;
			}
		}
		
		public virtual double AGE_TO
		{
			get
			{
				try{return (double) currentRow["AGE_TO"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["AGE_TO"] = value;
				param[GetParamSyntax() + "AGE_TO"] = value;
			}
		}
		
		public virtual string AGE_CODE
		{
			get
			{
				try{return (string) currentRow["AGE_CODE"];}
				catch {return "";}
			}
			
			set
			{
				currentRow["AGE_CODE"] = value;
				param[GetParamSyntax() + "AGE_CODE"] = value;
			}
		}
		
		public virtual string DESCRIPTION
		{
			get
			{
				try{return (string) currentRow["DESCRIPTION"];}
				catch {return "";}
			}
			
			set
			{
				currentRow["DESCRIPTION"] = value;
				param[GetParamSyntax() + "DESCRIPTION"] = value;
			}
		}
		
		/// <summary>
		/// SALARY_TO1 to SALARY_TO5 follow the same pattern: a double getter that falls back to 0
		/// and a setter that writes to both the row and param.
		/// </summary>
		public virtual double SALARY_TO1
		{
			get
			{
				try{return (double) currentRow["SALARY_TO1"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["SALARY_TO1"] = value;
				param[GetParamSyntax() + "SALARY_TO1"] = value;
			}
		}
		
		public virtual double SALARY_TO2
		{
			get
			{
				try{return (double) currentRow["SALARY_TO2"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["SALARY_TO2"] = value;
				param[GetParamSyntax() + "SALARY_TO2"] = value;
			}
		}
		
		public virtual double SALARY_TO3
		{
			get
			{
				try{return (double) currentRow["SALARY_TO3"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["SALARY_TO3"] = value;
				param[GetParamSyntax() + "SALARY_TO3"] = value;
			}
		}
		
		public virtual double SALARY_TO4
		{
			get
			{
				try{return (double) currentRow["SALARY_TO4"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["SALARY_TO4"] = value;
				param[GetParamSyntax() + "SALARY_TO4"] = value;
			}
		}
		
		public virtual double SALARY_TO5
		{
			get
			{
				try{return (double) currentRow["SALARY_TO5"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["SALARY_TO5"] = value;
				param[GetParamSyntax() + "SALARY_TO5"] = value;
			}
		}
		
		/// <summary>
		/// The S1 to S4 groups each have six double columns handled like the salary ones; a getter
		/// returns 0 whenever the cast fails or no row is current.
		/// </summary>
		public virtual double S1_EE
		{
			get
			{
				try{return (double) currentRow["S1_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_EE"] = value;
				param[GetParamSyntax() + "S1_EE"] = value;
			}
		}
		
		public virtual double S1_ER
		{
			get
			{
				try{return (double) currentRow["S1_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_ER"] = value;
				param[GetParamSyntax() + "S1_ER"] = value;
			}
		}
		
		public virtual double S1_MINUS_EE
		{
			get
			{
				try{return (double) currentRow["S1_MINUS_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_MINUS_EE"] = value;
				param[GetParamSyntax() + "S1_MINUS_EE"] = value;
			}
		}
		
		public virtual double S1_MINUS_ER
		{
			get
			{
				try{return (double) currentRow["S1_MINUS_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_MINUS_ER"] = value;
				param[GetParamSyntax() + "S1_MINUS_ER"] = value;
			}
		
		}
		public virtual double S1_ADD_EE
		{
			get
			{
				try{return (double) currentRow["S1_ADD_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_ADD_EE"] = value;
				param[GetParamSyntax() + "S1_ADD_EE"] = value;
			}
		
		}
		public virtual double S1_ADD_ER
		{
			get
			{
				try{return (double) currentRow["S1_ADD_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S1_ADD_ER"] = value;
				param[GetParamSyntax() + "S1_ADD_ER"] = value;
			}
		}

		/// <summary>
		/// Assigning a value equal to the current one still goes through the row indexer and still
		/// updates param.
		/// </summary>
		public virtual double S2_EE
		{
			get
			{
				try{return (double) currentRow["S2_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_EE"] = value;
				param[GetParamSyntax() + "S2_EE"] = value;
			}
		}
		
		public virtual double S2_ER
		{
			get
			{
				try{return (double) currentRow["S2_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_ER"] = value;
				param[GetParamSyntax() + "S2_ER"] = value;
			}
		}
		
		public virtual double S2_MINUS_EE
		{
			get
			{
				try{return (double) currentRow["S2_MINUS_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_MINUS_EE"] = value;
				param[GetParamSyntax() + "S2_MINUS_EE"] = value;
			}
		}
		
		public virtual double S2_MINUS_ER
		{
			get
			{
				try{return (double) currentRow["S2_MINUS_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_MINUS_ER"] = value;
				param[GetParamSyntax() + "S2_MINUS_ER"] = value;
			}
		}
		
		public virtual double S2_ADD_EE
		{
			get
			{
				try{return (double) currentRow["S2_ADD_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_ADD_EE"] = value;
				param[GetParamSyntax() + "S2_ADD_EE"] = value;
			}
		}
		
		public virtual double S2_ADD_ER
		{
			get
			{
				try{return (double) currentRow["S2_ADD_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S2_ADD_ER"] = value;
				param[GetParamSyntax() + "S2_ADD_ER"] = value;
			}
		}

		/// <summary>
		/// A value written here is sent only at Save, and only if this row is Added or Modified at
		/// that point.
		/// </summary>
		public virtual double S3_EE
		{
			get
			{
				try{return (double) currentRow["S3_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_EE"] = value;
				param[GetParamSyntax() + "S3_EE"] = value;
			}
		}
		
		public virtual double S3_ER
		{
			get
			{
				try{return (double) currentRow["S3_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_ER"] = value;
				param[GetParamSyntax() + "S3_ER"] = value;
			}
		}
		
		public virtual double S3_MINUS_EE
		{
			get
			{
				try{return (double) currentRow["S3_MINUS_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_MINUS_EE"] = value;
				param[GetParamSyntax() + "S3_MINUS_EE"] = value;
			}
		}
		
		public virtual double S3_MINUS_ER
		{
			get
			{
				try{return (double) currentRow["S3_MINUS_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_MINUS_ER"] = value;
				param[GetParamSyntax() + "S3_MINUS_ER"] = value;
			}
		}
		
		public virtual double S3_ADD_EE
		{
			get
			{
				try{return (double) currentRow["S3_ADD_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_ADD_EE"] = value;
				param[GetParamSyntax() + "S3_ADD_EE"] = value;
			}
		}
		
		public virtual double S3_ADD_ER
		{
			get
			{
				try{return (double) currentRow["S3_ADD_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S3_ADD_ER"] = value;
				param[GetParamSyntax() + "S3_ADD_ER"] = value;
			}
		}

		/// <summary>
		/// Setter order does not matter; the builders read all entries of param at Save time.
		/// </summary>
		public virtual double S4_EE
		{
			get
			{
				try{return (double) currentRow["S4_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_EE"] = value;
				param[GetParamSyntax() + "S4_EE"] = value;
			}
		}
		
		public virtual double S4_ER
		{
			get
			{
				try{return (double) currentRow["S4_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_ER"] = value;
				param[GetParamSyntax() + "S4_ER"] = value;
			}
		}
		
		public virtual double S4_MINUS_EE
		{
			get
			{
				try{return (double) currentRow["S4_MINUS_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_MINUS_EE"] = value;
				param[GetParamSyntax() + "S4_MINUS_EE"] = value;
			}
		}
		
		public virtual double S4_MINUS_ER
		{
			get
			{
				try{return (double) currentRow["S4_MINUS_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_MINUS_ER"] = value;
				param[GetParamSyntax() + "S4_MINUS_ER"] = value;
			}
		}
		
		public virtual double S4_ADD_EE
		{
			get
			{
				try{return (double) currentRow["S4_ADD_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_ADD_EE"] = value;
				param[GetParamSyntax() + "S4_ADD_EE"] = value;
			}
		}
		
		public virtual double S4_ADD_ER
		{
			get
			{
				try{return (double) currentRow["S4_ADD_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S4_ADD_ER"] = value;
				param[GetParamSyntax() + "S4_ADD_ER"] = value;
			}
		}

		/// <summary>
		/// The S5 group has six double columns (AW, OW and MAXWAGE pairs), handled like the groups
		/// above.
		/// </summary>
		public virtual double S5_AW_EE
		{
			get
			{
				try{return (double) currentRow["S5_AW_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_AW_EE"] = value;
				param[GetParamSyntax() + "S5_AW_EE"] = value;
			}
		}
		
		public virtual double S5_AW_ER
		{
			get
			{
				try{return (double) currentRow["S5_AW_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_AW_ER"] = value;
				param[GetParamSyntax() + "S5_AW_ER"] = value;
			}
		}
		
		public virtual double S5_OW_EE
		{
			get
			{
				try{return (double) currentRow["S5_OW_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_OW_EE"] = value;
				param[GetParamSyntax() + "S5_OW_EE"] = value;
			}
		}
		
		public virtual double S5_OW_ER
		{
			get
			{
				try{return (double) currentRow["S5_OW_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_OW_ER"] = value;
				param[GetParamSyntax() + "S5_OW_ER"] = value;
			}
		}
		
		public virtual double S5_MAXWAGE_EE
		{
			get
			{
				try{return (double) currentRow["S5_MAXWAGE_EE"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_MAXWAGE_EE"] = value;
				param[GetParamSyntax() + "S5_MAXWAGE_EE"] = value;
			}
		}
		
		/// <summary>
		/// Like every setter, this throws if called before a load or AddNew has made a row current.
		/// </summary>
		public virtual double S5_MAXWAGE_ER
		{
			get
			{
				try{return (double) currentRow["S5_MAXWAGE_ER"];}
				catch {return 0;}
			}
			
			set
			{
				currentRow["S5_MAXWAGE_ER"] = value;
				param[GetParamSyntax() + "S5_MAXWAGE_ER"] = value;
			}
		}


	}
}
