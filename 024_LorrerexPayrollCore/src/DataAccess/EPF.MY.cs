/*
 * Reads and writes rows of the EPF table through one in-memory DataSet whose first table serves as
 * a cursor with a current row. The load methods fill that table and point the current row at its
 * first row. The typed properties read the current row, and their setters write both to that row
 * and to the shared param dictionary. Save turns the table's added, modified and deleted rows into
 * INSERT, UPDATE and DELETE commands and sends them through the adapter, then resets param. Every
 * command uses the connection and transaction given to the second constructor, and falls back to
 * the base class's ActiveConnection when no connection was given.
 */
using System;
using System.Data;
using System.Collections;
using Lorrerex.PayrollCore.Connection;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.DataAccess
{
	#region _EPF_MY

	public class _EPF_MY : myDBConnect
	{		
		
		/// <summary>
		/// Passed to every command through GetTransaction. It stays null unless the two-argument
		/// constructor sets it.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by a fresh GetAdapter() result on each load and on each Save, so it only holds
		/// the adapter from the latest operation.
		/// </summary>
		public IDbDataAdapter dataAdapter ;
		/// <summary>
		/// When set, GetConnection returns this connection instead of the base class's
		/// ActiveConnection.
		/// </summary>
		public IDbConnection connection;

		public class ColumnNames 
		{
			public const String EPF_DESC = "EPF_DESC";
			public const String AGE_CODE = "AGE_CODE";
			public const String EPF_AGE_TYPE = "EPF_AGE_TYPE";
			public const String SALARY_FROM1 = "SALARY_FROM1";
			public const String EPF_CLASS = "EPF_CLASS";
			public const String ID = "ID";
			public const String SALARY_TO1 = "SALARY_TO1";
			public const String AGE_FROM = "AGE_FROM";
			public const String AGE_TO = "AGE_TO";
			public const String EMP_ER2 = "EMP_ER2";
			public const String EMP_ER1 = "EMP_ER1";
			public const String EMP_EE2 = "EMP_EE2";
			public const String EMP_EE1 = "EMP_EE1";
			public const String SDF = "SDF";
			public const String SDF_MAX = "SDF_MAX";
			public const String SDF_MIN = "SDF_MIN";
			public const String PCB_BY_FORMULA = "PCB_BY_FORMULA";
			public const String CP39_IN_NETT_TAX_AMT = "CP39_IN_NETT_TAX_AMT";
		}
		
		/// <summary>
		/// The condition is never true, so filling with this query returns no rows but still gives
		/// the table the EPF columns. AddNew uses it to get a schema for new rows without loading
		/// any data.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EPF WHERE 1 = 0";
		/// <summary>
		/// The row that the typed properties read and write. It stays null until AddNew, a load
		/// that finds rows, or Rewind sets it.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Enumerates DefaultView for Rewind and MoveNext. Only Rewind creates it, so after a
		/// LoadByKey call MoveNext keeps returning false.
		/// </summary>
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are the GetParamSyntax() prefix followed by the column name. Property setters write
		/// to it, inserts read from it, and InitializeParam resets it after each Save.
		/// </summary>
		public Dictionary<string,object> param = new Dictionary<string, object>();

		/// <summary>
		/// Registers all 18 column keys with null values. Each key may be added only once, because
		/// Dictionary.Add throws on a duplicate key.
		/// </summary>
		public  _EPF_MY ()
		{
			param.Add(GetParamSyntax() + ColumnNames.EPF_DESC, null);
			param.Add(GetParamSyntax() + ColumnNames.AGE_CODE, null);
			param.Add(GetParamSyntax() + ColumnNames.EPF_AGE_TYPE, null);
			param.Add(GetParamSyntax() + ColumnNames.SALARY_FROM1, null);
			param.Add(GetParamSyntax() + ColumnNames.SALARY_TO1, null);
			param.Add(GetParamSyntax() + ColumnNames.AGE_FROM, null);
			param.Add(GetParamSyntax() + ColumnNames.AGE_TO, null);
			param.Add(GetParamSyntax() + ColumnNames.EMP_ER2, null);
			param.Add(GetParamSyntax() + ColumnNames.EMP_ER1, null);
			param.Add(GetParamSyntax() + ColumnNames.EMP_EE2, null);
			param.Add(GetParamSyntax() + ColumnNames.EMP_EE1, null);
			param.Add(GetParamSyntax() + ColumnNames.ID, null);
			param.Add(GetParamSyntax() + ColumnNames.EPF_CLASS, null);
			param.Add(GetParamSyntax() + ColumnNames.SDF, null);
			param.Add(GetParamSyntax() + ColumnNames.SDF_MAX, null);
			param.Add(GetParamSyntax() + ColumnNames.SDF_MIN, null);
			param.Add(GetParamSyntax() + ColumnNames.PCB_BY_FORMULA, null);
			param.Add(GetParamSyntax() + ColumnNames.CP39_IN_NETT_TAX_AMT, null);
		} 

		/// <summary>
		/// Chains to the parameterless constructor so that param is filled before the connection
		/// and transaction are stored.
		/// </summary>
		public  _EPF_MY (IDbConnection aConnection, IDbTransaction aTransaction) : this()
		{			
			this.transaction = aTransaction;
			this.connection = aConnection;
		} 

		public virtual void InitializeParam()
		{
			// Numeric parameters reset to 0 and EPF_CLASS to an empty string. The SDF, SDF_MAX,
			// SDF_MIN, PCB_BY_FORMULA and CP39_IN_NETT_TAX_AMT keys are reset here as well.
			param[GetParamSyntax() + ColumnNames.EPF_DESC] = 0;
			param[GetParamSyntax() + ColumnNames.AGE_CODE] = 0;
			param[GetParamSyntax() + ColumnNames.EPF_AGE_TYPE] = 0;
			param[GetParamSyntax() + ColumnNames.SALARY_FROM1] = 0;
			param[GetParamSyntax() + ColumnNames.SALARY_TO1] = 0;
			param[GetParamSyntax() + ColumnNames.AGE_FROM] = 0;
			param[GetParamSyntax() + ColumnNames.AGE_TO] = 0;
			param[GetParamSyntax() + ColumnNames.EMP_ER2] = 0;
			param[GetParamSyntax() + ColumnNames.EMP_ER1] = 0;
			param[GetParamSyntax() + ColumnNames.EMP_EE2] = 0;
			param[GetParamSyntax() + ColumnNames.EMP_EE1] = 0;
			param[GetParamSyntax() + ColumnNames.SDF] = 0;
			param[GetParamSyntax() + ColumnNames.SDF_MAX] = 0;
			param[GetParamSyntax() + ColumnNames.SDF_MIN] = 0;
			param[GetParamSyntax() + ColumnNames.PCB_BY_FORMULA] = 0;
			param[GetParamSyntax() + ColumnNames.CP39_IN_NETT_TAX_AMT] = 0;
			param[GetParamSyntax() + ColumnNames.ID] = 0;
			param[GetParamSyntax() + ColumnNames.EPF_CLASS] = "";
		} 

		public virtual void AddNew() 
		{
			// The schema-only fill runs only while the DataSet has no table. After a load the
			// existing table, with its columns, is reused.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand command = GetCommand();
				command.Connection = GetConnection();
				command.CommandType = CommandType.Text;
				command.Transaction = GetTransaction();
				command.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = command;
				dataAdapter.Fill(dataSet);
			}
			this.currentRow = dataSet.Tables[0].NewRow();
			// Adding the row to the table marks it Added, which is the state Save looks for when
			// it decides to build the insert command.
			dataSet.Tables[0].Rows.Add(currentRow);
		} 

		public virtual bool LoadAll() 
		{
			bool tRC = false;
			// The command is built from the field param, which has no YEAR key from the
			// constructor. The YEAR value the query names has to be placed in that public
			// dictionary by the caller beforehand.
			IDbCommand command = CreateParameters(param);
			command.Connection = GetConnection();
            command.Transaction = GetTransaction();
            command.CommandType = CommandType.Text;
			command.CommandText = "SELECT * FROM EPF WHERE YEAR = " + GetParamSyntax() + "YEAR;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			// Fill adds to whatever the table already holds. Calling a load twice without
			// ClearDataSet keeps the earlier rows, so the check below can succeed on rows from a
			// previous load.
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				// Rewind builds the enumerator used by MoveNext and moves it to the first view
				// row. The next line then sets the current row to Rows[0] directly.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				tRC = true;
			}
			return tRC;
		}
		public virtual bool LoadByKey(string EPF_AGE_TYPE) 
		{
			bool tRC = false;
			// This local dictionary hides the param field, so loading by key leaves the values
			// already staged for an insert unchanged. The Clear call at the end also affects only
			// this local dictionary.
			Dictionary<string,object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EPF_AGE_TYPE", EPF_AGE_TYPE);
			IDbCommand command = CreateParameters(param);	
			command.Connection = GetConnection();
			command.CommandType = CommandType.Text;
			command.CommandText = "SELECT * FROM EPF WHERE EPF_AGE_TYPE = " + GetParamSyntax() + "EPF_AGE_TYPE";
			command.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			// No Rewind is done here, so the current row is set but MoveNext cannot walk the
			// remaining matches.
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				tRC = true;
			}
			param.Clear();
			return tRC;
		}
		
		public virtual void Save()
		{
			bool hasAddedRow = false;
			bool hasModifiedRow = false;
			bool hasDeletedRow = false;

			try
			{
				#region Check for type of changes
				// Scans the rows once to learn which kinds of change exist, so that only the
				// commands needed are built. For example, a table with one Added row and one
				// Deleted row gets an insert command and a delete command but no update command.
				if(dataSet.Tables[0].Rows.Count > 0) 
				{
					foreach ( DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added:
								hasAddedRow = true;
								break;
							case DataRowState.Modified:
								hasModifiedRow = true;
								break;
							case DataRowState.Deleted:
								hasDeletedRow = true;
								break;
						}
					}
				}
				#endregion

				dataAdapter = GetAdapter();

                #region Insert command
                if (hasAddedRow)
                {
                    // Inserts take parameters from the param dictionary, not from each row. Every
                    // added row in one call gets the values last assigned through the property
                    // setters. Updates and deletes read their values from each row.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                #endregion
			
                #region Update command
                if (hasModifiedRow)
                {
                    // BindToColumns is given the Current row version, so each modified row's new
                    // values fill the SET list. The WHERE clause matches on that row's ID.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                #endregion
				
                #region Delete command
                if (hasDeletedRow)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    // Deleted rows only keep their Original version, and reading the Current
                    // version of a Deleted row throws in ADO.NET. Binding to Original is therefore
                    // what gives the DELETE its ID.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                #endregion


			// The adapter runs one command for each changed row. InitializeParam then resets the
			// staged values to 0 and "", so a later insert sends zeros and empty strings for any
			// column whose setter was not called.
			dataAdapter.Update(dataSet);
			InitializeParam();
			} 
			catch(Exception err)
			{
				// Any failure is rethrown as a plain Exception that carries only the original
				// message text.
				throw new Exception("Error found with details: \n\t" + err.Message);		
			}
		} 

		public IDbConnection GetConnection()
		{
			if(connection != null)
				return connection;
			return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// If the current row was added and never saved, Delete removes it from the table entirely
		/// and Save sends nothing for it. A row that came from the database is only marked Deleted,
		/// and Save turns it into a DELETE.
		/// </summary>
		public virtual void DeleteCurrentRow() 
		{
			if(currentRow!= null) 
			{
				currentRow.Delete();
			}
		} 

		public DataRowState RowState()
		{
			// Returns Detached when there is no current row, for example before any AddNew or
			// successful load.
			if(this.dataSet.Tables[0] != null && this.currentRow!= null) 
			{
				return currentRow.RowState;
			}
			return DataRowState.Detached;
		} 

		public int RowCount 
		{
			get 
			{			
				int iRC = 0;
				if(this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null) 
				{
					// DefaultView lists current rows by default, so rows marked Deleted are not
					// counted. With 3 loaded rows of which 1 is deleted, the count is 2.
					iRC = dataSet.Tables[0].DefaultView.Count;
				}
				return iRC;
			}
		}

		/// <summary>
		/// Starts iteration over DefaultView and moves onto the first row right away. As a result,
		/// the first MoveNext after a Rewind lands on the second row. On an empty view, both
		/// currentRow and enumerator stay null.
		/// </summary>
		public void Rewind()
		{
			this.currentRow = null;
			this.enumerator = null;
			if(this.dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();  
					enumerator.MoveNext();
					DataRowView view = enumerator.Current as DataRowView;
					currentRow = view.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool rc = false;

			// Returns false when there is no enumerator or the view is exhausted. currentRow then
			// keeps the last row it reached.
			if(enumerator != null && enumerator.MoveNext())
			{
				DataRowView view = enumerator.Current as DataRowView;
				currentRow = view.Row;
				rc = true;
			}
			return rc;
		}


        public bool ClearDataSet()
        {
            bool isCleared = false;
            // DataSet.Clear removes rows but keeps tables and their columns, so the next AddNew
            // skips the schema fill. The method returns false when no table was ever loaded.
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                isCleared = true;

            return isCleared;
        }

		#region public DataSet GetDataSet

		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}
		#endregion

		#region protected IDbCommand CreateInsertCommand
		
		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// Names 12 columns. ID, SDF, SDF_MAX, SDF_MIN, PCB_BY_FORMULA and CP39_IN_NETT_TAX_AMT
			// are not inserted, although param still holds values for them.
			cmd.CommandText = "  INSERT INTO EPF (   EPF_DESC,  AGE_CODE,  EPF_AGE_TYPE,  SALARY_FROM1,  SALARY_TO1,   AGE_FROM,   AGE_TO,   EMP_ER2,   EMP_ER1,   EMP_EE2,   EMP_EE1,   EPF_CLASS ) VALUES ( " +GetParamSyntax() + ColumnNames.EPF_DESC + "," +GetParamSyntax() + ColumnNames.AGE_CODE + "," + GetParamSyntax() + ColumnNames.EPF_AGE_TYPE + "," + GetParamSyntax() + ColumnNames.SALARY_FROM1 + "," + GetParamSyntax() + ColumnNames.SALARY_TO1 + ", " + GetParamSyntax() + ColumnNames.AGE_FROM + ", " + GetParamSyntax() + ColumnNames.AGE_TO + ", " + GetParamSyntax() + ColumnNames.EMP_ER2 + ", " + GetParamSyntax() + ColumnNames.EMP_ER1 + ", " + GetParamSyntax() + ColumnNames.EMP_EE2 + ", " + GetParamSyntax() + ColumnNames.EMP_EE1 + ", "  + GetParamSyntax() + ColumnNames.EPF_CLASS + " );";
			return cmd;
		}
		#endregion
		
		#region protected IDbCommand CreateUpdateCommand
		
		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param);

			cmd.CommandType = CommandType.Text;
             // Sets 17 columns, including the SDF and PCB/CP39 columns that the insert leaves out,
             // and selects the row to change by its ID.
             cmd.CommandText = "UPDATE EPF SET   EPF_DESC = " + GetParamSyntax() + ColumnNames.EPF_DESC + ",   AGE_CODE = " + GetParamSyntax() + ColumnNames.AGE_CODE + ",   EPF_AGE_TYPE = " + GetParamSyntax() + ColumnNames.EPF_AGE_TYPE + ",   SALARY_FROM1 = " + GetParamSyntax() + ColumnNames.SALARY_FROM1 + ",   SALARY_TO1 = " + GetParamSyntax() + ColumnNames.SALARY_TO1 + ",   AGE_FROM = " + GetParamSyntax() + ColumnNames.AGE_FROM + ",   AGE_TO = " + GetParamSyntax() + ColumnNames.AGE_TO + ",   EMP_ER2 = " + GetParamSyntax() + ColumnNames.EMP_ER2 + ",   EMP_ER1 = " + GetParamSyntax() + ColumnNames.EMP_ER1 + ",   EMP_EE2 = " + GetParamSyntax() + ColumnNames.EMP_EE2 + ",   EMP_EE1 = " + GetParamSyntax() + ColumnNames.EMP_EE1 + ",   SDF = " + GetParamSyntax() + ColumnNames.SDF + ",   SDF_MAX = " + GetParamSyntax() + ColumnNames.SDF_MAX + ",   SDF_MIN = " + GetParamSyntax() + ColumnNames.SDF_MIN + ",   PCB_BY_FORMULA = " + GetParamSyntax() + ColumnNames.PCB_BY_FORMULA + ",   CP39_IN_NETT_TAX_AMT = " + GetParamSyntax() + ColumnNames.CP39_IN_NETT_TAX_AMT + ",   EPF_CLASS = " + GetParamSyntax() + ColumnNames.EPF_CLASS + " WHERE ID = " + GetParamSyntax()  + ColumnNames.ID + ";";
			return cmd;
		}
		#endregion
		
		#region protected IDbCommand CreateDeleteCommand
		
		protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param);
		
			cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM EPF WHERE ID = " + GetParamSyntax() + ColumnNames.ID + ";";
			return cmd;
		}
		#endregion

        public virtual int ID
        {
            get
            {
                // The cast unboxes, so it only succeeds when the column holds exactly an Int32. A
                // null current row, DBNull or another numeric type makes the getter return 0.
                // There is no setter, so ID is never staged in param through a property.
                try { return (int)currentRow[ColumnNames.ID]; }
                catch { return 0; }
            }
        }

        public virtual double SALARY_FROM1
        {
            get
            {
                // The numeric getters return 0 when there is no current row, or when the value is
                // DBNull or cannot be converted to double.
                try { return Convert.ToDouble(currentRow[ColumnNames.SALARY_FROM1]); }
                catch { return 0; }
            }
            // The row is written first, so with no current row the NullReferenceException is
            // thrown before param changes. The same order holds for every setter.
            set { currentRow[ColumnNames.SALARY_FROM1] = value; param[GetParamSyntax() + ColumnNames.SALARY_FROM1] = value;}
        }

        public virtual double SALARY_TO1
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.SALARY_TO1]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.SALARY_TO1] = value; param[GetParamSyntax() + ColumnNames.SALARY_TO1] = value;}
        }

        public virtual string EPF_DESC
        {
            get
            {
                // Convert.ToString returns an empty string for DBNull. A null current row is
                // caught and also returns an empty string.
                try { return Convert.ToString(currentRow[ColumnNames.EPF_DESC]); }
                catch { return ""; }
            }
            set { currentRow[ColumnNames.EPF_DESC] = value; param[GetParamSyntax() + ColumnNames.EPF_DESC] = value;}
        }

        public virtual string AGE_CODE
        {
            get
            {
                try { return Convert.ToString(currentRow[ColumnNames.AGE_CODE]); }
                catch { return ""; }
            }
            set { currentRow[ColumnNames.AGE_CODE] = value; param[GetParamSyntax() + ColumnNames.AGE_CODE] = value;}
        }

        public virtual string EPF_AGE_TYPE
        {
            get
            {
                try { return Convert.ToString(currentRow[ColumnNames.EPF_AGE_TYPE]); }
                catch { return ""; }
            }
            set { currentRow[ColumnNames.EPF_AGE_TYPE] = value; param[GetParamSyntax() + ColumnNames.EPF_AGE_TYPE] = value;}
        }

        public virtual double AGE_FROM
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.AGE_FROM]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.AGE_FROM] = value; param[GetParamSyntax() + ColumnNames.AGE_FROM] = value;}
        }

        public virtual double AGE_TO
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.AGE_TO]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.AGE_TO] = value; param[GetParamSyntax() + ColumnNames.AGE_TO] = value;}
        }

        public virtual double EMP_ER2
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.EMP_ER2]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.EMP_ER2] = value; param[GetParamSyntax() + ColumnNames.EMP_ER2] = value;}
        }

        public virtual double EMP_ER1
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.EMP_ER1]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.EMP_ER1] = value; param[GetParamSyntax() + ColumnNames.EMP_ER1] = value;}
        }

        public virtual double EMP_EE2
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.EMP_EE2]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.EMP_EE2] = value; param[GetParamSyntax() + ColumnNames.EMP_EE2] = value;}
        }

        public virtual double EMP_EE1
        {
            get
            {
                try { return Convert.ToDouble(currentRow[ColumnNames.EMP_EE1]); }
                catch { return 0; }
            }
            set { currentRow[ColumnNames.EMP_EE1] = value; param[GetParamSyntax() + ColumnNames.EMP_EE1] = value;}
        }

        public virtual string EPF_CLASS
        {
            get
            {
                try { return Convert.ToString(currentRow[ColumnNames.EPF_CLASS]); }
                catch { return ""; }
            }
            set { currentRow[ColumnNames.EPF_CLASS] = value; param[GetParamSyntax() + ColumnNames.EPF_CLASS] = value;}
        }

        
        public virtual bool LoadAll(string aEPFCLASS)
        {
            bool tRC = false;
            // Copies param so that the extra filter key stays out of the shared dictionary. A null
            // class becomes an empty string, which matches only rows whose EPF_CLASS is empty.
            Dictionary<string, object> loadParam = new Dictionary<string, object>(param);
            loadParam[GetParamSyntax() + "EPF_CLASS_FILTER"] = aEPFCLASS ?? "";
            IDbCommand command = CreateParameters(loadParam);
            command.Connection = GetConnection();
            command.Transaction = GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM EPF WHERE YEAR = " + GetParamSyntax() + "YEAR AND EPF_CLASS = " + GetParamSyntax() + "EPF_CLASS_FILTER;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            // As with the other loads, rows are added to the table already held. Rewind then sets
            // up iteration over every row the table now contains.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                tRC = true;
            }
            return tRC;
        }

        public virtual bool LoadByKey(string EPF_AGE_TYPE, string aEPF_CLASS)
        {
            bool tRC = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EPF_AGE_TYPE", EPF_AGE_TYPE);
            // A null class is sent as an empty string, not as a database null.
            param.Add(GetParamSyntax() + "EPF_CLASS", aEPF_CLASS ?? "");
            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM EPF WHERE EPF_AGE_TYPE = " + GetParamSyntax() + "EPF_AGE_TYPE AND EPF_CLASS = " + GetParamSyntax() + "EPF_CLASS";
            command.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Same as the one-argument overload: the current row is set to the first row and
                // no enumerator is built.
                currentRow = dataSet.Tables[0].Rows[0];
                tRC = true;
            }
            param.Clear();
            return tRC;
        }
        public virtual bool LoadByKey(string EPF_AGE_TYPE, string aEPF_CLASS, string YEAR)
        {
            bool tRC = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EPF_AGE_TYPE", EPF_AGE_TYPE);
            // YEAR is passed to the query as the given string.
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "EPF_CLASS", aEPF_CLASS ?? "");
            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM EPF WHERE EPF_AGE_TYPE = " + GetParamSyntax() + "EPF_AGE_TYPE AND EPF_CLASS = " + GetParamSyntax() + "EPF_CLASS AND YEAR = " + GetParamSyntax() + "YEAR";
            command.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                tRC = true;
            }
            param.Clear();
            return tRC;
        }
    }
    #endregion
}
