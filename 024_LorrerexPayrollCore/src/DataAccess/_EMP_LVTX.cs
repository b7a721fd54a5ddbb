/*
 * Wraps the EMP_LVTX table in a single-table DataSet with a cursor over its rows. A load method
 * fills the DataSet and makes its first row current, Rewind and MoveNext walk the table's
 * DefaultView, and the typed properties read and write the current row. Each property setter also
 * copies its value into the shared param dictionary, which Save passes to the insert and update
 * command builders. Save looks at row states to decide which of the three commands to attach
 * before one adapter Update, then resets param. Each command gets the connection and transaction
 * returned by GetConnection and GetTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using System.Collections;
namespace Lorrerex.PayrollCore.DataAccess {
	public class _EMP_LVTX : myDBConnect {		 
		/// <summary>
		/// Stays null unless the two-argument constructor sets it, and GetTransaction returns it as
		/// is, so commands then get a null transaction.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by each load and by Save, so it holds whichever adapter ran last.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The WHERE 1=0 filter returns no rows, so AddNew's fill brings in only the table's
		/// columns to build a new row against.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EMP_LVTX WHERE 1=0";
		/// <summary>
		/// Holds its table at index 0 once filled; a later Fill adds rows into that same table
		/// rather than replacing it, so Rows.Count in the load methods includes rows from earlier
		/// fills unless ClearDataSet runs first.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// The row the typed properties read and write; it is null before any load or AddNew, and
		/// then getters return their defaults while setters throw.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Created by Rewind over the table's DefaultView; MoveNext does nothing while it is null.
		/// </summary>
		private IEnumerator enumerator = null;
		/// <summary>
		/// Keyed by GetParamSyntax() plus a column name, one entry per column; the setters and
		/// InitializeParam write here, and Save builds its insert and update commands from it.
		/// </summary>
		public Dictionary<string,object> param = new Dictionary<string,object>();
		
		/// <summary>
		/// Registers all seventeen keys with null values so later indexer writes find existing
		/// entries; Add throws on a duplicate key, so the keys must stay distinct.
		/// </summary>
		public _EMP_LVTX() {
			param.Add(GetParamSyntax()+"FIN_PERIOD" , null);
			param.Add(GetParamSyntax()+"EMPCODE" , null);
			param.Add(GetParamSyntax()+"LEAVE_CODE" , null);
			param.Add(GetParamSyntax()+"YEAR" , null);
			param.Add(GetParamSyntax()+"MONTH" , null);
			param.Add(GetParamSyntax()+"ENTITLE_DAY" , null);
			param.Add(GetParamSyntax()+"TXTOTAL" , null);
			param.Add(GetParamSyntax()+"TXBF" , null);
			param.Add(GetParamSyntax()+"TXENTITLE" , null);
			param.Add(GetParamSyntax()+"TXTAKE" , null);
			param.Add(GetParamSyntax()+"TXBALANCE" , null);
			param.Add(GetParamSyntax()+"DESC" , null);
			param.Add(GetParamSyntax()+"TXADJU" , null);
			param.Add(GetParamSyntax()+"FORFEIT" , null);
			param.Add(GetParamSyntax()+"P_PERIOD" , null);
			param.Add(GetParamSyntax()+"TXBF2" , null);
			param.Add(GetParamSyntax()+"TXFORFEIT" , null);
						
		}
		
	
		/// <summary>
		/// Chains to the parameterless constructor first so the param keys exist, then stores the
		/// connection and transaction that GetConnection and GetTransaction hand to the commands.
		/// </summary>
		public _EMP_LVTX(IDbConnection connection, IDbTransaction transaction) : this() {
			this.transaction = transaction;
			this.connection = connection;
		}
		
		
		/// <summary>
		/// Sets an empty string for text columns and 0 for numeric ones. Save calls it after a
		/// successful Update, so values set before one Save are not carried into the next.
		/// </summary>
		public virtual void InitializeParam() {
			param[GetParamSyntax()+"FIN_PERIOD"]  ="";
			param[GetParamSyntax()+"EMPCODE"]  ="";
			param[GetParamSyntax()+"LEAVE_CODE"]  ="";
			param[GetParamSyntax()+"YEAR"]  ="";
			param[GetParamSyntax()+"MONTH"]  ="";
			param[GetParamSyntax()+"ENTITLE_DAY"]  =0;
			param[GetParamSyntax()+"TXTOTAL"]  =0;
			param[GetParamSyntax()+"TXBF"]  =0;
			param[GetParamSyntax()+"TXENTITLE"]  =0;
			param[GetParamSyntax()+"TXTAKE"]  =0;
			param[GetParamSyntax()+"TXBALANCE"]  =0;
			param[GetParamSyntax()+"DESC"]  ="";
			param[GetParamSyntax()+"TXADJU"]  =0;
			param[GetParamSyntax()+"FORFEIT"]  ="";
			param[GetParamSyntax()+"P_PERIOD"]  ="";
			param[GetParamSyntax()+"TXBF2"]  =0;
			param[GetParamSyntax()+"TXFORFEIT"]  =0;
		}

		
		
		/// <summary>
		/// Appends a blank row to table 0 and makes it current; its columns are then filled through
		/// the properties before Save inserts it.
		/// </summary>
		public virtual void AddNew() {
			// Only the first call, on a DataSet with no tables, queries the database; later calls
			// reuse the existing table's columns.
			if(dataSet.Tables.Count==0) {
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			// NewRow gives the row the table's columns but leaves it detached; adding it marks it
			// Added, which is the state Save looks for before attaching an insert command.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		
		public virtual bool LoadAll() {
			bool loaded = false;
			// This load builds its adapter from the connect string, then points its select command
			// at GetConnection, so the connection passed to the constructor is used here.
			dataAdapter = GetAdapter("SELECT * FROM EMP_LVTX;", GetConnectString);
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			// Rewind rebuilds the enumerator so that MoveNext continues after the first view row;
			// currentRow is then set from Rows[0].
			if(dataSet.Tables[0].Rows.Count>0) {
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			} 
			return loaded;
		}

		
		/// <summary>
		/// Filters on three of the five columns that the update and delete commands match on, so
		/// the query can return several rows; only the first becomes current and the rest are
		/// reached with MoveNext.
		/// </summary>
		public virtual bool LoadByKey(string LEAVE_CODE,string FIN_PERIOD,string EMPCODE) {
			bool loaded = false;
			// This local dictionary hides the param field, so the lookup values never reach the
			// values Save writes.
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add(GetParamSyntax()+"LEAVE_CODE", LEAVE_CODE);
			param.Add(GetParamSyntax()+"FIN_PERIOD", FIN_PERIOD);
			param.Add(GetParamSyntax()+"EMPCODE", EMPCODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// Each placeholder in the text is GetParamSyntax() plus a name, matching a key added
			// to the local dictionary above.
			cmd.CommandText = "SELECT * FROM EMP_LVTX WHERE LEAVE_CODE= "+GetParamSyntax()+"LEAVE_CODE AND FIN_PERIOD="+GetParamSyntax()+"FIN_PERIOD AND EMPCODE="+GetParamSyntax()+"EMPCODE;";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;			
			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count>0) {
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			} 
			// Clearing here touches only the local dictionary, not the field.
			param.Clear();
			return loaded;
		}	

		
		/// <summary>
		/// Adds MONTH and YEAR to the three-column lookup, giving the same five columns the update
		/// and delete commands match on; YEAR and MONTH appear in square brackets in the SQL.
		/// </summary>
		public virtual bool LoadByKey(string LEAVE_CODE,string FIN_PERIOD,string EMPCODE,string MONTH,string YEAR) {
			bool loaded = false;
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add(GetParamSyntax()+"LEAVE_CODE", LEAVE_CODE);
			param.Add(GetParamSyntax()+"FIN_PERIOD", FIN_PERIOD);
			param.Add(GetParamSyntax()+"EMPCODE", EMPCODE);
			param.Add(GetParamSyntax()+"MONTH", MONTH);
			param.Add(GetParamSyntax()+"YEAR", YEAR);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_LVTX WHERE LEAVE_CODE= "+GetParamSyntax()+"LEAVE_CODE AND FIN_PERIOD="+GetParamSyntax()+"FIN_PERIOD AND EMPCODE="+GetParamSyntax()+"EMPCODE AND [MONTH]="+GetParamSyntax()+"MONTH AND [YEAR]="+GetParamSyntax()+"YEAR;";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;			
			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count>0) {
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			} 
			param.Clear();
			return loaded;
		}	

		
		/// <summary>
		/// Matches on the DESC column in place of FIN_PERIOD, using the period description as the
		/// value; DESC is bracketed because it is also an SQL keyword.
		/// </summary>
		public virtual bool LoadByKeyByDesc(string LEAVE_CODE,string PeriodDesc,string EMPCODE) {
			bool loaded = false;
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add(GetParamSyntax()+"LEAVE_CODE", LEAVE_CODE);
			param.Add(GetParamSyntax()+"DESC", PeriodDesc);
			param.Add(GetParamSyntax()+"EMPCODE", EMPCODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_LVTX WHERE LEAVE_CODE= "+GetParamSyntax()+"LEAVE_CODE AND [DESC]="+GetParamSyntax()+"DESC AND EMPCODE="+GetParamSyntax()+"EMPCODE";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;			
			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count>0) {
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			} 
			param.Clear();
			return loaded;
		}	
		
		
		/// <summary>
		/// The insert and update commands take their values from the shared param dictionary, which
		/// holds whatever was last assigned through the property setters (or reset by
		/// InitializeParam); the delete command reads the key of each deleted row.
		/// </summary>
		public virtual void Save() {
			// Each flag records whether a row state occurs, so a command is built only for the
			// kinds of change actually present.
			bool addNewRow = false;
			bool modifiedRow = false;
			bool deletedRow = false;
			
			try{
				
				// Deleted rows stay in Rows with state Deleted until Update commits them, which is
				// why this loop can see them.
				if(this.dataSet.Tables[0].Rows.Count>0) {
					foreach(DataRow dr in dataSet.Tables[0].Rows) {
						switch(dr.RowState) {
							case DataRowState.Added:	
								addNewRow = true;
								break;
							case DataRowState.Modified:
								modifiedRow = true;
								break;
							case DataRowState.Deleted:
								deletedRow = true;
								break;
						}
					}
				}
				
				dataAdapter = GetAdapter();
				if(addNewRow) {
					dataAdapter.InsertCommand = this.CreateInsertCommand(this.param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if(modifiedRow) {
					dataAdapter.UpdateCommand = this.CreateUpdateCommand(this.param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if(deletedRow) {
					// Original values are used because a Deleted row has no Current version to
					// read.
					dataAdapter.DeleteCommand = this.CreateDeleteCommand(ResetDictionaryNulls(this.param));
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Update sends each changed row through the command for its state; a changed row
				// whose command was never set would make the adapter throw, which the flags above
				// avoid.
				dataAdapter.Update(dataSet);		
				InitializeParam();
			} catch(Exception err) {
				// Only the inner exception's message is carried into the new exception.
				throw new Exception("Error found with details: \n\t" +err.Message);
			}						
			
		}
		
		
		/// <summary>
		/// Prefers the connection passed to the constructor and otherwise falls back to the base
		/// class's ActiveConnection.
		/// </summary>
		public IDbConnection GetConnection() {
			if(this.connection!=null) return connection; 
				return this.ActiveConnection;
		}
		
		
		public IDbTransaction GetTransaction() {
			return transaction;
		}
		
		/// <summary>
		/// Marks the row Deleted, or removes it outright if it was Added and never saved; nothing
		/// reaches the database until Save.
		/// </summary>
		public virtual void DeleteCurrentRow() {
			    if (currentRow != null) {
			        currentRow.Delete();
			    }
      	}
      
		/// <summary>
		/// Reports Detached when there is no current row.
		/// </summary>
		public DataRowState  RowState() {
     		if ((dataSet.Tables[0] != null) && (currentRow != null)) {
     		    return currentRow.RowState;
     		} else {
     			return DataRowState.Detached;
     		}
		}    
        
		/// <summary>
		/// Counts rows visible through DefaultView, which by default leaves out Deleted rows, so it
		/// can differ from Rows.Count; it is 0 before any fill.
		/// </summary>
		public int RowCount { get {
			int res = 0;
			if (dataSet.Tables.Count>0 && (dataSet.Tables[0] != null)) {
	      	    res = dataSet.Tables[0].DefaultView.Count;
	      	}
	      	return res;
		} }
		   		    
		/// <summary>
		/// Resets the cursor to the first row of DefaultView; with an empty view both currentRow
		/// and the enumerator stay null, so MoveNext then returns false.
		/// </summary>
		public void Rewind() {
			currentRow = null;
			enumerator = null;
	      	if (dataSet.Tables[0] != null) {
	          	if (dataSet.Tables[0].DefaultView.Count > 0) {
	          	    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
	              	// The enumerator starts before the first item, so this call lands on row one
	              	// and the next MoveNext yields row two.
	              	enumerator.MoveNext();
	              	DataRowView rowView = (DataRowView)enumerator.Current;
	              	currentRow = rowView.Row;
	              }
			}
		}
		
		/// <summary>
		/// At the end of the view it returns false and leaves currentRow on the last row.
		/// </summary>
		public bool MoveNext() {
			bool moved = false;
			if(enumerator!=null) {
  	            if (enumerator.MoveNext()) {
	              	DataRowView rowView = (DataRowView)enumerator.Current;
	              	currentRow = rowView.Row;
	              	moved = true;
	            }	
			}	
           	return moved;
		}
		
		
		/// <summary>
		/// Removes all rows but keeps table 0 and its columns, so AddNew skips its schema query
		/// afterwards; it returns false if no table has been filled yet.
		/// </summary>
		public bool ClearDataSet() {
			bool cleared = false;
			dataSet.Clear();
 			if ((dataSet.Tables.Count>0) && (dataSet.Tables[0] != null)) {
     		    if (dataSet.Tables[0].Rows.Count == 0) cleared = true;
     		}
			return cleared;
		}	
		
		/// <summary>
		/// Exposes the live DataSet, so changes made through it are seen by Save.
		/// </summary>
		public DataSet GetDataSet { get { return dataSet; } }

		/// <summary>
		/// Lists all seventeen columns, each placeholder named GetParamSyntax() plus the column
		/// name, the same form as the keys param holds.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param) {
	        IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = CommandType.Text;
			insertCommand.CommandText = "INSERT INTO EMP_LVTX(FIN_PERIOD, EMPCODE, LEAVE_CODE, [YEAR], [MONTH], ENTITLE_DAY, TXTOTAL, TXBF, TXENTITLE, TXTAKE, TXBALANCE, [DESC], TXADJU, FORFEIT, P_PERIOD, TXBF2, TXFORFEIT) VALUES ("+GetParamSyntax()+"FIN_PERIOD, "+GetParamSyntax()+"EMPCODE, "+GetParamSyntax()+"LEAVE_CODE, "+GetParamSyntax()+"YEAR, "+GetParamSyntax()+"MONTH, "+GetParamSyntax()+"ENTITLE_DAY, "+GetParamSyntax()+"TXTOTAL, "+GetParamSyntax()+"TXBF, "+GetParamSyntax()+"TXENTITLE, "+GetParamSyntax()+"TXTAKE, "+GetParamSyntax()+"TXBALANCE, "+GetParamSyntax()+"DESC, "+GetParamSyntax()+"TXADJU, "+GetParamSyntax()+"FORFEIT, "+GetParamSyntax()+"P_PERIOD, "+GetParamSyntax()+"TXBF2, "+GetParamSyntax()+"TXFORFEIT);";
			return insertCommand;
		}
		
		
		/// <summary>
		/// Sets the twelve non-key columns and matches on FIN_PERIOD, EMPCODE, LEAVE_CODE, YEAR and
		/// MONTH, so those five columns are never changed by an update.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param) {
	        IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
			updateCommand.CommandText = "UPDATE EMP_LVTX SET ENTITLE_DAY="+GetParamSyntax()+"ENTITLE_DAY, TXTOTAL="+GetParamSyntax()+"TXTOTAL, TXBF="+GetParamSyntax()+"TXBF, TXENTITLE="+GetParamSyntax()+"TXENTITLE, TXTAKE="+GetParamSyntax()+"TXTAKE, TXBALANCE="+GetParamSyntax()+"TXBALANCE, [DESC]="+GetParamSyntax()+"DESC, TXADJU="+GetParamSyntax()+"TXADJU, FORFEIT="+GetParamSyntax()+"FORFEIT, P_PERIOD="+GetParamSyntax()+"P_PERIOD, TXBF2="+GetParamSyntax()+"TXBF2, TXFORFEIT="+GetParamSyntax()+"TXFORFEIT WHERE FIN_PERIOD="+GetParamSyntax()+"FIN_PERIOD AND EMPCODE="+GetParamSyntax()+"EMPCODE AND LEAVE_CODE="+GetParamSyntax()+"LEAVE_CODE AND [YEAR]="+GetParamSyntax()+"YEAR AND [MONTH]="+GetParamSyntax()+"MONTH ";
			return updateCommand;
		}
		
		
		/// <summary>
		/// Matches on the same five key columns as the update; Save binds these to each deleted
		/// row's original values.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param) {
	        IDbCommand deleteCommand = CreateParameters(param);
			deleteCommand.CommandType = CommandType.Text;
			deleteCommand.CommandText = "DELETE FROM EMP_LVTX WHERE FIN_PERIOD="+GetParamSyntax()+"FIN_PERIOD AND EMPCODE="+GetParamSyntax()+"EMPCODE AND LEAVE_CODE="+GetParamSyntax()+"LEAVE_CODE AND [YEAR]="+GetParamSyntax()+"YEAR AND [MONTH]="+GetParamSyntax()+"MONTH ";
			return deleteCommand;
		}
		
		/// <summary>
		/// The properties index rows by these names; a name that is not a column makes the getter
		/// fall back to its default and the setter throw.
		/// </summary>
		public class ColumnNames {
			public const string FIN_PERIOD = "FIN_PERIOD";
			public const string EMPCODE = "EMPCODE";
			public const string LEAVE_CODE = "LEAVE_CODE";
			public const string YEAR = "YEAR";
			public const string MONTH = "MONTH";
			public const string ENTITLE_DAY = "ENTITLE_DAY";
			public const string TXTOTAL = "TXTOTAL";
			public const string TXBF = "TXBF";
			public const string TXENTITLE = "TXENTITLE";
			public const string TXTAKE = "TXTAKE";
			public const string TXBALANCE = "TXBALANCE";
			public const string DESC = "DESC";
			public const string TXADJU = "TXADJU";
			public const string FORFEIT = "FORFEIT";
			public const string P_PERIOD = "P_PERIOD";
			public const string TXBF2 = "TXBF2";
			public const string TXFORFEIT = "TXFORFEIT";
			public ColumnNames() {}
		}	
		 
		/// <summary>
		/// Every property follows one pattern: the getter casts the current row's value and returns
		/// an empty string or 0 when that fails, as with a null row or a DBNull value, and the
		/// setter writes both the row and the param entry Save uses.
		/// </summary>
		public virtual string FIN_PERIOD { 
			get {
				try { return (string)currentRow[ColumnNames.FIN_PERIOD]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.FIN_PERIOD] = value; 
				param[GetParamSyntax()+"FIN_PERIOD"] = value; 
			}
		}
		 
		public virtual string EMPCODE { 
			get {
				try { return (string)currentRow[ColumnNames.EMPCODE]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.EMPCODE] = value; 
				param[GetParamSyntax()+"EMPCODE"] = value; 
			}
		}
		 
		public virtual string LEAVE_CODE { 
			get {
				try { return (string)currentRow[ColumnNames.LEAVE_CODE]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.LEAVE_CODE] = value; 
				param[GetParamSyntax()+"LEAVE_CODE"] = value; 
			}
		}
		 
		public virtual string YEAR { 
			get {
				try { return (string)currentRow[ColumnNames.YEAR]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.YEAR] = value; 
				param[GetParamSyntax()+"YEAR"] = value; 
			}
		}
		 
		public virtual string MONTH { 
			get {
				try { return (string)currentRow[ColumnNames.MONTH]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.MONTH] = value; 
				param[GetParamSyntax()+"MONTH"] = value; 
			}
		}
		 
		/// <summary>
		/// The unboxing cast needs the stored value to be a double; a decimal or other numeric type
		/// fails the cast and the getter returns 0.
		/// </summary>
		public virtual double ENTITLE_DAY { 
			get {
				try { return (double)currentRow[ColumnNames.ENTITLE_DAY]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.ENTITLE_DAY] = value; 
				param[GetParamSyntax()+"ENTITLE_DAY"] = value; 
			}
		}
		 
		public virtual double TXTOTAL { 
			get {
				try { return (double)currentRow[ColumnNames.TXTOTAL]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXTOTAL] = value; 
				param[GetParamSyntax()+"TXTOTAL"] = value; 
			}
		}
		 
		public virtual double TXBF { 
			get {
				try { return (double)currentRow[ColumnNames.TXBF]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXBF] = value; 
				param[GetParamSyntax()+"TXBF"] = value; 
			}
		}
		 
		public virtual double TXENTITLE { 
			get {
				try { return (double)currentRow[ColumnNames.TXENTITLE]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXENTITLE] = value; 
				param[GetParamSyntax()+"TXENTITLE"] = value; 
			}
		}
		 
		public virtual double TXTAKE { 
			get {
				try { return (double)currentRow[ColumnNames.TXTAKE]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXTAKE] = value; 
				param[GetParamSyntax()+"TXTAKE"] = value; 
			}
		}
		 
		public virtual double TXBALANCE { 
			get {
				try { return (double)currentRow[ColumnNames.TXBALANCE]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXBALANCE] = value; 
				param[GetParamSyntax()+"TXBALANCE"] = value; 
			}
		}
		 
		/// <summary>
		/// Stored in the bracketed [DESC] column and also used as the period description by
		/// LoadByKeyByDesc.
		/// </summary>
		public virtual string DESC { 
			get {
				try { return (string)currentRow[ColumnNames.DESC]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.DESC] = value; 
				param[GetParamSyntax()+"DESC"] = value; 
			}
		}
		 
		public virtual double TXADJU { 
			get {
				try { return (double)currentRow[ColumnNames.TXADJU]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXADJU] = value; 
				param[GetParamSyntax()+"TXADJU"] = value; 
			}
		}
		 
		public virtual string FORFEIT { 
			get {
				try { return (string)currentRow[ColumnNames.FORFEIT]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.FORFEIT] = value; 
				param[GetParamSyntax()+"FORFEIT"] = value; 
			}
		}
		 
		public virtual string P_PERIOD { 
			get {
				try { return (string)currentRow[ColumnNames.P_PERIOD]; } catch { return "";}
			} set { 
				currentRow[ColumnNames.P_PERIOD] = value; 
				param[GetParamSyntax()+"P_PERIOD"] = value; 
			}
		}
		 
		public virtual double TXBF2 { 
			get {
				try { return (double)currentRow[ColumnNames.TXBF2]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXBF2] = value; 
				param[GetParamSyntax()+"TXBF2"] = value; 
			}
		}
		 
		/// <summary>
		/// As with the other setters, a value written here stays in param until InitializeParam
		/// resets it after Save.
		/// </summary>
		public virtual double TXFORFEIT { 
			get {
				try { return (double)currentRow[ColumnNames.TXFORFEIT]; } catch { return 0;}
			} set { 
				currentRow[ColumnNames.TXFORFEIT] = value; 
				param[GetParamSyntax()+"TXFORFEIT"] = value; 
			}
		}
	}
}
