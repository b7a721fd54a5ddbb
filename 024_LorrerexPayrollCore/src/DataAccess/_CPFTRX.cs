/*
 * Keeps rows of the CPFTRX table in an in-memory DataSet and reads and writes them through one
 * current row. LoadAll and the two LoadByKey overloads fill the first table and point currentRow
 * at its first row. Rewind and MoveNext walk that table's DefaultView, and AddNew appends an empty
 * row. Each typed property reads from currentRow, and its setter also copies the value into param.
 * Save builds the insert, update and delete commands from param, then hands dataSet to the
 * adapter. LoadByKey, AddNew and Save get their connection and transaction through GetConnection
 * and GetTransaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Derives from myDBConnect, which supplies GetParamSyntax, GetAdapter, GetCommand,
	/// CreateParameters, ActiveConnection and the DoEncryptDecrypt helpers used throughout.
	/// </summary>
	public class _CPFTRX : myDBConnect
	{
		/// <summary>
		/// Null unless the two-argument constructor sets it, and GetTransaction returns it as is,
		/// so by default commands carry no transaction.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by each load and by each Save, so it only holds the commands of the latest
		/// call.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// Null after the default constructor, in which case GetConnection falls back to
		/// ActiveConnection.
		/// </summary>
		public IDbConnection connection;
		
		/// <summary>
		/// WHERE 1=0 makes the query return no rows, so AddNew gets only the column layout. Its
		/// column list matches GetCPFTRXQuery, and both must change together.
		/// </summary>
		private string SelectSQL = "SELECT [PPERIOD],[PERIOD],\r\n [EMPCODE]," + DoEncryptDecrypt("CPFOWWAGE", true) + "," + DoEncryptDecrypt("CPFAWWAGE", true) + "," + DoEncryptDecrypt("ACTUAL_AW_PAID", true) + ",\r\n [FUND_LEVY],\r\n [AGE]," + DoEncryptDecrypt("CPF_RATE_EE", true) + "," + DoEncryptDecrypt("CPF_RATE_ER", true) + "," + DoEncryptDecrypt("CPFWAGE", true) + "," + DoEncryptDecryptVarchar("FORMULA", true)  + ",\r\n [CPFGROUP]," + DoEncryptDecrypt("CPFEE", true) + "," + DoEncryptDecrypt("CPFER", true) + ",\r\n [id] FROM CPFTRX WHERE 1=0";
		
		/// <summary>
		/// Temporary row holder
		/// </summary>
		private DataRow currentRow = null;	
		
		/// <summary>
		/// Enumerator for MoveFirst(), MoveNext and other iterations
		/// </summary>
		IEnumerator enumerator = null;
			
		/// <summary>
		/// Tables[0] is the only table used, and later loads Fill into it again rather than
		/// replacing it.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// Keyed by GetParamSyntax() plus the column name. The property setters write here, and
		/// Save passes it to CreateParameters and reads its values into the command text.
		/// </summary>
		public Dictionary<string,Object> param = new Dictionary<string,Object>();
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		public _CPFTRX() : base()
		{
			// Each of the 15 columns is registered with null. A value still null here makes
			// ToString fail in CreateInsertCommand and CreateUpdateCommand.
			param.Add(GetParamSyntax() + "PPERIOD", null);
			param.Add(GetParamSyntax() + "PERIOD", null);
			param.Add(GetParamSyntax() + "EMPCODE", null);
			param.Add(GetParamSyntax() + "CPFOWWAGE", null);
			param.Add(GetParamSyntax() + "CPFAWWAGE", null);
			param.Add(GetParamSyntax() + "ACTUAL_AW_PAID", null);
			param.Add(GetParamSyntax() + "FUND_LEVY", null);
			param.Add(GetParamSyntax() + "AGE", null);
			param.Add(GetParamSyntax() + "CPF_RATE_EE", null);
			param.Add(GetParamSyntax() + "CPF_RATE_ER", null);
			param.Add(GetParamSyntax() + "CPFWAGE", null);
			param.Add(GetParamSyntax() + "FORMULA", null);
			param.Add(GetParamSyntax() + "CPFGROUP", null);
			param.Add(GetParamSyntax() + "CPFEE", null);
			param.Add(GetParamSyntax() + "CPFER", null);
		}
		
		/// <summary>
		/// Another versatile Constructor. We can supply the transaction
		/// (for providing compatibility with transaction)
		/// </summary>
		/// <param name="transaction"> IDbTransaction </param>
		public _CPFTRX(IDbConnection connection, IDbTransaction transaction) : this()
		{
			// Chained to this(), so the param keys exist before the caller's connection and
			// transaction are stored.
			this.transaction = transaction;
			this.connection = connection;
		}
		
		/// <summary>
		/// Initializing Parameters
		/// </summary>
		public virtual void InitializeParam()
		{
			// Text columns reset to an empty string and numeric ones to 0, so every value is
			// non-null before the next build of write commands. Save calls this after a successful
			// update.
			param[GetParamSyntax() + "PPERIOD"] = "";
			param[GetParamSyntax() + "PERIOD"] = "";
			param[GetParamSyntax() + "EMPCODE"] = "";
			param[GetParamSyntax() + "CPFOWWAGE"] = 0;
			param[GetParamSyntax() + "CPFAWWAGE"] = 0;
			param[GetParamSyntax() + "ACTUAL_AW_PAID"] = 0;
			param[GetParamSyntax() + "FUND_LEVY"] = "";
			param[GetParamSyntax() + "AGE"] = 0;
			param[GetParamSyntax() + "CPF_RATE_EE"] = 0;
			param[GetParamSyntax() + "CPF_RATE_ER"] = 0;
			param[GetParamSyntax() + "CPFWAGE"] = 0;
			param[GetParamSyntax() + "FORMULA"] = "";
			param[GetParamSyntax() + "CPFGROUP"] = "";
			param[GetParamSyntax() + "CPFEE"] = 0;
			param[GetParamSyntax() + "CPFER"] = 0;
		}
		
		public virtual void AddNew()
		{
			// Only the first call loads the schema; later calls reuse the existing table and just
			// append.
			if(dataSet.Tables.Count == 0)
			{
				IDbCommand selectCommand = GetCommand();
			    selectCommand.Connection = GetConnection();
			    selectCommand.CommandType = CommandType.Text;
			    selectCommand.Transaction = GetTransaction();
			    selectCommand.CommandText = SelectSQL;
			    dataAdapter = GetAdapter();
			    dataAdapter.SelectCommand = selectCommand;
			    // With SelectSQL this adds an empty table whose columns match the CPFTRX query.
			    dataAdapter.Fill(dataSet);
			}
		    // The new row is in Added state and becomes currentRow, so the property setters that
		    // follow write into it. Save then sees it and builds an insert.
		    currentRow = dataSet.Tables[0].NewRow();
		    dataSet.Tables[0].Rows.Add(currentRow);
		}
		
    protected string GetCPFTRXQuery()
    {
      // Nine columns are wrapped by DoEncryptDecrypt or DoEncryptDecryptVarchar with true. The key
      // columns, FUND_LEVY, AGE, CPFGROUP and id are read plain.
      string query = "[PPERIOD],[PERIOD],\r\n [EMPCODE]," + DoEncryptDecrypt("CPFOWWAGE", true) + "," + DoEncryptDecrypt("CPFAWWAGE", true) + "," + DoEncryptDecrypt("ACTUAL_AW_PAID", true) + ",\r\n [FUND_LEVY],\r\n [AGE]," + DoEncryptDecrypt("CPF_RATE_EE", true) + "," + DoEncryptDecrypt("CPF_RATE_ER", true) + "," + DoEncryptDecrypt("CPFWAGE", true) + "," + DoEncryptDecryptVarchar("FORMULA", true)  + ",\r\n [CPFGROUP]," + DoEncryptDecrypt("CPFEE", true) + "," + DoEncryptDecrypt("CPFER", true) + ",\r\n [id]";
      
      return query;
    }
		
		/// <summary>
		/// Load all rows based on SQL statement above
		/// </summary>
		public virtual bool LoadAll()
		{ 
			bool operation = false;
		
      // Uses GetConnectString rather than GetConnection, so the connection given to the
      // constructor is not attached here; only the transaction is set on the next line.
      dataAdapter = GetAdapter("SELECT " + GetCPFTRXQuery() + " FROM CPFTRX;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			// Counts every row in the table, including rows kept from earlier loads, so true does
			// not prove that this call returned anything.
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				operation = true;
			}
			// Rewind overrides the assignment above and resets the enumerator to the first view
			// row, so MoveNext continues from the second.
			Rewind();
			return operation;
		}
	
		/// <summary>
		/// Load all rows based on primary key provided.
		/// </summary>
		public virtual bool LoadByKey ( 
				string PPERIOD, 
				string EMPCODE, 
				string PERIOD			){
			bool operation = false;
			Dictionary<string,Object> criteria = new Dictionary<string,Object>();
			// Trim throws on a null argument, and padded keys such as " E01 " are sent as "E01".
			criteria.Add(GetParamSyntax() + "PPERIOD", PPERIOD.Trim());
			criteria.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			criteria.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			IDbCommand selectCommand = CreateParameters(criteria);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			// Keys are bound as parameters rather than spliced into the text, and all three must
			// match.
			selectCommand.CommandText = "SELECT " + GetCPFTRXQuery() + " FROM CPFTRX WHERE PPERIOD=" + GetParamSyntax() + "PPERIOD"+ " AND EMPCODE=" + GetParamSyntax() + "EMPCODE"+ " AND PERIOD=" + GetParamSyntax() + "PERIOD"+ ";";
			selectCommand.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			// As in LoadAll, rows from earlier loads stay in the table. Call ClearDataSet first if
			// only this key's rows are wanted and the return value should reflect this query
			// alone.
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				Rewind();
				// Rows[0] is the first row of the whole table, which is an earlier load's row if
				// the table was not cleared.
				currentRow = dataSet.Tables[0].Rows[0];
			    operation = true;
			}
			criteria.Clear();
			return operation;
		}
		
		/// <summary>
		/// Load all rows based on primary key provided.
		/// </summary>
		public virtual bool LoadByKey ( 
				string PPERIOD, 
				string EMPCODE			   )
		{
			bool operation = false;
			Dictionary<string,Object> criteria = new Dictionary<string,Object>();
			criteria.Add(GetParamSyntax() + "PPERIOD", PPERIOD.Trim());
			criteria.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			IDbCommand selectCommand = CreateParameters(criteria);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			// Without PERIOD the query returns every PERIOD for the pair, for example three rows
			// for one PPERIOD and EMPCODE. currentRow starts at the first, and MoveNext walks the
			// rest.
			selectCommand.CommandText = "SELECT " + GetCPFTRXQuery() + " FROM CPFTRX WHERE PPERIOD=" + GetParamSyntax() + "PPERIOD"+ " AND EMPCODE=" + GetParamSyntax() + "EMPCODE" + "; ";
			selectCommand.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
			    operation = true;
			}
			criteria.Clear();
			return operation;
		}

		
		/// <summary>
		/// Method to save dataset
		/// </summary>
		public virtual void Save()
		{
			bool add = false;
			bool edit = false;
			bool delete = false;
			try {
				// Rows still holds deleted rows until changes are accepted, so this scan sees
				// every pending insert, update and delete.
				if (dataSet.Tables[0].Rows.Count > 0) 
				{
					foreach (DataRow row in dataSet.Tables[0].Rows) 
					{
						switch (row.RowState) 
						{
							case DataRowState.Added:
								add = true;
								break;
								
							case DataRowState.Modified:
								edit = true;
								break;
							
							case DataRowState.Deleted:
								delete = true;
								break;
						}
					}
				}
				 // Each command is set only when some row needs it; a row state without a matching
				 // command would make Update throw.
				 dataAdapter = GetAdapter();
				 if (add) 
				 {
					 // Every inserted row shares this one command, built from param's current
					 // values, which are the ones last written through the property setters.
					 dataAdapter.InsertCommand = CreateInsertCommand(param);
					 dataAdapter.InsertCommand.Connection = GetConnection();
					 dataAdapter.InsertCommand.Transaction = GetTransaction();
				 }
				
				 if (edit) 
				 {
					 dataAdapter.UpdateCommand = CreateUpdateCommand(param);				  
					 dataAdapter.UpdateCommand.Connection = GetConnection();
					 dataAdapter.UpdateCommand.Transaction = GetTransaction();
				 }
				  
				 if (delete) 
				 {
					 dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					 dataAdapter.DeleteCommand.Connection = GetConnection();
					 dataAdapter.DeleteCommand.Transaction = GetTransaction();
				 }
				 // Update runs the matching command for each changed row and then accepts the
				 // changes, so a second Save with no new edits sets no command.
				 dataAdapter.Update(dataSet);
				 //after save, reinitialize param
				 InitializeParam();
			} catch(Exception x) {
				// Wraps any failure in a plain Exception that keeps only the message, losing the
				// original type and stack trace. InitializeParam is skipped, so param keeps its
				// values.
				throw new Exception("Error found with details: \n\t" + x.Message);
			}
		}
		
		public IDbConnection GetConnection()
		{
			// The connection given to the two-argument constructor wins; otherwise the base
			// class's ActiveConnection is used.
			return connection == null ? this.ActiveConnection : connection;
		}
		
		/// <summary>
		/// Gets IDbTransaction warper
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
		
		/// <summary>
		/// Deletes a row in dataset given in the currentRow
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			// Deleting an Added row removes it from the table outright, so Save issues no delete
			// for it. A loaded row stays in the table, marked Deleted, until Save.
			if (currentRow != null) {
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Gets the state of the current row.
		/// </summary>
		/// <returns>DataRowState</returns>
		public DataRowState RowState()
		{
		    // Detached also stands for having no current row, as after Rewind on an empty view.
		    if (dataSet.Tables[0] != null && currentRow != null) {
		        return currentRow.RowState;
		    }
		    return DataRowState.Detached;
		}
		
		/// <summary>
		/// Gets the amount of rows
		/// </summary>
		public int RowCount
		{ 
			get 
			{
				int count = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					// DefaultView hides deleted rows, so with 3 rows of which one is deleted this
					// returns 2 while Rows.Count is 3.
					count = dataSet.Tables[0].DefaultView.Count; 
				}
		        return count;
		    }
		}		
			
		/// <summary>
		/// Rewind records to the beginning
		/// </summary>
		public void Rewind()
		{ 
			// Cleared first, so an empty view leaves no stale current row or enumerator, and
			// MoveNext then returns false.
			currentRow = null;
			enumerator = null;
			if (dataSet.Tables[0] != null) {
				if (dataSet.Tables[0].DefaultView.Count > 0) {
					// The enumerator is advanced once here, so currentRow is already the first row
					// without a call to MoveNext.
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
			        enumerator.MoveNext();
			        DataRowView rowview = (enumerator.Current as DataRowView);
			        currentRow = rowview.Row;
				}
			} 
		}
		
		/// <summary>
		/// Move to the next record.
		/// </summary>
		public bool MoveNext()
		{ 
			bool operation = false;
			// With 3 rows, after Rewind the first two calls return true and the third returns
			// false, leaving currentRow on the last row.
			if (enumerator != null && enumerator.MoveNext()) 
			{
				DataRowView rowview = (enumerator.Current as DataRowView);
		        currentRow = rowview.Row;
		        operation = true;
			}
			return operation;
		}
		
		/// <summary>
		/// Clear dataset
		/// </summary>
		public bool ClearDataSet()
		{
			bool operation = false;
			// Clear removes the rows but keeps the table and its columns, so AddNew does not
			// reload the schema afterwards.
			dataSet.Clear();
			// False when no table exists yet, meaning nothing has been loaded or added.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) operation = true;
			return operation;
		}
		
		/// <summary>
		/// Rows changed directly through this DataSet do not update param, and Save builds the
		/// write commands from param.
		/// </summary>
		public DataSet GetDataSet
		{
			get { return dataSet; }
		}
		
		protected IDbCommand CreateInsertCommand(Dictionary<string,Object> param)
		{
			IDbCommand Command = CreateParameters(param);
			Command.CommandType = CommandType.Text;
			// Six columns go in as parameters. The other nine have DoEncryptDecrypt or
			// DoEncryptDecryptVarchar applied to value.ToString() spliced into the text, so a
			// value still null in param throws here. A double such as 1234.5 enters in its
			// ToString form under the current culture.
			Command.CommandText = "INSERT INTO CPFTRX(PPERIOD, PERIOD, EMPCODE, CPFOWWAGE, CPFAWWAGE, ACTUAL_AW_PAID, FUND_LEVY, AGE, CPF_RATE_EE, CPF_RATE_ER, CPFWAGE, FORMULA, CPFGROUP, CPFEE, CPFER) VALUES (" + GetParamSyntax() + "PPERIOD, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "EMPCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFOWWAGE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CPFAWWAGE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "ACTUAL_AW_PAID"].ToString(), false) + "," + GetParamSyntax() + "FUND_LEVY, " + GetParamSyntax() + "AGE, " + DoEncryptDecrypt(param[GetParamSyntax() + "CPF_RATE_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CPF_RATE_ER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CPFWAGE"].ToString(), false) + "," + DoEncryptDecryptVarchar(param[GetParamSyntax() + "FORMULA"].ToString(), false) + "," + GetParamSyntax() + "CPFGROUP, " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFEE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CPFER"].ToString(), false) + ");";
			return Command;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string,Object> param)
		{
			IDbCommand Command = CreateParameters(param);
			Command.CommandType = CommandType.Text;
      // The key columns in the WHERE clause are parameters built from param, while the wrapped
      // columns take param's values at build time, as in the insert.
      Command.CommandText = "UPDATE CPFTRX SET CPFOWWAGE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPFOWWAGE"].ToString(), false) +",CPFAWWAGE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPFAWWAGE"].ToString(), false) +",ACTUAL_AW_PAID =" + DoEncryptDecrypt(param[GetParamSyntax() + "ACTUAL_AW_PAID"].ToString(), false) + ",FUND_LEVY=" + GetParamSyntax() + "FUND_LEVY, AGE=" + GetParamSyntax() + "AGE,CPF_RATE_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPF_RATE_EE"].ToString(), false) +",CPF_RATE_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPF_RATE_ER"].ToString(), false) +",CPFWAGE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPFWAGE"].ToString(), false) + ",FORMULA =" + DoEncryptDecryptVarchar(param[GetParamSyntax() + "FORMULA"].ToString(), false) + ",CPFGROUP=" + GetParamSyntax() + "CPFGROUP,CPFEE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPFEE"].ToString(), false) +",CPFER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CPFER"].ToString(), false) + "WHERE PPERIOD=" + GetParamSyntax() + "PPERIOD AND PERIOD=" + GetParamSyntax() + "PERIOD AND EMPCODE=" + GetParamSyntax() + "EMPCODE" + "; ";
			return Command;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string,Object> param)
		{
			IDbCommand Command = CreateParameters(param);
			Command.CommandType = CommandType.Text;
			// Matches on all three key columns, using the values CreateParameters builds from
			// param.
			Command.CommandText = "DELETE FROM CPFTRX WHERE PPERIOD=" + GetParamSyntax() + "PPERIOD"+ " AND PERIOD=" + GetParamSyntax() + "PERIOD"+ " AND EMPCODE=" + GetParamSyntax() + "EMPCODE" + "; ";
			return Command;
		}
  
        
		public virtual string PPERIOD {
			get {
				try {
					// Any failure, such as no current row or a DBNull value, yields an empty
					// string. The setter throws instead when currentRow is null.
					return (System.String)this.currentRow["PPERIOD"];
				} catch {
					return "";
				}
			}
			set {
				// Writing the row marks it Modified unless it is Added. The copy in param is what
				// Save builds its commands from.
				this.currentRow["PPERIOD"] = value; 
			    this.param[GetParamSyntax() + "PPERIOD"] = value;
			}
		}
		public virtual string PERIOD {
			get {
				try {
					return (System.String)this.currentRow["PERIOD"];
				} catch {
					return "";
				}
			}
			set {
				this.currentRow["PERIOD"] = value; 
			    this.param[GetParamSyntax() + "PERIOD"] = value;
			}
		}
		public virtual string EMPCODE {
			get {
				try {
					return (System.String)this.currentRow["EMPCODE"];
				} catch {
					return "";
				}
			}
			set {
				this.currentRow["EMPCODE"] = value; 
			    this.param[GetParamSyntax() + "EMPCODE"] = value;
			}
		}

		
		public virtual double CPFOWWAGE {
			get {
				try {
					// The cast is to double, so a DBNull or any other stored type makes it fail,
					// and the getter returns 0.
					return (System.Double)this.currentRow["CPFOWWAGE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPFOWWAGE"] = value; 
			    this.param[GetParamSyntax() + "CPFOWWAGE"] = value;
			}
		}
		
		public virtual double CPFAWWAGE {
			get {
				try {
					return (System.Double)this.currentRow["CPFAWWAGE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPFAWWAGE"] = value; 
			    this.param[GetParamSyntax() + "CPFAWWAGE"] = value;
			}
		}
		
		public virtual double ACTUAL_AW_PAID {
			get {
				try {
					return (System.Double)this.currentRow["ACTUAL_AW_PAID"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["ACTUAL_AW_PAID"] = value; 
			    this.param[GetParamSyntax() + "ACTUAL_AW_PAID"] = value;
			}
		}
		public virtual string FUND_LEVY {
			get {
				try {
					return (System.String)this.currentRow["FUND_LEVY"];
				} catch {
					return "";
				}
			}
			set {
				this.currentRow["FUND_LEVY"] = value; 
			    this.param[GetParamSyntax() + "FUND_LEVY"] = value;
			}
		}
		
		public virtual double AGE {
			get {
				try {
					// AGE is read as a double, although InitializeParam sets its param value to
					// the int 0.
					return (System.Double)this.currentRow["AGE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["AGE"] = value; 
			    this.param[GetParamSyntax() + "AGE"] = value;
			}
		}
		
		public virtual double CPF_RATE_EE {
			get {
				try {
					return (System.Double)this.currentRow["CPF_RATE_EE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPF_RATE_EE"] = value; 
			    this.param[GetParamSyntax() + "CPF_RATE_EE"] = value;
			}
		}
		
		public virtual double CPF_RATE_ER {
			get {
				try {
					return (System.Double)this.currentRow["CPF_RATE_ER"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPF_RATE_ER"] = value; 
			    this.param[GetParamSyntax() + "CPF_RATE_ER"] = value;
			}
		}
		
		public virtual double CPFWAGE {
			get {
				try {
					return (System.Double)this.currentRow["CPFWAGE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPFWAGE"] = value; 
			    this.param[GetParamSyntax() + "CPFWAGE"] = value;
			}
		}

		/// <summary>
		/// FORMULA is the only column handled by DoEncryptDecryptVarchar rather than
		/// DoEncryptDecrypt.
		/// </summary>
		public virtual string FORMULA{
			get {
				try {
					return (System.String)this.currentRow["FORMULA"];
				} catch {
					return "";
				}
			}
			set {
				this.currentRow["FORMULA"] = value; 
			    this.param[GetParamSyntax() + "FORMULA"] = value;
			}
		}
		
		public virtual string CPFGROUP {
			get {
				try {
					return (System.String)this.currentRow["CPFGROUP"];
				} catch {
					return "";
				}
			}
			set {
				this.currentRow["CPFGROUP"] = value; 
			    this.param[GetParamSyntax() + "CPFGROUP"] = value;
			}
		}
		
		public virtual double CPFEE {
			get {
				try {
					return (System.Double)this.currentRow["CPFEE"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPFEE"] = value; 
			    this.param[GetParamSyntax() + "CPFEE"] = value;
			}
		}
		
		public virtual double CPFER {
			get {
				try {
					return (System.Double)this.currentRow["CPFER"];
				} catch {
					return 0;
				}
			}
			set {
				this.currentRow["CPFER"] = value; 
			    this.param[GetParamSyntax() + "CPFER"] = value;
			}
		}

		
		/// <summary>
		/// Holds the column names used as indexer keys on currentRow, for callers that read
		/// GetDataSet directly.
		/// </summary>
		public class ColumnNames 
		{
			public const string PPERIOD = "PPERIOD";
			public const string PERIOD = "PERIOD";
			public const string EMPCODE = "EMPCODE";
			public const string CPFOWWAGE = "CPFOWWAGE";
			public const string CPFAWWAGE = "CPFAWWAGE";
			public const string ACTUAL_AW_PAID = "ACTUAL_AW_PAID";
			public const string FUND_LEVY = "FUND_LEVY";
			public const string AGE = "AGE";
			public const string CPF_RATE_EE = "CPF_RATE_EE";
			public const string CPF_RATE_ER = "CPF_RATE_ER";
			public const string CPFWAGE = "CPFWAGE";
			public const string FORMULA = "FORMULA";
			public const string CPFGROUP = "CPFGROUP";
			public const string CPFEE = "CPFEE";
			public const string CPFER = "CPFER";
		}
	}
}
