using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	///	This class is used to perform data access methods of the table [EMPLIEU].
	/// </summary>
	public class _EMPLIEU : myDBConnect
	{
		//	Stores the transaction of the object.
		public IDbTransaction transaction;
	
		//	Database Data Adapter
		public IDbDataAdapter dataAdapter;
		
		//	Database Connection
		public IDbConnection connection;
		
		//	Default (SELECT/INSERT/UPDATE/DELETE) Query
		private string SelectSQL = "SELECT * FROM EMPLIEU WHERE 1=0";
	
		//	Current data row
		private DataRow currentRow = null;
	
		//	Data row enumerator
		private IEnumerator enumerator = null;
		
		//	Table data storage
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// This is used to store the parameter values of the query passed.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
	
		/// <summary>
		///	This method is used to initialize datatable default attributes.
		/// </summary>
		public _EMPLIEU()
		{
			//	Initialize all parameters.
			param.Add(GetParamSyntax() + "ETC_LINK", null);
			// Every key is registered up front so the indexer assignments in InitializeParam and
			// in the setters never hit a missing key, and CreateParameters receives the full set.
			param.Add(GetParamSyntax() + "EMP_NO", null);
			param.Add(GetParamSyntax() + "LEAVE_CODE", null);
			param.Add(GetParamSyntax() + "LEAVE_DATE", null);
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "LVDAY", null);
			param.Add(GetParamSyntax() + "LVHOUR", null);
			param.Add(GetParamSyntax() + "EXPIRED_DATE", null);
			param.Add(GetParamSyntax() + "REMARKS", null);
			param.Add(GetParamSyntax() + "SEND_DATE", null);
			param.Add(GetParamSyntax() + "SEND_WHO", null);
			param.Add(GetParamSyntax() + "WHICH_SENT", null);
			param.Add(GetParamSyntax() + "SENT_HOUR", null);
			param.Add(GetParamSyntax() + "CANCEL_FLAG", null);
			param.Add(GetParamSyntax() + "APPROVAL", null);
			param.Add(GetParamSyntax() + "TAKEN", null);
			param.Add(GetParamSyntax() + "APPLY_ID", null);
			param.Add(GetParamSyntax() + "BALANCE", null);
			param.Add(GetParamSyntax() + "EXPIRED_DAY", null);
			param.Add(GetParamSyntax() + "USERID", null);
			param.Add(GetParamSyntax() + "REFERENCE", null);
			param.Add(GetParamSyntax() + "AMPM", null);
			param.Add(GetParamSyntax() + "ADJU_TYPE", null);
			param.Add(GetParamSyntax() + "STATUS", null);

		}
	
		/// <summary>
		///	This method is used to initialize datatable by using default constructor.
		/// </summary>
		public _EMPLIEU(IDbConnection connection, IDbTransaction transaction) : this()
		{
			//	Assign the transaction.
			this.transaction = transaction;
			
			//	Assign the connection.
			this.connection = connection;
		}
	
		/// <summary>
		/// Sets defaults that the getters also return when a value is missing: empty strings, zero,
		/// and 01/01/1900 for dates. The 1900 date is what the insert and update treat as a blank
		/// expiry date.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ETC_LINK"] = "";
			param[GetParamSyntax() + "EMP_NO"] = "";
			param[GetParamSyntax() + "LEAVE_CODE"] = "";
			// DateTime.Parse follows the current culture, but day and month are both 01 here, so
			// the result is the same under any day/month order.
			param[GetParamSyntax() + "LEAVE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "LVDAY"] = 0;
			param[GetParamSyntax() + "LVHOUR"] = 0;
			param[GetParamSyntax() + "EXPIRED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "REMARKS"] = "";
			param[GetParamSyntax() + "SEND_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "SEND_WHO"] = "";
			param[GetParamSyntax() + "WHICH_SENT"] = 0;
			param[GetParamSyntax() + "SENT_HOUR"] = 0;
			param[GetParamSyntax() + "CANCEL_FLAG"] = "";
			param[GetParamSyntax() + "APPROVAL"] = "";
			param[GetParamSyntax() + "TAKEN"] = 0;
			param[GetParamSyntax() + "APPLY_ID"] = 0;
			param[GetParamSyntax() + "BALANCE"] = 0;
			param[GetParamSyntax() + "EXPIRED_DAY"] = 0;
			param[GetParamSyntax() + "USERID"] = "";
			param[GetParamSyntax() + "REFERENCE"] = "";
			param[GetParamSyntax() + "AMPM"] = "";
			param[GetParamSyntax() + "ADJU_TYPE"] = "";
			param[GetParamSyntax() + "STATUS"] = "";

		}
	
		/// <summary>
		/// The first call loads the table's columns with a query that returns no rows, so later
		/// calls only add rows. After ClearDataSet the table and its columns remain, so the schema
		/// is not fetched again.
		/// </summary>
		public virtual void AddNew()
		{
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand objCommand = GetCommand();
				objCommand.Connection = GetConnection();
				objCommand.CommandType = CommandType.Text;
				objCommand.Transaction = GetTransaction();
				objCommand.CommandText = SelectSQL;
	
				dataAdapter = GetAdapter();
				
				dataAdapter.SelectCommand = objCommand;
				dataAdapter.Fill(dataSet);
			}
	
			// The new row becomes the current row, so the property setters fill this row and param
			// together.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
	
		public virtual bool LoadAll()
		{
			bool isLoaded = false;

			dataAdapter = GetAdapter("SELECT * FROM EMPLIEU;",GetConnectString);
			if (connection != null) dataAdapter.SelectCommand.Connection = connection;
			// The transaction is set on the command the adapter built, so the read takes part in
			// the same transaction as the other calls.
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
	
			// Reading Tables[0] assumes Fill created a table, which it does even when no rows come
			// back.
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				// Rewind walks DefaultView, so the current row is first set from the view's order
				// and is then overwritten with the first row in the table's storage order.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			
			return isLoaded;
		}
	
		public virtual bool LoadByKey(string EMP_NO, string LEAVE_CODE, DateTime LEAVE_DATE)
		{
			//	Variable to identify load status.
			bool isLoaded = false;
			
			//	Create a dictionary to store keys.
			Dictionary<string, object> keys = new Dictionary<string, object>();
			
			//	Add related keys to sync source.
			keys.Add(GetParamSyntax() + "LEAVE_CODE", LEAVE_CODE);
			// The date is sent as a "yyyy-MM-dd" string, so any time of day in LEAVE_DATE is
			// dropped before the comparison.
			keys.Add(GetParamSyntax() + "LEAVE_DATE", LEAVE_DATE.ToString("yyyy-MM-dd"));
			keys.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
			

			//	Create The Sql Command.
			IDbCommand objCommand = CreateParameters(keys);
			objCommand.Connection = GetConnection();
			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText = "SELECT * FROM EMPLIEU " + "WHERE LEAVE_CODE= " + GetParamSyntax() + "LEAVE_CODE " + "AND LEAVE_DATE=" + GetParamSyntax() + "LEAVE_DATE " + "AND EMP_NO=" + GetParamSyntax() + "EMP_NO" + ";";
			objCommand.Transaction = GetTransaction();
	
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = objCommand;
			// Fill adds to the existing table rather than replacing it. Rows from earlier loads
			// stay unless ClearDataSet is called, so the current row is taken from the rows this
			// call added.
			int found = dataAdapter.Fill(dataSet);
	
			if(found > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - found];
				isLoaded = true;
			}
			
			//	Clear all keys in dictionary
			keys.Clear();

			//	Return status
			return isLoaded;

		}
		
		public virtual bool LoadByKey(string EMP_NO, string LEAVE_CODE, DateTime LEAVE_DATE, string Remarks)
		{
			//	Variable to identify load status.
			bool isLoaded = false;
			
			//	Create a dictionary to store keys.
			Dictionary<string, object> keys = new Dictionary<string, object>();
			
			//	Add related keys to sync source.
			keys.Add(GetParamSyntax() + "LEAVE_CODE", LEAVE_CODE);
			keys.Add(GetParamSyntax() + "LEAVE_DATE", LEAVE_DATE.ToString("yyyy-MM-dd"));
			keys.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
			keys.Add(GetParamSyntax() + "REMARKS", Remarks);
			
			//	Create The Sql Command.
			IDbCommand objCommand = CreateParameters(keys);
			objCommand.Connection = GetConnection();
			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText = "SELECT * FROM EMPLIEU " + "WHERE LEAVE_CODE= " + GetParamSyntax() + "LEAVE_CODE " + "AND LEAVE_DATE=" + GetParamSyntax() + "LEAVE_DATE " + "AND EMP_NO=" + GetParamSyntax() + "EMP_NO " + "AND REMARKS=" + GetParamSyntax() + "REMARKS" + ";";
			objCommand.Transaction = GetTransaction();
	
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = objCommand;
			int found = dataAdapter.Fill(dataSet);
	
			if(found > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - found];
				isLoaded = true;
			}
			
			//	Clear all keys in dictionary
			keys.Clear();

			//	Return status
			return isLoaded;

		}

		public virtual bool LoadByKey(string EMP_NO, string LEAVE_CODE, string LieuPeriod)
		{
			//	Variable to identify load status.
			bool isLoaded = false;

			//	Create a dictionary to store keys.
			Dictionary<string, object> keys = new Dictionary<string, object>();

			//	Add related keys to sync source.
			keys.Add(GetParamSyntax() + "LEAVE_CODE", LEAVE_CODE);
			keys.Add(GetParamSyntax() + "PERIOD", LieuPeriod);
			keys.Add(GetParamSyntax() + "EMP_NO", EMP_NO);

			//	Create The Sql Command.
			IDbCommand objCommand = CreateParameters(keys);
			objCommand.Connection = GetConnection();
			objCommand.CommandType = CommandType.Text;
			// Style 120 gives "yyyy-mm-dd", so its first 4 characters are the year. Style 101
			// gives "mm/dd/yyyy", so its first 2 characters are the month. A LEAVE_DATE of
			// 2023-07-15 therefore matches the period "202307", which means LieuPeriod must be
			// passed as yyyyMM.
			objCommand.CommandText = "SELECT * FROM EMPLIEU " + "WHERE LEAVE_CODE= " + GetParamSyntax() + "LEAVE_CODE " + "AND (CONVERT(CHAR(4), LEAVE_DATE, 120) + CONVERT(CHAR(2), LEAVE_DATE, 101))=" + GetParamSyntax() + "PERIOD " + "AND EMP_NO=" + GetParamSyntax() + "EMP_NO" + ";";
			objCommand.Transaction = GetTransaction();

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = objCommand;
			int found = dataAdapter.Fill(dataSet);

			if (found > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - found];
				isLoaded = true;
			}

			//	Clear all keys in dictionary
			keys.Clear();

			//	Return status
			return isLoaded;

		}

				
		/// <summary>
		/// Sets up only the commands that are needed for the row states actually pending, then
		/// writes all pending rows in one Update call. Each command takes its values from param, so
		/// every row of one kind is written with the same values. In practice this means one
		/// changed row per Save.
		/// </summary>
		public virtual void Save()
		{

			bool bInsert = false;
			bool bUpdate = false;
			bool bDelete = false;


			try{

				// Rows already marked Deleted are still in Rows and still show their state here,
				// so deletes are detected as well.
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow dr in dataSet.Tables[0].Rows)
					{

						switch (dr.RowState)
						{
							case DataRowState.Added:
								bInsert = true;
								break;
							case DataRowState.Modified:
								bUpdate = true;
								CopyRowToParam(dr);
								break;
							case DataRowState.Deleted:
								bDelete = true;
								break;

						}
					

					}
				}

		
				//	New data adapter
				dataAdapter = GetAdapter();

		
				if(bInsert)
				{

					//	Create An Insert Command
					dataAdapter.InsertCommand =  CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
			
	
					
				}
	
				if(bUpdate)
				{

					//	Create An Update Command
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
			
	
				}


				if(bDelete)
				{

					//	Create A Delete Command
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
			
	
				}
				

				//	Save changes in database
				dataAdapter.Update(dataSet);
				// Resets param to its defaults after a successful write, so values left from this
				// save cannot leak into the next one. It is not reached if Update throws.
				InitializeParam();
				
			}
			catch(Exception ex)	//	Throw new
			{

				// Only the message of the original error is kept. Its type and stack trace are
				// lost in the new exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}

		}

		
		/// <summary>
		/// Writes only the STATUS column of the record whose ID is in param. Only an UpdateCommand
		/// is set, so pending added or deleted rows make the adapter's Update throw.
		/// </summary>
		public virtual void Save2()
		{
			dataAdapter = GetAdapter();
	
			dataAdapter.UpdateCommand = UpdatesStatus(param);
			dataAdapter.UpdateCommand.Connection = GetConnection();
			dataAdapter.UpdateCommand.Transaction = GetTransaction();
	
			dataAdapter.Update(dataSet);
		
			InitializeParam();
		}


		//	Copy the row's column values into param, keeping the ID already set in param.
		private void CopyRowToParam(DataRow row)
		{
			foreach (DataColumn col in row.Table.Columns)
			{
				string key = GetParamSyntax() + col.ColumnName;
				if (col.ColumnName == ColumnNames.ID || !param.ContainsKey(key))
					continue;
				object value = row[col];
				if (value == DBNull.Value && col.ColumnName == ColumnNames.EXPIRED_DATE)
					value = DateTime.Parse("01/01/1900");
				param[key] = value;
			}
		}

		//	Return the current connection
		public IDbConnection GetConnection()
		{
			//	Check if the connection not null
			if(connection != null)
				return (IDbConnection)connection;
			else	//	Get using default connection
				return (IDbConnection)ActiveConnection;
		}


		//	Return the current transaction
		public IDbTransaction GetTransaction()
		{
			// This is null when the parameterless constructor was used, so commands then run
			// outside any transaction.
			return transaction;
		}


		/// <summary>
		/// Marks the row for deletion on the next Save. A row added since the last load is removed
		/// at once instead, and Save then has nothing to send for it.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

	
		/// <summary>
		/// Returns Detached when there is no current row.
		/// </summary>
		public DataRowState RowState()
		{
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
			
		}
		
		/// <summary>
		/// This counts DefaultView, so any RowFilter or RowStateFilter on the view changes the
		/// result. Deleted rows are hidden by default.
		/// </summary>
		public int RowCount
		{
			get
			{
				//	Declare counter.
				int counter = 0;
			
				//	Check if the table not empty.
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					//	Get the total count.
					counter = dataSet.Tables[0].DefaultView.Count;
				}
			
				//	Return the number.
				return counter;
			}
		}

		//	Return the back to the first index.
		public void Rewind()
		{
			// Both fields are cleared first, so on an empty view the current row stays null and
			// MoveNext returns false.
			currentRow = null;
			enumerator = null;
	
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
	
					DataRowView rowview = (DataRowView)enumerator.Current;
					currentRow = rowview.Row;
				}
			}
		}

		/// <summary>
		/// Returns false, without moving, before Rewind or after the last row.
		/// </summary>
		public bool MoveNext()
		{
			bool isMoved = false;
			if(enumerator != null && enumerator.MoveNext())
			{
				DataRowView rowview = (DataRowView)enumerator.Current;
				currentRow = rowview.Row;
				isMoved = true;
			}
			return isMoved;
		}
		
		/// <summary>
		/// Removes all rows but keeps the table, so true means an empty table still exists. It
		/// returns false if no table was ever loaded.
		/// </summary>
		public bool ClearDataSet()
		{
			//	Variable to store a result.
			bool isCleared = false;
		
			//	Clear all data.
			dataSet.Clear();
		
			//	Check the table state.
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null &&  dataSet.Tables[0].Rows.Count == 0)
				isCleared = true;
			
			//	Return the result.
			return isCleared;
		}
		
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}
	
		/// <summary>
		/// Builds the INSERT from the values held in param, not from the row's own fields. The
		/// setters write to both, so param holds whatever was last assigned. STATUS is bound but is
		/// not in the column list, so a new record gets the table's own default for it.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			//	Variable to store expression for custom value.
			object EXPIRED_DATE = new object();
	
			//	Check the date value.
			if (Convert.ToDateTime(param[GetParamSyntax() + "EXPIRED_DATE"]).Year > 1900)
				EXPIRED_DATE = GetParamSyntax() + "EXPIRED_DATE";
			else	//	Custom value
				EXPIRED_DATE = "NULL";

			//	Create a query.
			IDbCommand objCommand = CreateParameters(param);
			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText = 
					"INSERT INTO EMPLIEU("
					+ "ETC_LINK, EMP_NO, LEAVE_CODE, LEAVE_DATE, LVDAY, LVHOUR, EXPIRED_DATE, REMARKS, SEND_DATE, SEND_WHO, WHICH_SENT, SENT_HOUR, CANCEL_FLAG, APPROVAL, TAKEN, APPLY_ID, BALANCE, EXPIRED_DAY, USERID, REFERENCE, AMPM, ADJU_TYPE) VALUES ("
					+ GetParamSyntax() + "ETC_LINK, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "LEAVE_CODE, " + GetParamSyntax() + "LEAVE_DATE, " + GetParamSyntax() + "LVDAY, " + GetParamSyntax() + "LVHOUR, " + EXPIRED_DATE + "," + GetParamSyntax() + "REMARKS, " + GetParamSyntax() + "SEND_DATE, " + GetParamSyntax() + "SEND_WHO, " + GetParamSyntax() + "WHICH_SENT, " + GetParamSyntax() + "SENT_HOUR, " + GetParamSyntax() + "CANCEL_FLAG, " + GetParamSyntax() + "APPROVAL, " + GetParamSyntax() + "TAKEN, " + GetParamSyntax() + "APPLY_ID, " + GetParamSyntax() + "BALANCE, " + GetParamSyntax() + "EXPIRED_DAY, " + GetParamSyntax() + "USERID, " + GetParamSyntax() + "REFERENCE, " + GetParamSyntax() + "AMPM, " + GetParamSyntax() + "ADJU_TYPE"
					+ "); ";

			return objCommand;
		}
		
		/// <summary>
		/// Updates every editable column of the record whose ID is in param. EMP_NO, LEAVE_CODE and
		/// LEAVE_DATE are not in the SET list, so they never change through this path. The ID must
		/// have been set through the ID property first, because the row's own ID is not used.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			//	Variable to store expression for custom value.
			object EXPIRED_DATE = new object();

			//	Check the date value.
			if (Convert.ToDateTime(param[GetParamSyntax() + "EXPIRED_DATE"]).Year > 1900)
				EXPIRED_DATE = GetParamSyntax() + "EXPIRED_DATE";
			else	//	Custom value
				EXPIRED_DATE = "NULL";					

			//	Create a Query
			IDbCommand objCommand = CreateParameters(param);

			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText = 
					"UPDATE EMPLIEU SET " 
					+ "ETC_LINK=" + GetParamSyntax() + "ETC_LINK, LVDAY=" + GetParamSyntax() + "LVDAY, LVHOUR=" + GetParamSyntax() + "LVHOUR, EXPIRED_DATE=" + EXPIRED_DATE + ", REMARKS=" + GetParamSyntax() + "REMARKS, SEND_DATE=" + GetParamSyntax() + "SEND_DATE, SEND_WHO=" + GetParamSyntax() + "SEND_WHO, WHICH_SENT=" + GetParamSyntax() + "WHICH_SENT, SENT_HOUR=" + GetParamSyntax() + "SENT_HOUR, CANCEL_FLAG=" + GetParamSyntax() + "CANCEL_FLAG, APPROVAL=" + GetParamSyntax() + "APPROVAL, TAKEN=" + GetParamSyntax() + "TAKEN, APPLY_ID=" + GetParamSyntax() + "APPLY_ID, BALANCE=" + GetParamSyntax() + "BALANCE, EXPIRED_DAY=" + GetParamSyntax() + "EXPIRED_DAY, USERID=" + GetParamSyntax() + "USERID, REFERENCE=" + GetParamSyntax() + "REFERENCE, AMPM=" + GetParamSyntax() + "AMPM, ADJU_TYPE=" + GetParamSyntax() + "ADJU_TYPE "
				  	+ "WHERE ID=" + GetParamSyntax() + "ID; ";

			return objCommand;
		}

		/// <summary>
		/// Brackets around STATUS keep the column name from being read as a keyword.
		/// </summary>
		protected IDbCommand UpdatesStatus(Dictionary<string, object> param)
		{
			//	Create a Query
			IDbCommand objCommand = CreateParameters(param);

			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText =
					"UPDATE EMPLIEU SET "
					+ "[STATUS] =" + GetParamSyntax() + "STATUS "
					+ "WHERE ID=" + GetParamSyntax() + "ID; ";

			return objCommand;
		}
		
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{		
			//	Create A Query
			IDbCommand objCommand = CreateParameters(param);
	
			objCommand.CommandType = CommandType.Text;
			objCommand.CommandText = "DELETE FROM EMPLIEU " + "WHERE ID=" + GetParamSyntax() + "ID" + ";";
	
			return objCommand;
		}
		
		/// <summary>
		/// This method is used to execute a prepared SQL statement.
		/// </summary>
		/// <param name="sSQL">The prepared statement.</param>
		/// <param name="dParams">The parameters values.</param>
		/// <returns>The execution result.</returns>
		public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
		{
			//	Variable to store return value.
			bool bIsSucceed = true;
			
			//	Create the command.
			IDbCommand command = CreateParameters(dParams);
			command.CommandType = CommandType.Text;
			command.CommandText = sSQL;
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			
			// Any error is turned into a false return value. The message is not passed back to the
			// caller.
			try
			{
				//	Execute the command.
				command.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				//	Keep the error message.
				string details = e.Message;
				
				//	Update the result.
				bIsSucceed = false;
			}
			
			return bIsSucceed;
		}
		
		/// <summary>
		/// This class is used to store column names according to the [EMPLIEU] table.
		/// </summary>
		public class ColumnNames
		{
			public const string ETC_LINK = "ETC_LINK";
			public const string EMP_NO = "EMP_NO";
			public const string LEAVE_CODE = "LEAVE_CODE";
			public const string LEAVE_DATE = "LEAVE_DATE";
			public const string ID = "ID";

			public const string LVDAY = "LVDAY";
			public const string LVHOUR = "LVHOUR";
			public const string EXPIRED_DATE = "EXPIRED_DATE";
			public const string REMARKS = "REMARKS";
			public const string SEND_DATE = "SEND_DATE";

			public const string SEND_WHO = "SEND_WHO";
			public const string WHICH_SENT = "WHICH_SENT";
			public const string SENT_HOUR = "SENT_HOUR";
			public const string CANCEL_FLAG = "CANCEL_FLAG";
			public const string APPROVAL = "APPROVAL";

			public const string TAKEN = "TAKEN";
			public const string APPLY_ID = "APPLY_ID";
			public const string BALANCE = "BALANCE";
			public const string EXPIRED_DAY = "EXPIRED_DAY";
			public const string USERID = "USERID";

			public const string REFERENCE = "REFERENCE";
			public const string AMPM = "AMPM";
			public const string ADJU_TYPE = "ADJU_TYPE";
			public const string STATUS = "STATUS";
			
			
		}
		
		
		/// <summary>
		/// This property is used to access the database server for field ETC_LINK.
		/// </summary>
		public virtual string ETC_LINK
		{
			get
			{
				try
				{
					// Any failure returns the default instead: no current row, a DBNull value, or
					// a type that does not match the cast.
					return (string)currentRow[ColumnNames.ETC_LINK];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				// Assigning a value when there is no current row throws, because the row is
				// written before param.
				currentRow[ColumnNames.ETC_LINK] = value;
				param[GetParamSyntax() + "ETC_LINK"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field EMP_NO.
		/// </summary>
		public virtual string EMP_NO
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.EMP_NO];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.EMP_NO] = value;
				param[GetParamSyntax() + "EMP_NO"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field LEAVE_CODE.
		/// </summary>
		public virtual string LEAVE_CODE
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.LEAVE_CODE];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.LEAVE_CODE] = value;
				param[GetParamSyntax() + "LEAVE_CODE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field LEAVE_DATE.
		/// </summary>
		public virtual System.DateTime LEAVE_DATE
		{
			get
			{
				try
				{
					return (System.DateTime)currentRow[ColumnNames.LEAVE_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		
			set
			{
				currentRow[ColumnNames.LEAVE_DATE] = value;
				param[GetParamSyntax() + "LEAVE_DATE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field ID.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					// When the row holds an ID from the database, this reads it back. Setting ID
					// does not change what this returns.
					return (int)currentRow[ColumnNames.ID];
				}
				catch
				{
					return 0;
				}
			}
		
			// ID is only placed in param and never written to the row. It is the key that the
			// UPDATE, status update and DELETE statements match on.
			set
			{
				param[GetParamSyntax() + "ID"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field LVDAY.
		/// </summary>
		public virtual float LVDAY
		{
			get
			{
				try
				{
					// The unboxing cast needs the column to come back as float (SQL real). Any
					// other numeric type fails and gives 0.
					return (float)currentRow[ColumnNames.LVDAY];
				}
				catch
				{
					return 0.0F;
				}
			}
		
			set
			{
				currentRow[ColumnNames.LVDAY] = value;
				param[GetParamSyntax() + "LVDAY"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field LVHOUR.
		/// </summary>
		public virtual float LVHOUR
		{
			get
			{
				try
				{
					return (float)currentRow[ColumnNames.LVHOUR];
				}
				catch
				{
					return 0.0F;
				}
			}
		
			set
			{
				currentRow[ColumnNames.LVHOUR] = value;
				param[GetParamSyntax() + "LVHOUR"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field EXPIRED_DATE.
		/// </summary>
		public virtual System.DateTime EXPIRED_DATE
		{
			get
			{
				try
				{
					// A NULL expiry date in the database reads back as the 1900 marker, so it
					// stays blank when saved again.
					return (System.DateTime)currentRow[ColumnNames.EXPIRED_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		
			set
			{
				currentRow[ColumnNames.EXPIRED_DATE] = value;
				param[GetParamSyntax() + "EXPIRED_DATE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field REMARKS.
		/// </summary>
		public virtual string REMARKS
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.REMARKS];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.REMARKS] = value;
				param[GetParamSyntax() + "REMARKS"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field SEND_DATE.
		/// </summary>
		public virtual System.DateTime SEND_DATE
		{
			get
			{
				try
				{
					return (System.DateTime)currentRow[ColumnNames.SEND_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		
			set
			{
				currentRow[ColumnNames.SEND_DATE] = value;
				param[GetParamSyntax() + "SEND_DATE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field SEND_WHO.
		/// </summary>
		public virtual string SEND_WHO
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.SEND_WHO];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.SEND_WHO] = value;
				param[GetParamSyntax() + "SEND_WHO"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field WHICH_SENT.
		/// </summary>
		public virtual int WHICH_SENT
		{
			get
			{
				try
				{
					return (int)currentRow[ColumnNames.WHICH_SENT];
				}
				catch
				{
					return 0;
				}
			}
		
			set
			{
				currentRow[ColumnNames.WHICH_SENT] = value;
				param[GetParamSyntax() + "WHICH_SENT"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field SENT_HOUR.
		/// </summary>
		public virtual int SENT_HOUR
		{
			get
			{
				try
				{
					return (int)currentRow[ColumnNames.SENT_HOUR];
				}
				catch
				{
					return 0;
				}
			}
		
			set
			{
				currentRow[ColumnNames.SENT_HOUR] = value;
				param[GetParamSyntax() + "SENT_HOUR"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field CANCEL_FLAG.
		/// </summary>
		public virtual string CANCEL_FLAG
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.CANCEL_FLAG];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.CANCEL_FLAG] = value;
				param[GetParamSyntax() + "CANCEL_FLAG"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field APPROVAL.
		/// </summary>
		public virtual string APPROVAL
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.APPROVAL];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.APPROVAL] = value;
				param[GetParamSyntax() + "APPROVAL"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field TAKEN.
		/// </summary>
		public virtual float TAKEN
		{
			get
			{
				try
				{
					return (float)currentRow[ColumnNames.TAKEN];
				}
				catch
				{
					return 0.0F;
				}
			}
		
			set
			{
				currentRow[ColumnNames.TAKEN] = value;
				param[GetParamSyntax() + "TAKEN"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field APPLY_ID.
		/// </summary>
		public virtual int APPLY_ID
		{
			get
			{
				try
				{
					return (int)currentRow[ColumnNames.APPLY_ID];
				}
				catch
				{
					return 0;
				}
			}
		
			set
			{
				currentRow[ColumnNames.APPLY_ID] = value;
				param[GetParamSyntax() + "APPLY_ID"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field BALANCE.
		/// </summary>
		public virtual float BALANCE
		{
			get
			{
				try
				{
					return (float)currentRow[ColumnNames.BALANCE];
				}
				catch
				{
					return 0.0F;
				}
			}
		
			set
			{
				currentRow[ColumnNames.BALANCE] = value;
				param[GetParamSyntax() + "BALANCE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field EXPIRED_DAY.
		/// </summary>
		public virtual int EXPIRED_DAY
		{
			get
			{
				try
				{
					return (int)currentRow[ColumnNames.EXPIRED_DAY];
				}
				catch
				{
					return 0;
				}
			}
		
			set
			{
				currentRow[ColumnNames.EXPIRED_DAY] = value;
				param[GetParamSyntax() + "EXPIRED_DAY"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field USERID.
		/// </summary>
		public virtual string USERID
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.USERID];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.USERID] = value;
				param[GetParamSyntax() + "USERID"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field REFERENCE.
		/// </summary>
		public virtual string REFERENCE
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.REFERENCE];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.REFERENCE] = value;
				param[GetParamSyntax() + "REFERENCE"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field AMPM.
		/// </summary>
		public virtual string AMPM
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.AMPM];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.AMPM] = value;
				param[GetParamSyntax() + "AMPM"] = value;
							}
		}
		/// <summary>
		/// This property is used to access the database server for field ADJU_TYPE.
		/// </summary>
		public virtual string ADJU_TYPE
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.ADJU_TYPE];
				}
				catch
				{
					return "";
				}
			}
		
			set
			{
				currentRow[ColumnNames.ADJU_TYPE] = value;
				param[GetParamSyntax() + "ADJU_TYPE"] = value;
							}
		}

		public virtual string STATUS
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.STATUS];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				// STATUS is saved only by Save2. The INSERT and the full UPDATE do not include
				// this column.
				currentRow[ColumnNames.STATUS] = value;
				param[GetParamSyntax() + "STATUS"] = value;
			}
		}

	}

}
