/*
 * Maps the PPARA_RD table into an in-memory DataSet and exposes one row at a time through typed
 * properties. Load methods fill the shared DataSet with a parameterised SELECT and set currentRow
 * to the first row. Rewind and MoveNext walk the rows through the table's default view. Property
 * setters write both to currentRow and to the shared param dictionary. Save builds INSERT, UPDATE
 * or DELETE commands from that dictionary according to the row states it finds, then resets it
 * with InitializeParam. AddNew needs no earlier load because it fetches an empty result to get the
 * table schema.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Data.SqlTypes;
namespace Lorrerex.PayrollCore.DataAccess
{
	public class _MY_PPARA_RD : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Optional transaction attached to every command this class builds; null means commands
		/// run without one.
		/// </summary>
		public System.Data.IDbTransaction transaction;
		
		/// <summary>
		/// Reassigned by every load method and by Save, so it always holds the adapter of the most
		/// recent operation.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		
		/// <summary>
		/// When set, GetConnection returns this connection instead of the inherited
		/// ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;
		//Default SELECT statement:
		private string SelectSQL="SELECT * FROM PPARA_RD WHERE 1 = 0";
		
		/// <summary>
		/// The row that all property getters and setters read and write; null until a load finds
		/// rows or AddNew runs.
		/// </summary>
		private System.Data.DataRow currentRow = null;
		/// <summary>
		/// Enumerator over the default view created by Rewind; MoveNext advances it, and it stays
		/// null when the view was empty.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		
		/// <summary>
		/// Single DataSet shared by every load, so Tables[0] is the PPARA_RD table once anything
		/// has been filled.
		/// </summary>
		protected System.Data.DataSet dataSet = new System.Data.DataSet();
		/// <summary>
		/// Parameter values for the Save commands, keyed by GetParamSyntax() plus the column name;
		/// these keys must match the placeholders written into the SQL text below.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
		/// <summary>
		/// String constants for the PPARA_RD column names, for callers that index rows or views
		/// directly.
		/// </summary>
		public class ColumnNames
		{
			public  const string  PROFILECODE="PROFILECODE";
			public  const string  RD_STATUS="RD_STATUS";
			public  const string  RD_TYPE="RD_TYPE";
			public  const string  RD_DESC="RD_DESC";
			public  const string  RD_RATE="RD_RATE";
			public  const string  IS_EPF="IS_EPF";
			public  const string  IS_VOLUNTARY="IS_VOLUNTARY";
			public  const string  IS_SOCSO="IS_SOCSO";
			public  const string  IS_OT="IS_OT";
			public  const string  IS_NPL="IS_NPL";
			public  const string  IS_TAX="IS_TAX";
			public  const string  IS_PCB="IS_PCB";
			public  const string  IS_HRD="IS_HRD";
			public  const string  IS_PCB_FREQ="IS_PCB_FREQ";
			public  const string  ID="ID";
			public  const string  IS_EIS="IS_EIS";
			public ColumnNames()
			{}
		}
		

		/// <summary>
		/// Registers every parameter key once with a null value; Dictionary.Add throws on a
		/// duplicate key, so each column name may appear only once here.
		/// </summary>
		public _MY_PPARA_RD()
		{
			param.Add(GetParamSyntax()+"ID",null);
			param.Add(GetParamSyntax()+"PROFILECODE",null);
			param.Add(GetParamSyntax()+"RD_STATUS",null);
			param.Add(GetParamSyntax()+"RD_TYPE",null);
			param.Add(GetParamSyntax()+"RD_DESC",null);
			param.Add(GetParamSyntax()+"RD_RATE",null);
			param.Add(GetParamSyntax()+"IS_EPF",null);
			param.Add(GetParamSyntax()+"IS_VOLUNTARY",null);
			param.Add(GetParamSyntax()+"IS_SOCSO",null);
			param.Add(GetParamSyntax()+"IS_OT",null);
			param.Add(GetParamSyntax()+"IS_NPL",null);
			param.Add(GetParamSyntax()+"IS_TAX",null);
			param.Add(GetParamSyntax()+"IS_PCB",null);
			param.Add(GetParamSyntax()+"IS_HRD",null);
			param.Add(GetParamSyntax()+"IS_PCB_FREQ",null);
			param.Add(GetParamSyntax()+"IS_EIS",null);
		}

		/// <summary>
		/// Chains to the parameterless constructor first so the param keys exist before the
		/// transaction is stored.
		/// </summary>
		public _MY_PPARA_RD(System.Data.IDbTransaction transaction):this()
		{
			this.transaction=transaction;
		}

		/// <summary>
		/// Uses the given connection for all commands instead of the inherited ActiveConnection.
		/// </summary>
		public _MY_PPARA_RD(System.Data.IDbConnection connection,System.Data.IDbTransaction transaction):this()
		{
			this.transaction=transaction;
			this.connection=connection;
		}

		/// <summary>
		/// Resets every param entry to a default: ID, RD_STATUS, RD_RATE and IS_TAX get 0 and the
		/// rest get an empty string. Save calls this after a successful update, so values from one
		/// save do not carry over to the next.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax()+"ID"]=0;
			param[GetParamSyntax()+"PROFILECODE"]="";
			param[GetParamSyntax()+"RD_STATUS"]=0;
			param[GetParamSyntax()+"RD_TYPE"]="";
			param[GetParamSyntax()+"RD_DESC"]="";
			param[GetParamSyntax()+"RD_RATE"]=0;
			param[GetParamSyntax()+"IS_EPF"]="";
			param[GetParamSyntax()+"IS_VOLUNTARY"]="";
			param[GetParamSyntax()+"IS_SOCSO"]="";
			param[GetParamSyntax()+"IS_OT"]="";
			param[GetParamSyntax()+"IS_NPL"]="";
			param[GetParamSyntax()+"IS_TAX"]=0;
			param[GetParamSyntax()+"IS_PCB"]="";
			param[GetParamSyntax()+"IS_HRD"]="";
			param[GetParamSyntax()+"IS_PCB_FREQ"]="";
			param[GetParamSyntax()+"IS_EIS"]="";
		}

		//methods
		//AddNew method creates a new row in the DataSet and sets 
		//currentRow field to reference that new row:
		public virtual void AddNew()
		{
			// The schema is fetched only when no table exists yet; after any load, the new row is
			// added to the table that is already there.
			if (dataSet.Tables.Count==0)
			{
				//we don't have any datarows - so we have to construct empty table:
				System.Data.IDbCommand selectCommand=GetCommand();
				selectCommand.Connection=GetConnection();
				selectCommand.CommandType=System.Data.CommandType.Text;
				selectCommand.Transaction=GetTransaction();
                selectCommand.CommandText=SelectSQL;
				dataAdapter=GetAdapter();
				dataAdapter.SelectCommand=selectCommand;
				// Fill creates Tables[0] with the PPARA_RD columns and no rows, so NewRow below
				// gets the right column set.
				dataAdapter.Fill(dataSet);
			}
			//we have to create relatively new row:
			currentRow=dataSet.Tables[0].NewRow();
			// The row is attached with RowState Added, which is what Save looks for when it
			// decides to build an INSERT command.
			dataSet.Tables[0].Rows.Add(currentRow);
		}
			

		//LoadAll method populates the DataSet with all 
		//information contained in the database table:
		public virtual bool LoadAll()
		{
			bool ret=false;
			// Unlike the other loaders, this builds its adapter from SQL text and the connect
			// string, then overrides the connection and transaction so it shares them with the
			// rest of the class.
			dataAdapter=GetAdapter("SELECT * FROM PPARA_RD;",GetConnectString);
			dataAdapter.SelectCommand.Transaction=GetTransaction();
			dataAdapter.SelectCommand.Connection=GetConnection();
			// Fill adds to whatever the DataSet already holds; rows from earlier loads are not
			// removed, so call ClearDataSet first for a fresh result.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count>0)
			{
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			// Rewind runs even when nothing was found, which leaves currentRow null and the
			// enumerator unset in that case.
			Rewind();
			return ret;
		}

		//LoadByKey method populates the DataSet with data	
		//that match given criteria: 
		public virtual bool LoadByKey(string aSTATUS , string aRD_DESC )
		{
			bool ret=false;
			// This local dictionary hides the field param, so loading never disturbs the values
			// waiting for Save.
			Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+"RD_STATUS",aSTATUS);
			// CreateParameters turns the local dictionary into a command whose placeholder names
			// match the WHERE clause below.
			param.Add(GetParamSyntax()+"RD_DESC",aRD_DESC);			IDbCommand selectCommand=CreateParameters(param);
			selectCommand.Connection=GetConnection();
			selectCommand.Transaction=GetTransaction();
			selectCommand.CommandType=System.Data.CommandType.Text;
			selectCommand.CommandText="SELECT * FROM PPARA_RD"+" WHERE RD_STATUS = "+GetParamSyntax()+"RD_STATUS " +
				"  AND RD_DESC = "+GetParamSyntax()+"RD_DESC" +
				";";
			dataAdapter=GetAdapter();
			dataAdapter.SelectCommand=selectCommand;
			dataAdapter.Fill(dataSet);
			// The count covers every row in Tables[0], including any left from earlier loads, so
			// true does not prove this query matched anything.
			if (dataSet.Tables[0].Rows.Count>0)
			{
				Rewind();
				// Rewind already moves to the first row of the default view; this then sets
				// currentRow to the first row of the table itself.
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			// Clears only the local dictionary; the field param is left as it was.
			param.Clear();
			return ret;
		}		
		//LoadByKey method overload populates the DataSet with data	
		//that match given criteria: 
		public virtual bool LoadByKey(string aSTATUS )
		{
			bool ret=false;
			Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+"RD_STATUS",aSTATUS);			IDbCommand selectCommand=CreateParameters(param);
			selectCommand.Connection=GetConnection();
			selectCommand.Transaction=GetTransaction();
			selectCommand.CommandType=System.Data.CommandType.Text;
			selectCommand.CommandText="SELECT * FROM PPARA_RD"+" WHERE RD_STATUS = "+GetParamSyntax()+"RD_STATUS" +
				";";
			dataAdapter=GetAdapter();
			dataAdapter.SelectCommand=selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count>0)
			{
				Rewind();
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			param.Clear();
			return ret;
		}		
		public virtual bool LoadByStatusCode(string aSTATUS)
		{
			bool ret=false;
			Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+"RD_STATUS",aSTATUS);			IDbCommand selectCommand=CreateParameters(param);
			selectCommand.Connection=GetConnection();
			selectCommand.Transaction=GetTransaction();
			selectCommand.CommandType=System.Data.CommandType.Text;
			selectCommand.CommandText="SELECT * FROM PPARA_RD WHERE RD_STATUS = "+GetParamSyntax()+"RD_STATUS" +
				";";
			dataAdapter=GetAdapter();
			dataAdapter.SelectCommand=selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count>0)
			{
				Rewind();
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			param.Clear();
			return ret;
		}
		/// <summary>
		/// Binds the int Type to the RD_TYPE placeholder, while the RD_TYPE property and
		/// InitializeParam treat that column as a string.
		/// </summary>
		public virtual bool LoadByKeyStatus(string aPROFILECODE , int Type)
		{
			bool ret = false;
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", aPROFILECODE);
			param.Add(GetParamSyntax() + "RD_TYPE", Type); IDbCommand selectCommand = CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
			selectCommand.CommandType = System.Data.CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM PPARA_RD" + " WHERE RD_TYPE = " + GetParamSyntax() + "RD_TYPE " +
				"  AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE" +
				";";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}
		/// <summary>
		/// Matches one description within one profile. The query is the same as
		/// LoadByKeyRestDaySystemCode, with the conditions written in the other order.
		/// </summary>
		public virtual bool LoadByKeyDesc(string aPROFILECODE, string desc)
		{
			bool ret = false;
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", aPROFILECODE);
			param.Add(GetParamSyntax() + "RD_DESC", desc); IDbCommand selectCommand = CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
			selectCommand.CommandType = System.Data.CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM PPARA_RD" + " WHERE RD_DESC = " + GetParamSyntax() + "RD_DESC " +
				"  AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE" +
				";";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}
		//LoadByKey method populates the DataSet with data	
		//that match given criteria: 
		public virtual bool LoadByKey(string aPROFILECODE , string aSTATUS , string aRD_DESC )
		{
			bool ret=false;
			Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+"PROFILECODE",aPROFILECODE);
			param.Add(GetParamSyntax()+"RD_STATUS",aSTATUS);
			param.Add(GetParamSyntax()+"RD_DESC",aRD_DESC);			IDbCommand selectCommand=CreateParameters(param);
			selectCommand.Connection=GetConnection();
			selectCommand.Transaction=GetTransaction();
			selectCommand.CommandType=System.Data.CommandType.Text;
			selectCommand.CommandText="SELECT * FROM PPARA_RD"+" WHERE RD_STATUS = "+GetParamSyntax()+"RD_STATUS " +
				"  AND PROFILECODE = "+GetParamSyntax()+"PROFILECODE" +
				"  AND RD_DESC = "+GetParamSyntax()+"RD_DESC" +
				";";
			dataAdapter=GetAdapter();
			dataAdapter.SelectCommand=selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count>0)
			{
				Rewind();
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			param.Clear();
			return ret;
		}		
		//LoadByKeyByProflieCode method populates the DataSet with data	
		//that match given criteria: 
		public virtual bool LoadByKeyByProflieCode(string aPROFILECODE )
		{
			bool ret=false;
			Dictionary<string,object> param=new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+"PROFILECODE",aPROFILECODE);			IDbCommand selectCommand=CreateParameters(param);
			selectCommand.Connection=GetConnection();
			selectCommand.Transaction=GetTransaction();
			selectCommand.CommandType=System.Data.CommandType.Text;
			selectCommand.CommandText="SELECT * FROM PPARA_RD"+" WHERE PROFILECODE = "+GetParamSyntax()+"PROFILECODE" +
				";";
			dataAdapter=GetAdapter();
			dataAdapter.SelectCommand=selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count>0)
			{
				Rewind();
				currentRow=dataSet.Tables[0].Rows[0];
				ret=true;
			}
			param.Clear();
			return ret;
		}
		/// <summary>
		/// The Code argument is matched against the RD_DESC column.
		/// </summary>
		public virtual bool LoadByKeyRestDaySystemCode(string PROFILECODE,string Code)
		{
			bool ret = false;
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
			param.Add(GetParamSyntax() + "RD_DESC", Code); IDbCommand selectCommand = CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
			selectCommand.CommandType = System.Data.CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM PPARA_RD" + " WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND RD_DESC = " + GetParamSyntax() + "RD_DESC" +
				";";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}

		/// <summary>
		/// Checks the row states to decide which of the INSERT, UPDATE and DELETE commands the
		/// adapter needs, then lets DataAdapter.Update apply each changed row. All three commands
		/// are built from the shared param dictionary, so the values sent are the ones last
		/// assigned through the property setters.
		/// </summary>
		public virtual void Save()
		{
			bool isAdd=false;
			bool isUpdated=false;
			bool isDeleted=false;
			try
			{
				// Reading Tables[0] needs a table to exist, so Save assumes a load or AddNew ran
				// first.
				if (dataSet.Tables[0].Rows.Count>0)
				{
					// Deleted rows stay in Rows with RowState Deleted until Update accepts the
					// changes, which is why they are still seen here.
					foreach (DataRow dr in dataSet.Tables[0].Rows)
					{
						switch (dr.RowState)
						{
							case DataRowState.Added:
								isAdd=true;
								break;
							case DataRowState.Modified:
								isUpdated=true;
								break;
							case DataRowState.Deleted:
								isDeleted=true;
								break;
						}
					}
				}
				// A fresh adapter is used here, so commands from an earlier load are not reused.
				dataAdapter=GetAdapter();
				if (isAdd)
				{
					dataAdapter.InsertCommand=CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection=GetConnection();
					dataAdapter.InsertCommand.Transaction=GetTransaction();
				}
				if (isUpdated)
				{
					dataAdapter.UpdateCommand=CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection=GetConnection();
					dataAdapter.UpdateCommand.Transaction=GetTransaction();
				}
				if (isDeleted)
				{
					dataAdapter.DeleteCommand=CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection=GetConnection();
					dataAdapter.DeleteCommand.Transaction=GetTransaction();
				}
				// On success the adapter accepts the changes, so saved rows become Unchanged and
				// deleted rows leave the table.
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch(Exception exc)
			{
				// The original exception type and stack trace are not kept; callers only receive
				// the message text inside a plain Exception.
				throw new Exception("Error found with details: \n\t" + exc.Message);
			}
			
		}

		/// <summary>
		/// Chooses the connection for every command: the explicit field when set, otherwise the
		/// inherited ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection GetConnection()
		{
			if (connection!=null)
				return connection;
			return ActiveConnection;
		}

		public System.Data.IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// Only marks the row as Deleted; the database row is removed when Save issues the DELETE
		/// that matches param ID.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow!=null)
			{
				// An Added row that is deleted before saving is detached straight away rather than
				// kept as Deleted.
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Returns Detached when there is no current row. Reading Tables[0] needs a table to exist,
		/// so call this after a load or AddNew.
		/// </summary>
		public System.Data.DataRowState RowState()
		{
			if (dataSet.Tables[0]!=null && currentRow!=null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		public int RowCount
		{
			get
			{
				int rowCount=0;
				if (dataSet.Tables.Count>0 && dataSet.Tables[0]!=null) 
				{
					// DefaultView shows current rows only, so rows marked by DeleteCurrentRow are
					// not counted; for example, 3 loaded rows with 1 deleted give 2.
					rowCount=dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}

		/// <summary>
		/// Puts currentRow on the first visible row. Loop pattern: Rewind, read, then keep reading
		/// while MoveNext returns true.
		/// </summary>
		public void Rewind()
		{
			currentRow=null;
			enumerator=null;
			if (dataSet.Tables[0]!=null) 
			{
				if (dataSet.Tables[0].DefaultView.Count>0)
				{
					enumerator=dataSet.Tables[0].DefaultView.GetEnumerator();
					// The first MoveNext moves the enumerator onto the first row, so the next
					// MoveNext call goes to the second row.
					enumerator.MoveNext();
					DataRowView rowView=(DataRowView)enumerator.Current;
					currentRow=rowView.Row;
				}
			}
		}

		/// <summary>
		/// With 3 rows: Rewind gives row 1, MoveNext returns true for rows 2 and 3, then false, and
		/// currentRow stays on row 3.
		/// </summary>
		public bool MoveNext()
		{
			bool ret=false;
			if (enumerator!=null)
			{
				if (enumerator.MoveNext())
				{
					DataRowView rowView=(DataRowView)enumerator.Current;
					currentRow=rowView.Row;
					ret=true;
				}
			}
			return ret;
		}

		public bool ClearDataSet()
		{
			bool ret=false;
			// DataSet.Clear removes rows but keeps the tables and their columns, so AddNew
			// afterwards does not need to fetch the schema again.
			dataSet.Clear();
			// Returns false when no table has ever been created, even though the DataSet holds no
			// rows.
			if (dataSet.Tables.Count>0 && dataSet.Tables[0]!=null && dataSet.Tables[0].Rows.Count==0) ret=true;
			return ret;
		}

		public System.Data.DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		//protected methods
		//creates insert command:
		protected System.Data.IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string,object> param)
		{
			// ID is not in the column list, so the ID entry in param is not placed in this
			// statement.
			System.Data.IDbCommand insertCommand=CreateParameters(param);
			insertCommand.CommandType=System.Data.CommandType.Text;
			insertCommand.CommandText="INSERT INTO PPARA_RD" +
				" ( " +
				"   PROFILECODE, " +
				"   RD_STATUS, " +
				"   RD_TYPE, " +
				"   RD_DESC, " +
				"   RD_RATE, " +
				"   IS_EPF, " +
				"   IS_VOLUNTARY, " +
				"   IS_SOCSO, " +
				"   IS_OT, " +
				"   IS_NPL, " +
				"   IS_TAX, " +
				"   IS_PCB, " +
				"   IS_HRD, " +
				"   IS_EIS, " +
				"   IS_PCB_FREQ  " +
				") VALUES ( " +
				GetParamSyntax()+"PROFILECODE, " +
                GetParamSyntax() + "RD_STATUS, " +
                GetParamSyntax() + "RD_TYPE, " +
                GetParamSyntax() + "RD_DESC, " +
                GetParamSyntax() + "RD_RATE, " +
                GetParamSyntax() + "IS_EPF, " +
                GetParamSyntax() + "IS_VOLUNTARY, " +
                GetParamSyntax() + "IS_SOCSO, " +
                GetParamSyntax() + "IS_OT, " +
                GetParamSyntax() + "IS_NPL, " +
                GetParamSyntax() + "IS_TAX, " +
                GetParamSyntax() + "IS_PCB, " +                
                GetParamSyntax() + "IS_HRD, " +
                GetParamSyntax() + "IS_EIS," +
                GetParamSyntax() + "IS_PCB_FREQ );";
			return insertCommand;
		}

		//creates update command:
		protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string,object> param)
		{
			System.Data.IDbCommand updateCommand=CreateParameters(param);
			updateCommand.CommandType=System.Data.CommandType.Text;
			// Every column is overwritten from param, so entries not set since the last
			// InitializeParam are written as their defaults, 0 or an empty string.
			updateCommand.CommandText="UPDATE PPARA_RD SET " +
				"   PROFILECODE = "+GetParamSyntax()+"PROFILECODE" +
				" 	, RD_STATUS = "+GetParamSyntax()+"RD_STATUS" +
				" 	, RD_TYPE = "+GetParamSyntax()+"RD_TYPE" +
				" 	, RD_DESC = "+GetParamSyntax()+"RD_DESC" +
				" 	, RD_RATE = "+GetParamSyntax()+"RD_RATE" +
				" 	, IS_EPF = "+GetParamSyntax()+"IS_EPF" +
				" 	, IS_VOLUNTARY = "+GetParamSyntax()+"IS_VOLUNTARY" +
				" 	, IS_SOCSO = "+GetParamSyntax()+"IS_SOCSO" +
				" 	, IS_OT = "+GetParamSyntax()+"IS_OT" +
				" 	, IS_NPL = "+GetParamSyntax()+"IS_NPL" +
				" 	, IS_TAX = "+GetParamSyntax()+"IS_TAX" +
				" 	, IS_PCB = "+GetParamSyntax()+"IS_PCB" +                
				" 	, IS_HRD = "+GetParamSyntax()+"IS_HRD" +
                " 	, IS_EIS = " + GetParamSyntax() + "IS_EIS" +
                " 	, IS_PCB_FREQ = "+GetParamSyntax()+"IS_PCB_FREQ" +
				" WHERE ID = "+GetParamSyntax()+"ID" +
				";";
			return updateCommand;
		}

		//creates delete command:
		protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string,object> param)
		{
			System.Data.IDbCommand deleteCommand=CreateParameters(param);
			deleteCommand.CommandType=System.Data.CommandType.Text;
			// Removes only the record whose ID equals the param ID value.
			deleteCommand.CommandText="DELETE FROM PPARA_RD WHERE ID = "+GetParamSyntax()+"ID" +
				";";
			return deleteCommand;
		}

		//public properties
		public virtual int ID
		{
			get
			{
				// A null currentRow, a DBNull value or a value that is not a boxed int makes the
				// cast throw, and the catch returns 0.
				try
				{
					return (int)currentRow["ID"];
				}
				catch{
					return 0;}
			}
			set
			{
				// Writes only to param and not to currentRow, so it chooses which record UPDATE
				// and DELETE target without marking the row as modified.
				param[GetParamSyntax()+"ID"]=value;
			}
		}
		public virtual string PROFILECODE
		{
			get
			{
				// DBNull cannot be cast to string, so a null PROFILECODE comes back as an empty
				// string through the catch.
				try
				{
					return (string)currentRow["PROFILECODE"];
				}
				catch{
					return "";}
			}
			set
			{
				// Throws NullReferenceException when there is no current row; this setter has no
				// catch.
				currentRow["PROFILECODE"]=value;
				param[GetParamSyntax()+"PROFILECODE"]=value;
			}
		}
		public virtual int RD_STATUS
		{
			get
			{
				try
				{
					// The direct cast needs the stored value to be exactly an int; a value of
					// another numeric type or DBNull gives 0 through the catch.
					return (int)currentRow["RD_STATUS"];
				}
				catch{
					return 0;}
			}
			set
			{
				// Assigning to an Unchanged row makes it Modified, which Save detects when it
				// chooses the UPDATE command.
				currentRow["RD_STATUS"]=value;
				param[GetParamSyntax()+"RD_STATUS"]=value;
			}
		}
		public virtual string RD_TYPE
		{
			get
			{
				try
				{
					// Convert.ToString returns an empty string for DBNull without throwing, so the
					// catch is reached only when there is no current row.
					return Convert.ToString(currentRow["RD_TYPE"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["RD_TYPE"]=value;
				param[GetParamSyntax()+"RD_TYPE"]=value;
			}
		}
		public virtual string RD_DESC
		{
			get
			{
				try
				{
					return (string)currentRow["RD_DESC"];
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["RD_DESC"]=value;
				param[GetParamSyntax()+"RD_DESC"]=value;
			}
		}
		public virtual double RD_RATE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["RD_RATE"]);
				}
				catch{
					return 0.0;}
			}
			set
			{
				currentRow["RD_RATE"]=value;
				param[GetParamSyntax()+"RD_RATE"]=value;
			}
		}
		public virtual string IS_EPF
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_EPF"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_EPF"]=value;
				param[GetParamSyntax()+"IS_EPF"]=value;
			}
		}
		public virtual string IS_VOLUNTARY
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_VOLUNTARY"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_VOLUNTARY"]=value;
				param[GetParamSyntax()+"IS_VOLUNTARY"]=value;
			}
		}
		public virtual string IS_SOCSO
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_SOCSO"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_SOCSO"]=value;
				param[GetParamSyntax()+"IS_SOCSO"]=value;
			}
		}
		public virtual string IS_OT
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_OT"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_OT"]=value;
				param[GetParamSyntax()+"IS_OT"]=value;
			}
		}
		public virtual string IS_NPL
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_NPL"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_NPL"]=value;
				param[GetParamSyntax()+"IS_NPL"]=value;
			}
		}
		public virtual int IS_TAX
		{
			get
			{
				try
				{
					// Converts any numeric or numeric string value, so a stored "1" returns 1;
					// DBNull throws and the catch returns 0.
					return Convert.ToInt32(currentRow["IS_TAX"]);
				}
				catch{
					return 0;}
			}
			set
			{
				currentRow["IS_TAX"]=value;
				param[GetParamSyntax()+"IS_TAX"]=value;
			}
		}
		public virtual string IS_PCB
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_PCB"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_PCB"]=value;
				param[GetParamSyntax()+"IS_PCB"]=value;
			}
		}
		public virtual string IS_HRD
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_HRD"]);
				}
				catch{
					return "";}
			}
			set
			{
				currentRow["IS_HRD"]=value;
				param[GetParamSyntax()+"IS_HRD"]=value;
			}
		}
		public virtual string IS_PCB_FREQ
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_PCB_FREQ"]);
				}
				catch{
					return "";}
			}
			set
			{
				// Both writes happen in order, so if the row assignment throws, param keeps its
				// previous value.
				currentRow["IS_PCB_FREQ"]=value;
				param[GetParamSyntax()+"IS_PCB_FREQ"]=value;
			}
		}
		public virtual string IS_EIS
		{
			get
			{
				try
				{
					return Convert.ToString(currentRow["IS_EIS"]);
				}
				catch{
					return "";}
			}
			set
			{
				// IS_EIS comes just before IS_PCB_FREQ in the INSERT and UPDATE statements, while
				// the constructor and InitializeParam list it last; the placeholders are matched
				// by name, not by position.
				currentRow["IS_EIS"]=value;
				param[GetParamSyntax()+"IS_EIS"]=value;
			}
		}



	}
}
