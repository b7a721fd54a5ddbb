/*
 * Reads and writes 'RESTDAY' transaction rows of a payroll transaction table through one in-memory
 * DataSet. A load method (LoadAll or a LoadByKey overload) or AddNew fills the first table and
 * sets the current row. The typed properties read from that row, and each setter writes both to
 * the row and to the shared param dictionary. Save checks the row states and sends inserts,
 * updates and deletes through a data adapter, using insert and update text built from param with a
 * column set chosen by iSelect, then resets param. Rewind and MoveNext walk the rows through the
 * table's default view.
 */
using System;
using System.Data;
using System.Configuration;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
/// <summary>
/// Derives from myDBConnect, whose members (GetParamSyntax, GetAdapter, GetCommand,
/// CreateParameters, ActiveConnection and others) supply the command objects and the parameter-name
/// prefix used throughout.
/// </summary>
public class _P_DTRXRD:myDBConnect
{
	/// <summary>
	/// Given to every command this class builds. It stays null with the parameterless constructor,
	/// so commands then run outside any transaction.
	/// </summary>
	public IDbTransaction transaction = null;
	/// <summary>
	/// Replaced by a new adapter on every load and Save, so it only refers to the most recent
	/// operation.
	/// </summary>
	public IDbDataAdapter dataAdapter = null;
	

	/// <summary>
	/// The row that the properties read and write; null until a load finds rows or AddNew runs.
	/// Loads set it to the first row of the table, and after earlier loads that can be a row from a
	/// previous query rather than from the new result.
	/// </summary>
	private DataRow currentRow = null;
	/// <summary>
	/// Enumerator over the first table's default view, created by Rewind. While it is null,
	/// MoveNext returns false.
	/// </summary>
	private IEnumerator enumerator = null;
	/// <summary>
	/// When set, GetConnection returns it in preference to the inherited ActiveConnection.
	/// </summary>
	public IDbConnection connection;
	
	/// <summary>
	/// The condition 1=0 matches no row, so filling with this query yields an empty table that
	/// carries only the column schema. AddNew uses it when no table exists yet. It names P_HTRX
	/// directly instead of using tablename.
	/// </summary>
	private string SelectSQL="SELECT * FROM P_HTRX WHERE TRANSTYPE = 'RESTDAY' AND 1=0";
	/// <summary>
	/// Shared by all loads. Each Fill adds its rows to the same first table, so rows from
	/// successive loads accumulate until ClearDataSet is called.
	/// </summary>
	protected DataSet dataSet = new DataSet();
	/// <summary>
	/// Keys are GetParamSyntax() followed by a column name, matching the placeholders written into
	/// the insert and update text. Save passes this dictionary to the command builders, so it holds
	/// the values of the last property assignments, not the values of any particular row.
	/// </summary>
	public Dictionary<string, object> param = new Dictionary<string, object>();

	/// <summary>
	/// Evaluated once per instance when the field is initialised. The app setting
	/// TriggerTurboProcess equal to "1" selects P_HTRX_TRAX, and any other value or a missing
	/// setting selects P_HTRX. The five-argument LoadByKey overwrites it, and every later query and
	/// command of the instance uses the new value.
	/// </summary>
	private string tablename = (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") ? "P_HTRX_TRAX" : "P_HTRX";
	
	/// <summary>
	/// Seeds param with 35 keys, all null. Adding any key twice would throw, so each name appears
	/// once. The entries stay null until InitializeParam or a property setter fills them.
	/// </summary>
	public _P_DTRXRD()
	{
		param.Add(GetParamSyntax() + "ID", null);
		param.Add(GetParamSyntax() + "PERIOD", null);
		param.Add(GetParamSyntax() + "CYCLE", null);
		param.Add(GetParamSyntax() + "EMPCODE", null);
		param.Add(GetParamSyntax() + "NO", null);
		param.Add(GetParamSyntax() + "PAYCODE", null);
		param.Add(GetParamSyntax() + "SCURR_CODE", null);
		param.Add(GetParamSyntax() + "AMT_EE", null);
		param.Add(GetParamSyntax() + "AMT_ER", null);
		param.Add(GetParamSyntax() + "DEPARTMENT", null);
		param.Add(GetParamSyntax() + "COSTCENTER", null);
		param.Add(GetParamSyntax() + "CATEGORY", null);
		param.Add(GetParamSyntax() + "COMPANY", null);
		param.Add(GetParamSyntax() + "CPFREFERENCE", null);
		param.Add(GetParamSyntax() + "TRANSTYPE", null);
		param.Add(GetParamSyntax() + "CPFTYPE", null);
		param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
		param.Add(GetParamSyntax() + "FCURR_CODE", null);
		param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
		param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
		param.Add(GetParamSyntax() + "FREQUENCY", null);
		param.Add(GetParamSyntax() + "RATE", null);
		param.Add(GetParamSyntax() + "FACTOR", null);
		param.Add(GetParamSyntax() + "OT_TYPE", null);
		param.Add(GetParamSyntax() + "DESCR", null);
		param.Add(GetParamSyntax() + "DAY", null);
		param.Add(GetParamSyntax() + "HOUR", null);
		param.Add(GetParamSyntax() + "HOURLYRATE", null);
		param.Add(GetParamSyntax() + "DAILYRATE", null);
		param.Add(GetParamSyntax() + "DAILYAMT", null);
		param.Add(GetParamSyntax() + "HOURLYAMT", null);
		param.Add(GetParamSyntax() + "CV_AMT_EE", null);
		param.Add(GetParamSyntax() + "CV_AMT_ER", null);
		param.Add(GetParamSyntax() + "BATCH_GROUP", null);					
		param.Add(GetParamSyntax() + "TRIAL_RUN", null);
	}
	
	/// <summary>
	/// Leaves connection null, so GetConnection falls back to ActiveConnection.
	/// </summary>
	public _P_DTRXRD(IDbTransaction transaction) : this()
	{
		this.transaction = transaction;	
	}
	
	/// <summary>
	/// Commands then run on the given connection inside the given transaction. This class calls no
	/// Open, Close, Commit or Rollback on either.
	/// </summary>
	public _P_DTRXRD(IDbConnection connection,IDbTransaction transaction) : this()
	{
		this.transaction = transaction;
		this.connection = connection;
	}	
	
	/// <summary>
	/// Resets every seeded key to a default: 0 for numeric columns and "" for text columns,
	/// including ID, so an update that follows without a new ID targets ID 0. The insert and update
	/// builders call ToString on amount entries such as AMT_EE and RATE, which throws while they
	/// are still null. Call this or set those properties before the first Save.
	/// </summary>
	public virtual void InitializeParam()
	{
	
		param[GetParamSyntax() + "ID"]= 0;
		param[GetParamSyntax() + "PERIOD"]= "";
		param[GetParamSyntax() + "CYCLE"]= "";
		param[GetParamSyntax() + "EMPCODE"]= "";
		param[GetParamSyntax() + "NO"]= 0;
		param[GetParamSyntax() + "PAYCODE"]= "";
		param[GetParamSyntax() + "SCURR_CODE"]= "";
		param[GetParamSyntax() + "AMT_EE"]= 0;
		param[GetParamSyntax() + "AMT_ER"]= 0;
		param[GetParamSyntax() + "DEPARTMENT"]= "";
		param[GetParamSyntax() + "COSTCENTER"]= "";
		param[GetParamSyntax() + "CATEGORY"]= "";
		param[GetParamSyntax() + "COMPANY"]= "";
		param[GetParamSyntax() + "TRANSTYPE"]= "";
		param[GetParamSyntax() + "CPFREFERENCE"]= "";
		param[GetParamSyntax() + "CPFTYPE"]= "";
		param[GetParamSyntax() + "FCURR_CODE"]= "";
		param[GetParamSyntax() + "EXCHANGE_RATE"]= 0;
		param[GetParamSyntax() + "FAMOUNT_ER"]= 0;
		param[GetParamSyntax() + "FAMOUNT_EE"]= 0;
		param[GetParamSyntax() + "FREQUENCY"]= 0;
		param[GetParamSyntax() + "RATE"]= 0;
		param[GetParamSyntax() + "FACTOR"]= 0;
		param[GetParamSyntax() + "OT_TYPE"]= "";
		param[GetParamSyntax() + "DESCR"]= "";
		param[GetParamSyntax() + "DAY"]= 0;
		param[GetParamSyntax() + "HOUR"]= 0;
		param[GetParamSyntax() + "HOURLYRATE"]= 0;
		param[GetParamSyntax() + "DAILYRATE"]= 0;
		param[GetParamSyntax() + "DAILYAMT"]= 0;
		param[GetParamSyntax() + "HOURLYAMT"]= 0;
		param[GetParamSyntax() + "CV_AMT_EE"]= 0;
		param[GetParamSyntax() + "CV_AMT_ER"]= 0;
		param[GetParamSyntax() + "BATCH_GROUP"]= "";
		param[GetParamSyntax() + "TRIAL_RUN"]= "";
	}
	
	/// <summary>
	/// Appends a blank row to the first table and makes it the current row. Its state is Added, so
	/// the next Save issues an insert for it.
	/// </summary>
	public virtual void AddNew()
	{
		// Runs only when no load has created a table yet: the schema-only query gives NewRow
		// columns to use. When a load already created the table, the new row gets that load's
		// columns instead.
		if(dataSet.Tables.Count == 0)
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

		// NewRow alone leaves the row Detached. Adding it to Rows gives it the Added state that
		// Save looks for.
		currentRow = dataSet.Tables[0].NewRow();
		dataSet.Tables[0].Rows.Add(currentRow);
	}
	
	/// <summary>
	/// Builds the select list shared by every load, so it fixes the columns of the DataTable.
	/// Amount and rate columns go through DoEncryptDecrypt with true, and the rest are plain
	/// bracketed names. Several selected columns, such as SPLIT_AMT, SECTION and
	/// CLASSIFICATION_CODE, have no property and are reachable only through GetDataSet.
	/// </summary>
	protected string GetPHTRXQuery()
	{
		string sql = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + myDBConnect.DoEncryptDecrypt("AMT_EE",true) + "," + myDBConnect.DoEncryptDecrypt("AMT_ER",true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] \r\n " +
				",[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + myDBConnect.DoEncryptDecrypt("RATE",true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]," + myDBConnect.DoEncryptDecrypt("HOURLYRATE",true) +"\r\n ," + myDBConnect.DoEncryptDecrypt("DAILYRATE",true) + "," + myDBConnect.DoEncryptDecrypt("DAILYAMT",true) + "," + myDBConnect.DoEncryptDecrypt("HOURLYAMT",true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + myDBConnect.DoEncryptDecrypt("FAMOUNT_EE",true) + "," + myDBConnect.DoEncryptDecrypt("FAMOUNT_ER",true) + "," + myDBConnect.DoEncryptDecrypt("CV_AMT_EE",true) + "," + myDBConnect.DoEncryptDecrypt("CV_AMT_ER",true) +"\r\n " +
				",[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";				
        
        return sql;
	}	
	
	
	#region LoadByKey
	/// <summary>
	/// Loads all 'RESTDAY' rows of tablename for one trial mode. 'T' selects rows with TRIAL_RUN
	/// 'T'; any other character selects rows whose TRIAL_RUN is anything else or null, so
	/// LoadAll('N') and LoadAll('X') run the same query. Unlike the LoadByKey overloads, it ends
	/// with Rewind, so MoveNext can walk the result straight away.
	/// </summary>
	public virtual bool LoadAll(char TRIAL)
	{
		bool res = false;
		IDbDataAdapter adapter;
		if(TRIAL == 'T')
			adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'RESTDAY' AND TRIAL_RUN ='T';", GetConnectString);				
		else
			adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", GetConnectString);				
				
		// The adapter comes from the overload that takes SQL and a connect string. It is then
		// pointed at GetConnection() and the current transaction, so the read runs in the same
		// context as the write commands.
		adapter.SelectCommand.Transaction = GetTransaction();
		adapter.SelectCommand.Connection = GetConnection();
		adapter.Fill(dataSet);

		// Rows.Count covers every row in the table, including rows left from earlier loads, so a
		// true result does not prove this query returned anything.
		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		// Rewind moves to the first row of the default view and sets up the enumerator. When the
		// table is empty, it leaves currentRow null.
		Rewind();
		return res;
	}
	
	/// <summary>
	/// Selects by ID and trial mode only; this query has no TRANSTYPE condition. The local param
	/// dictionary hides the field, so loading never disturbs values staged for Save; the other
	/// overloads do the same.
	/// </summary>
	public virtual bool LoadByKey(int ID, char TRIAL)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "ID", ID);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
		if(TRIAL == 'T')
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";				
		else
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";				
		// Fill adds the rows to the first table. Call Rewind before walking them with MoveNext.
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cmd;
		dataAdapter.Fill(dataSet);

		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		return res;
	}
	
	/// <summary>
	/// IS_PROCESS true switches tablename to P_HTRX_TRAX and false switches it to P_HTRX. The
	/// switch holds for this call and for every later load and Save of the instance, overriding the
	/// app setting.
	/// </summary>
	public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL,bool IS_PROCESS)
	{
		if(IS_PROCESS)
			tablename = "P_HTRX_TRAX";
		else
			tablename = "P_HTRX";
		
		return LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
	}
	
	/// <summary>
	/// ORDER BY ID makes the lowest ID come first, and that row becomes currentRow when the table
	/// was empty beforehand.
	/// </summary>
	public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "PERIOD", PERIOD);
		param.Add(GetParamSyntax() + "CYCLE", CYCLE);
		param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
		if(TRIAL == 'T')
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'RESTDAY' AND TRIAL_RUN='T' ORDER BY ID;";
		else
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY ID;";
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cmd;
		dataAdapter.Fill(dataSet);

		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		param.Clear();
		return res;
	}
	
	/// <summary>
	/// Adds PAYCODE to the match. This query has no ORDER BY, so the database decides which
	/// matching row comes first and becomes currentRow.
	/// </summary>
	public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE,string PAYCODE, char TRIAL)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "PERIOD", PERIOD);
		param.Add(GetParamSyntax() + "CYCLE", CYCLE);
		param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
		param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
		if(TRIAL == 'T')
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='RESTDAY' AND TRIAL_RUN='T';";
		else
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cmd;
		dataAdapter.Fill(dataSet);

		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		param.Clear();
		return res;
	}
	
	/// <summary>
	/// Each text key is trimmed before binding, so "A01 " is sent as "A01". A null argument throws
	/// NullReferenceException at Trim, before any query runs.
	/// </summary>
	public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE,string PAYCODE, int NO, char TRIAL)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
		param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
		param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
		param.Add(GetParamSyntax() + "PAYCODE",PAYCODE.Trim());
		param.Add(GetParamSyntax() + "NO",NO);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
		if(TRIAL == 'T')
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='RESTDAY' AND TRIAL_RUN = 'T';";
		else
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cmd;
		dataAdapter.Fill(dataSet);

		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		param.Clear();
		return res;
	}
	
	/// <summary>
	/// Matches period, cycle, employee code and NO among 'RESTDAY' rows, with the text keys trimmed
	/// as in the overload above.
	/// </summary>
	public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE,int NO, char TRIAL)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
		param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
		param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
		param.Add(GetParamSyntax() + "PAYCODE",PAYCODE.Trim());
		param.Add(GetParamSyntax() + "NO",NO);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
		if(TRIAL == 'T')
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='RESTDAY' AND TRIAL_RUN = 'T';";
		else
			cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cmd;
		dataAdapter.Fill(dataSet);

		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			res = true;
		}
		param.Clear();
		return res;
	}

    /// <summary>
    /// Joins each transaction to PPARA_RD where RD_DESC equals PAYCODE and adds RD_RATE and
    /// RD_STATUS, which the RDRATE and RD_STATUS properties read. Because it is an inner join,
    /// transactions with no matching PPARA_RD row are left out of the result.
    /// </summary>
    public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL, bool IS_MSIA, string CountryName)
	{
		bool res = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax() + "PERIOD", PERIOD);
		param.Add(GetParamSyntax() + "CYCLE", CYCLE);
		param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

		IDbCommand cmd = CreateParameters(param);
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		cmd.CommandType = CommandType.Text;
        if(TRIAL == 'T')
            cmd.CommandText = "SELECT " + tablename + "." + GetPHTRXQuery()+ ",RD.RD_RATE,RD.RD_STATUS FROM " + tablename 
                            + " INNER JOIN PPARA_RD [RD] ON RD.RD_DESC = PAYCODE WHERE PERIOD = " + GetParamSyntax() + "PERIOD "
                            + "AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE "
                            + "AND TRANSTYPE = 'RESTDAY' AND TRIAL_RUN='T' ORDER BY ID;";
        else
            cmd.CommandText = "SELECT " + tablename + "." +  GetPHTRXQuery() + ",RD.RD_RATE,RD.RD_STATUS FROM " + tablename  
                            + " INNER JOIN PPARA_RD [RD] ON RD.RD_DESC = PAYCODE WHERE PERIOD = " + GetParamSyntax() + "PERIOD "
                            + "AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE "
                            + "AND TRANSTYPE = 'RESTDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY ID;";
            // Both trial branches share this fill; only the command text differs.
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if(dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                res = true;
            }
            param.Clear();
            return res;
    }

    #endregion LoadByKey

	#region Save

	/// <summary>
	/// Writes the pending changes of the first table. iSelect chooses the column set of the insert
	/// and update text: 1, 2, 3 and 4 pick the shorter forms, and any other value picks the full
	/// form with every property column. For example, Save(2) inserts only period, cycle, employee
	/// code, AMT_EE, pay code, department, cost centre, category, company, batch group, trial flag
	/// and CPFREFERENCE.
	/// </summary>
	public virtual void Save(int iSelect)
	{
		bool bHasAdded = false;
		bool bHasModified = false;
		bool bHasDeleted = false;

		try
		{
			// Scans row states so that only the commands that are needed get built. Building an
			// insert or update calls ToString on param values, which fails for entries still null.
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				foreach (DataRow row in dataSet.Tables[0].Rows)
				{
					switch(row.RowState)
					{
						case DataRowState.Added:
							bHasAdded = true;
							break;
						case DataRowState.Modified:
							bHasModified = true;
							break;
						case DataRowState.Deleted:
							bHasDeleted = true;
							break;
					}
				}
			}

			// A fresh adapter each time, so commands from an earlier Save are never reused.
			dataAdapter = GetAdapter();
			if(bHasAdded == true)
			{
				// The amount literals in the insert text are fixed from param when the command is
				// built, not read from each row. Every added row in one Save therefore receives
				// the same amounts, so add and save one row at a time.
				dataAdapter.InsertCommand = CreateInsertCommand(param, iSelect);
				dataAdapter.InsertCommand.Connection = GetConnection();
				dataAdapter.InsertCommand.Transaction = GetTransaction();
			}
			if(bHasModified == true)
			{
				// The update's WHERE uses the ID entry of param, which only the ID setter fills.
				// Set ID to the target record before Save, because InitializeParam leaves it at 0.
				dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelect);
				dataAdapter.UpdateCommand.Connection = GetConnection();
				dataAdapter.UpdateCommand.Transaction = GetTransaction();				
			}
			if(bHasDeleted == true)
			{
				dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
				dataAdapter.DeleteCommand.Connection = GetConnection();
				dataAdapter.DeleteCommand.Transaction = GetTransaction();
			}
			// DataAdapter.Update sends one command per changed row and by default accepts the
			// changes afterwards. Saved rows become Unchanged and deleted rows leave the table, so
			// a second Save with no edits sends nothing.
			dataAdapter.Update(dataSet);
			// Runs only when Update succeeded. On failure, param keeps its values for a retry.
			InitializeParam();
		}
		catch (Exception ex)
		{
			// The new exception carries only the original message text, not the original exception
			// as its inner exception.
			throw new Exception("Error found with details: \n\t" + ex.Message );
		}
	}
	
	#endregion Save

	#region Methods
	
	/// <summary>
	/// Returns the connection passed to the two-argument constructor if there is one, and otherwise
	/// the inherited ActiveConnection.
	/// </summary>
	public IDbConnection GetConnection()
	{
		if(connection != null)	return connection;
		else return ActiveConnection;
	}
	
	/// <summary>
	/// Returns null when no transaction was passed in.
	/// </summary>
	public IDbTransaction GetTransaction()
	{
		return transaction;
	}
	
	/// <summary>
	/// DataRow.Delete marks a loaded row Deleted, so Save sends a DELETE for it; a row added by
	/// AddNew and not yet saved is removed outright instead. Afterwards, the getters on that row
	/// return their defaults, because reading a deleted row throws and the catch blocks absorb it,
	/// while the setters throw.
	/// </summary>
	public virtual void DeleteCurrentRow()
	{
		if (currentRow != null)
		{
			currentRow.Delete();
		}
	}

	/// <summary>
	/// Reports the current row's state, or Detached when there is none. Tables[0] throws rather
	/// than returning null when no table exists, so call this only after a load or AddNew.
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
	/// Counts the rows visible in the default view, which by default excludes Deleted rows, so the
	/// count drops right after DeleteCurrentRow, before Save. Returns 0 when no table exists.
	/// </summary>
	public int RowCount
	{
		get
		{
			int iCount = 0;
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
			{
				iCount = dataSet.Tables[0].DefaultView.Count;
			}
			return iCount;
		}
	}

	/// <summary>
	/// Moves to the first row of the default view: currentRow becomes that row and the enumerator
	/// already sits on it, so the first MoveNext goes to the second row. With three rows, Rewind
	/// shows row 1, MoveNext returns true twice (rows 2 and 3) and then false, leaving row 3
	/// current. Callers process the current row before calling MoveNext.
	/// </summary>
	public void Rewind()
	{
		currentRow = null;
		enumerator = null;
		if(dataSet.Tables[0] != null)
		{
			if(dataSet.Tables[0].DefaultView.Count > 0)
			{
				enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
				enumerator.MoveNext();
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
			}
		}
	}

	/// <summary>
	/// Advances the enumerator and the current row together. At the end it returns false and leaves
	/// currentRow on the last row.
	/// </summary>
	public bool MoveNext()
	{
		bool bOk = false;

		if(enumerator != null && enumerator.MoveNext())
		{
			DataRowView rowView = enumerator.Current as DataRowView;
			currentRow = rowView.Row;
			bOk = true;
		}
		return bOk;
	}

	/// <summary>
	/// DataSet.Clear removes every row of every table but keeps the tables and their columns, so
	/// the next load or AddNew reuses the schema. Returns true only when a first table exists and
	/// is now empty, and false when nothing was ever loaded. currentRow and the enumerator still
	/// point at the removed rows, so call Rewind, a load or AddNew before using the properties.
	/// </summary>
	public bool ClearDataSet()
	{
		bool res = false;
		dataSet.Clear();

		if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) res = true;

		return res;
	}
	
	/// <summary>
	/// Returns the same DataSet the class works on, so edits made through it are picked up by the
	/// next Save.
	/// </summary>
	public DataSet GetDataSet
	{
		get{return dataSet;}
	}
	#endregion Methods
	
	
	/// <summary>
	/// Builds the insert text for one of five column sets chosen by iSelect. Plain columns become
	/// placeholders named GetParamSyntax() plus the column, matching the param keys. Amount and
	/// rate columns are spliced in as the text DoEncryptDecrypt returns for value.ToString() with
	/// false. TRANSTYPE is always the literal 'RESTDAY', and ID appears in none of the lists. Save
	/// sets the connection and transaction.
	/// </summary>
	protected IDbCommand CreateInsertCommand( Dictionary<string, object> param, int iSelect)
	{
		IDbCommand cmd = CreateParameters(param);
		cmd.CommandType = CommandType.Text;

		if(iSelect == 1)
		{
			// iSelect 1 writes 19 columns, with RATE and AMT_EE among them. ToString on a boxed
			// double follows the current culture, so the text produced for 12.5 depends on the
			// thread's decimal separator.
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, RATE, AMT_EE, PAYCODE, FREQUENCY, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE,SCURR_CODE, FCURR_CODE, EXCHANGE_RATE) " +
			"VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO" +", " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +"," + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY,'RESTDAY', " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE," + GetParamSyntax() + "SCURR_CODE," + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE);";
		}
		else if(iSelect == 2)
		{
			// iSelect 2 writes 13 columns, with AMT_EE as the only amount and no NO, rate,
			// frequency or currency fields.
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, AMT_EE, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) " +
			"VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE"  + ", " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +"," + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'RESTDAY', " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE);";
		}
		else if(iSelect == 3)
		{
			// iSelect 3 is the iSelect 1 set plus CV_AMT_EE and FAMOUNT_EE, giving 21 columns.
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, RATE, AMT_EE,CV_AMT_EE,FAMOUNT_EE,PAYCODE, FREQUENCY, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE,SCURR_CODE, FCURR_CODE, EXCHANGE_RATE) " +
			"VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO" +", " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) + ","  + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) + "," + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY,'RESTDAY', " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE," + GetParamSyntax() + "SCURR_CODE," + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE);";
		}
		else if(iSelect == 4)
		{
			// iSelect 4 adds DESCR, OT_TYPE and FACTOR to the iSelect 3 set, giving 24 columns in
			// a different order. The values follow the column list position by position, so keep
			// both lists in the same order when editing.
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE,CV_AMT_EE,FAMOUNT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, OT_TYPE, FACTOR, TRIAL_RUN, CPFREFERENCE,EXCHANGE_RATE) " +
			"VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE"  + ", " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) + ","  + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) + " ,'RESTDAY',"  + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "SCURR_CODE," + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "EXCHANGE_RATE);";
		}
		else
		{
			// Any other iSelect writes all 34 property columns, including AMT_ER, the hourly and
			// daily figures and CPFTYPE. Every amount entry of param must then be non-null.
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) " +
			"VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO" + ", "+ GetParamSyntax() + "PAYCODE, "+ GetParamSyntax() + "SCURR_CODE, "+ myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(),false) + "," + GetParamSyntax() + "DEPARTMENT, "+ GetParamSyntax() + "COSTCENTER, "+ GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'RESTDAY', "+ GetParamSyntax() + "CPFREFERENCE, "+ GetParamSyntax() + "CPFTYPE, "+ GetParamSyntax() + "FCURR_CODE, "+ GetParamSyntax() + "EXCHANGE_RATE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(),false)  + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) + "," + GetParamSyntax() + "FREQUENCY, "+ GetParamSyntax() + "FACTOR, "+ GetParamSyntax() + "OT_TYPE, "+ GetParamSyntax() + "DESCR, "+ GetParamSyntax() + "DAY, "+ GetParamSyntax() + "HOUR, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(),false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) +"," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(),false) + "," + GetParamSyntax() + "BATCH_GROUP, "+ GetParamSyntax() + "TRIAL_RUN);";
		}
		
		return cmd;
	}
	
	/// <summary>
	/// Builds the update text with the same five iSelect shapes as the insert, always ending with a
	/// WHERE on the ID entry of param. Columns left out of a shape keep their stored values. Amount
	/// and rate columns are again spliced in as DoEncryptDecrypt text.
	/// </summary>
	protected IDbCommand CreateUpdateCommand( Dictionary<string, object> param, int iSelect)
	{
		IDbCommand cmd = CreateParameters(param);
		cmd.CommandType = CommandType.Text;
		
		if(iSelect == 1)
		{
			// iSelect 1 sets FCURR_CODE and EXCHANGE_RATE but leaves SCURR_CODE as stored.
			cmd.CommandText = "UPDATE " + tablename +" SET PERIOD = " + GetParamSyntax() + "PERIOD" +", CYCLE=" + GetParamSyntax() + "CYCLE" +", EMPCODE=" + GetParamSyntax() + "EMPCODE" +",RATE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +",AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +",PAYCODE=" + GetParamSyntax() + "PAYCODE" +", FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +", CATEGORY=" + GetParamSyntax() + "CATEGORY" +", COMPANY=" + GetParamSyntax() + "COMPANY" +", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +", EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE"+
		" WHERE ID=" + GetParamSyntax() + "ID;";
		}
		else if(iSelect == 2)
		{
			// iSelect 2 mirrors its insert: AMT_EE is the only amount it changes.
			cmd.CommandText = "UPDATE " + tablename +" SET PERIOD = " + GetParamSyntax() + "PERIOD" +", CYCLE=" + GetParamSyntax() + "CYCLE" +", EMPCODE=" + GetParamSyntax() + "EMPCODE" +",AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +",PAYCODE=" + GetParamSyntax() + "PAYCODE" +", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +", CATEGORY=" + GetParamSyntax() + "CATEGORY" +", COMPANY=" + GetParamSyntax() + "COMPANY" +", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" + " WHERE ID=" + GetParamSyntax() + "ID;";
		}
		else if(iSelect == 3)
		{
			cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD" +", CYCLE=" + GetParamSyntax() + "CYCLE" +", EMPCODE=" + GetParamSyntax() + "EMPCODE" +",RATE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +",AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) + "," + "FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) +",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) +",PAYCODE=" + GetParamSyntax() + "PAYCODE" +", FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +", CATEGORY=" + GetParamSyntax() + "CATEGORY" +", COMPANY=" + GetParamSyntax() + "COMPANY" +", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +", EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE"+
			" WHERE ID=" + GetParamSyntax() + "ID;";
		}
		else if(iSelect == 4)
		{
			// iSelect 4 also sets SCURR_CODE, DESCR, NO, OT_TYPE and FACTOR.
			cmd.CommandText = "UPDATE " + tablename +" SET PERIOD = " + GetParamSyntax() + "PERIOD" +", CYCLE=" + GetParamSyntax() + "CYCLE" +", EMPCODE=" + GetParamSyntax() + "EMPCODE" + ", PAYCODE = " + GetParamSyntax() + "PAYCODE" +",AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) + "," + "FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) +",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) +",RATE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE" +", DESCR=" + GetParamSyntax() + "DESCR" +", NO=" + GetParamSyntax() + "NO" +", FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +", COMPANY=" + GetParamSyntax() + "COMPANY" +", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +", CATEGORY=" + GetParamSyntax() + "CATEGORY" +", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +",EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE" +",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +", OT_TYPE=" + GetParamSyntax() + "OT_TYPE" +", FACTOR=" + GetParamSyntax() + "FACTOR" +", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE"+
			 " WHERE ID=" + GetParamSyntax() + "ID;";
		}
		else
		{
			// The full form also rewrites TRANSTYPE to 'RESTDAY' and every amount column. Each
			// amount entry of param is written as it stands, including a 0 left by
			// InitializeParam.
			cmd.CommandText = "UPDATE " + tablename +" SET PERIOD = " + GetParamSyntax() + "PERIOD" +", CYCLE=" + GetParamSyntax() + "CYCLE" +", EMPCODE=" + GetParamSyntax() + "EMPCODE" +", NO=" + GetParamSyntax() + "NO" +", PAYCODE = " + GetParamSyntax() + "PAYCODE" +", SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE" +",AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) +",AMT_ER =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(),false) +",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +", CATEGORY=" + GetParamSyntax() + "CATEGORY" +", COMPANY=" + GetParamSyntax() + "COMPANY" +", TRANSTYPE='RESTDAY'" +", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +", CPFTYPE=" + GetParamSyntax() + "CPFTYPE" +", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +", EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE" +",FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(),false) +",FAMOUNT_ER = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(),false)  +",RATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(),false) +",FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +", FACTOR=" + GetParamSyntax() + "FACTOR" +", OT_TYPE=" + GetParamSyntax() + "OT_TYPE" +", DESCR=" + GetParamSyntax() + "DESCR" +", DAY=" + GetParamSyntax() + "DAY" +", HOUR=" + GetParamSyntax() + "HOUR" +",HOURLYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(),false) +",DAILYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(),false) +",DAILYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(),false) +",HOURLYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(),false) +",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(),false) +",CV_AMT_ER =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(),false) +",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +
			 " WHERE ID=" + GetParamSyntax() + "ID;";
		}
		
		return cmd;
	}
	
	/// <summary>
	/// The delete is keyed on the ID each deleted row was loaded with.
	/// </summary>
	protected IDbCommand CreateDeleteCommand( Dictionary<string, object> param)
	{
		IDbCommand cmd = CreateParameters(param);
		cmd.CommandType = CommandType.Text;
		 
		cmd.CommandText = "DELETE FROM " + tablename +" WHERE ID =" + GetParamSyntax() + "ID";
		// Deleted rows expose only their Original version, so binding to that version is what lets
		// the adapter read each deleted row's values.
		BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
		return cmd;
	}
	
	
	#region Other Backend Functions
	
	
	/// <summary>
	/// Builds an UPDATE for any table from two dictionaries, where each key names both the
	/// bracketed column and its placeholder. With prefix p, updateItems {AMT_EE, RATE} and
	/// conditionItems {ID} give "UPDATE T SET [AMT_EE] = pAMT_EE, [RATE] = pRATE WHERE [ID] = pID".
	/// A null conditionItems produces no WHERE, so the statement changes every row. Values are
	/// ignored here and are passed to ExecutePreparedStatement.
	/// </summary>
	public string PrepareUpdateStatement(string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems)
	{
		StringBuilder strBuilder = new StringBuilder("UPDATE");
		strBuilder.Append(" ");
		strBuilder.Append(tableName);
		strBuilder.Append(" ");
		strBuilder.Append("SET");
		strBuilder.Append(" ");

		int iCount = updateItems.Count;
		foreach(KeyValuePair<string, object> kvp in updateItems)
		{
			strBuilder.Append("[");
			strBuilder.Append(kvp.Key);
			strBuilder.Append("]");
			strBuilder.Append(" = ");
			strBuilder.Append(GetParamSyntax());
			strBuilder.Append(kvp.Key);
			// The countdown puts ", " after every item except the last.
			iCount--;
			if(iCount > 0) strBuilder.Append(", ");
		}

		// A key becomes the same parameter name in both parts, so a column cannot take one value
		// in SET and another in WHERE once both are merged into one parameter dictionary.
		if(conditionItems != null)
		{
			iCount = conditionItems.Count;
			strBuilder.Append(" ");
			strBuilder.Append("WHERE");
			strBuilder.Append(" ");
			foreach(KeyValuePair<string, object> kvp in conditionItems)
			{
				strBuilder.Append("[");
				strBuilder.Append(kvp.Key);
				strBuilder.Append("]");
				strBuilder.Append(" = ");
				strBuilder.Append(GetParamSyntax());
				strBuilder.Append(kvp.Key);
				iCount--;
				if(iCount > 0) strBuilder.Append(" AND ");
			}
		}
		return strBuilder.ToString();
	}
	
	/// <summary>
	/// Follows the same pattern for DELETE, joining conditions with AND. Conditions {PERIOD,
	/// EMPCODE} give "DELETE FROM T WHERE [PERIOD] = pPERIOD AND [EMPCODE] = pEMPCODE". A null
	/// conditionItems yields a bare DELETE FROM that removes every row of the table.
	/// </summary>
	public string PrepareDeleteStatement(string tableName, Dictionary<string, object> conditionItems)
	{
		StringBuilder strBuilder = new StringBuilder("DELETE FROM");
		strBuilder.Append(" ");
		strBuilder.Append(tableName);
		if(conditionItems != null)
		{
			int iCount = conditionItems.Count;
			strBuilder.Append(" ");
			strBuilder.Append("WHERE");
			strBuilder.Append(" ");
			foreach(KeyValuePair<string, object> kvp in conditionItems)
			{
				strBuilder.Append("[");
				strBuilder.Append(kvp.Key);
				strBuilder.Append("]");
				strBuilder.Append(" = ");
				strBuilder.Append(GetParamSyntax());
				strBuilder.Append(kvp.Key);
				iCount--;
				if(iCount > 0) strBuilder.Append(" AND ");
			}
		}
		return strBuilder.ToString();
	}

	/// <summary>
	/// Runs a statement from the two Prepare methods with dParams bound through CreateParameters,
	/// on the current connection and transaction. Returns false when execution throws, with the
	/// message dropped. Returns true otherwise, even when no row was affected, because the
	/// affected-row count is not examined.
	/// </summary>
	public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
	{
		bool bOK = true;
		IDbCommand cmd = CreateParameters(dParams);
		cmd.CommandType = CommandType.Text;
		cmd.CommandText = sSQL;
		cmd.Connection = GetConnection();
		cmd.Transaction = GetTransaction();
		try
		{
		cmd.ExecuteNonQuery();
		}
		catch(Exception ex)
		{
			string error = ex.Message;
			bOK = false;
		}
		return bOK;
		
	}
	
	#endregion Other Backend Functions

	#region Properties

	/// <summary>
	/// Column-name constants used by the properties, which must match the names in the select
	/// lists. RD_STATUS and RDRATE (value "RD_RATE") exist only in tables filled by the PPARA_RD
	/// join overload.
	/// </summary>
	public class ColumnNames
	{
		public const string ID = "ID";
		 public const string PERIOD = "PERIOD";
		 public const string CYCLE = "CYCLE";
		 public const string EMPCODE = "EMPCODE";
		 public const string NO = "NO";
		 public const string PAYCODE = "PAYCODE";
		 public const string SCURR_CODE = "SCURR_CODE";
		 public const string AMT_EE = "AMT_EE";
		 public const string AMT_ER = "AMT_ER";
		 public const string DEPARTMENT = "DEPARTMENT";
		 public const string COSTCENTER = "COSTCENTER";
		 public const string CATEGORY = "CATEGORY";
		 public const string COMPANY = "COMPANY";
		 public const string TRANSTYPE = "TRANSTYPE";
		 public const string CPFREFERENCE = "CPFREFERENCE";
		 public const string CPFTYPE = "CPFTYPE";
		 public const string FCURR_CODE = "FCURR_CODE";
		 public const string EXCHANGE_RATE = "EXCHANGE_RATE";
		 public const string FAMOUNT_ER = "FAMOUNT_ER";
		 public const string FAMOUNT_EE = "FAMOUNT_EE";
		 public const string FREQUENCY = "FREQUENCY";
		 public const string RATE = "RATE";
		 public const string FACTOR = "FACTOR";
		 public const string OT_TYPE = "OT_TYPE";
		 public const string DESCR = "DESCR";
		 public const string DAY = "DAY";
		 public const string HOUR = "HOUR";
		 public const string HOURLYRATE = "HOURLYRATE";
		 public const string DAILYRATE = "DAILYRATE";
		 public const string DAILYAMT = "DAILYAMT";
		 public const string HOURLYAMT = "HOURLYAMT";
		 public const string CV_AMT_EE = "CV_AMT_EE";
		 public const string CV_AMT_ER = "CV_AMT_ER";
		 public const string BATCH_GROUP = "BATCH_GROUP";
		 public const string TRIAL_RUN = "TRIAL_RUN";
         public const string RD_STATUS = "RD_STATUS";
         public const string RDRATE = "RD_RATE";

    }
	
	/// <summary>
	/// The getter unboxes the column straight to int, so a null value, a missing row or any other
	/// stored type yields 0. The setter writes only param, not the row: it chooses which record an
	/// update targets without marking the current row Modified.
	/// </summary>
	public virtual int ID
	{
		get
		{
			try
			{
				return (int) currentRow[ColumnNames.ID];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			param[GetParamSyntax() + ColumnNames.ID] = value;
		}
	}
    
    /// <summary>
    /// Text properties share this shape: a DBNull value or a missing current row makes the cast
    /// throw, and the getter returns "". The setter writes the row first, which throws when
    /// currentRow is null and leaves param unchanged. Assigning to a loaded row marks it Modified
    /// for Save.
    /// </summary>
    public virtual string PERIOD
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.PERIOD];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.PERIOD] = value;
			param[GetParamSyntax() + ColumnNames.PERIOD] = value;
		}
	}
    
    public virtual string CYCLE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.CYCLE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.CYCLE] = value;
			param[GetParamSyntax() + ColumnNames.CYCLE] = value;
		}
	}
    
    public virtual string EMPCODE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.EMPCODE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.EMPCODE] = value;
			param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
		}
	}
    
    
    public virtual string BATCH_GROUP
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.BATCH_GROUP];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.BATCH_GROUP] = value;
			param[GetParamSyntax() + ColumnNames.BATCH_GROUP] = value;
		}
	}
      
    public virtual int NO
	{
		get
		{
			try
			{
				return (int) currentRow[ColumnNames.NO];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.NO] = value;
			param[GetParamSyntax() + ColumnNames.NO] = value;
		}
	}
    
    /// <summary>
    /// Unlike the other getters, this one checks for a current row, the column and DBNull before
    /// casting, so it returns "" without relying on the catch.
    /// </summary>
    public virtual string PAYCODE
	{
		get
		{
			try
			{
				string retVal = "";
				if(currentRow != null && currentRow.Table.Columns.Contains(ColumnNames.PAYCODE))
				{
					if(!currentRow.IsNull(ColumnNames.PAYCODE))
					{
						retVal = (string) currentRow[ColumnNames.PAYCODE];
					}
				}
				return retVal;
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.PAYCODE] = value;
			param[GetParamSyntax() + ColumnNames.PAYCODE] = value;
		}
	}
    
    public virtual string SCURR_CODE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.SCURR_CODE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.SCURR_CODE] = value;
			param[GetParamSyntax() + ColumnNames.SCURR_CODE] = value;
		}
	}
	
	
    /// <summary>
    /// Numeric properties unbox to double, so the column's runtime type must be exactly double. A
    /// decimal or integer value fails the cast just as DBNull does and reads as 0. The runtime type
    /// here is whatever the DoEncryptDecrypt expression in the select list returns.
    /// </summary>
    public virtual double AMT_EE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.AMT_EE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.AMT_EE] = value;
			param[GetParamSyntax() + ColumnNames.AMT_EE] = value;
		}
	}
    
    public virtual double AMT_ER
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.AMT_ER];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.AMT_ER] = value;
			param[GetParamSyntax() + ColumnNames.AMT_ER] = value;
		}
	}
    
    public virtual string DEPARTMENT
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.DEPARTMENT];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.DEPARTMENT] = value;
			param[GetParamSyntax() + ColumnNames.DEPARTMENT] = value;
		}
	}
    
    public virtual string COSTCENTER
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.COSTCENTER];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.COSTCENTER] = value;
			param[GetParamSyntax() + ColumnNames.COSTCENTER] = value;
		}
	}
    
    public virtual string CATEGORY
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.CATEGORY];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.CATEGORY] = value;
			param[GetParamSyntax() + ColumnNames.CATEGORY] = value;
		}
	}
    
    public virtual string COMPANY
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.COMPANY];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.COMPANY] = value;
			param[GetParamSyntax() + ColumnNames.COMPANY] = value;
		}
	}
    
    /// <summary>
    /// No insert or update text takes the TRANSTYPE entry of param. Inserts always write 'RESTDAY',
    /// the full update form writes it as well, and the shorter update forms leave the column
    /// unchanged.
    /// </summary>
    public virtual string TRANSTYPE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.TRANSTYPE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.TRANSTYPE] = value;
			param[GetParamSyntax() + ColumnNames.TRANSTYPE] = value;
		}
	}
    
    public virtual string CPFREFERENCE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.CPFREFERENCE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.CPFREFERENCE] = value;
			param[GetParamSyntax() + ColumnNames.CPFREFERENCE] = value;
		}
	}
    
    /// <summary>
    /// Written only by the full insert and update forms.
    /// </summary>
    public virtual string CPFTYPE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.CPFTYPE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.CPFTYPE] = value;
			param[GetParamSyntax() + ColumnNames.CPFTYPE] = value;
		}
	}
    
    public virtual string FCURR_CODE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.FCURR_CODE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.FCURR_CODE] = value;
			param[GetParamSyntax() + ColumnNames.FCURR_CODE] = value;
		}
	}
	
	
    /// <summary>
    /// Bound as a parameter, unlike the amounts, which are spliced in as DoEncryptDecrypt text.
    /// </summary>
    public virtual double EXCHANGE_RATE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.EXCHANGE_RATE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.EXCHANGE_RATE] = value;
			param[GetParamSyntax() + ColumnNames.EXCHANGE_RATE] = value;
		}
	}
	
	
    /// <summary>
    /// FAMOUNT_ER is written only by the full insert and update forms.
    /// </summary>
    public virtual double FAMOUNT_ER
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.FAMOUNT_ER];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.FAMOUNT_ER] = value;
			param[GetParamSyntax() + ColumnNames.FAMOUNT_ER] = value;
		}
	}
    
    public virtual double FAMOUNT_EE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.FAMOUNT_EE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.FAMOUNT_EE] = value;
			param[GetParamSyntax() + ColumnNames.FAMOUNT_EE] = value;
		}
	}
    
    public virtual double FREQUENCY
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.FREQUENCY];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.FREQUENCY] = value;
			param[GetParamSyntax() + ColumnNames.FREQUENCY] = value;
		}
	}
    
    /// <summary>
    /// Written by every insert and update form except iSelect 2.
    /// </summary>
    public virtual double RATE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.RATE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.RATE] = value;
			param[GetParamSyntax() + ColumnNames.RATE] = value;
		}
	}
    
    /// <summary>
    /// FACTOR, OT_TYPE and DESCR are written only by iSelect 4 and the full forms.
    /// </summary>
    public virtual double FACTOR
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.FACTOR];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.FACTOR] = value;
			param[GetParamSyntax() + ColumnNames.FACTOR] = value;
		}
	}
    
    public virtual string OT_TYPE
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.OT_TYPE];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.OT_TYPE] = value;
			param[GetParamSyntax() + ColumnNames.OT_TYPE] = value;
		}
	}
    
    public virtual string DESCR
	{
		get
		{
			try
			{
				return (string) currentRow[ColumnNames.DESCR];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow[ColumnNames.DESCR] = value;
			param[GetParamSyntax() + ColumnNames.DESCR] = value;
		}
	}
    
    /// <summary>
    /// DAY and HOUR are written only by the full insert and update forms.
    /// </summary>
    public virtual double DAY
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.DAY];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.DAY] = value;
			param[GetParamSyntax() + ColumnNames.DAY] = value;
		}
	}
    
    public virtual double HOUR
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.HOUR];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.HOUR] = value;
			param[GetParamSyntax() + ColumnNames.HOUR] = value;
		}
	}
    
    /// <summary>
    /// HOURLYRATE, DAILYRATE, DAILYAMT and HOURLYAMT are spliced in as DoEncryptDecrypt text, and
    /// only by the full forms.
    /// </summary>
    public virtual double HOURLYRATE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.HOURLYRATE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.HOURLYRATE] = value;
			param[GetParamSyntax() + ColumnNames.HOURLYRATE] = value;
		}
	}
    
    public virtual double DAILYRATE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.DAILYRATE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.DAILYRATE] = value;
			param[GetParamSyntax() + ColumnNames.DAILYRATE] = value;
		}
	}
    
    public virtual double DAILYAMT
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.DAILYAMT];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.DAILYAMT] = value;
			param[GetParamSyntax() + ColumnNames.DAILYAMT] = value;
		}
	}
    
    public virtual double HOURLYAMT
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.HOURLYAMT];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.HOURLYAMT] = value;
			param[GetParamSyntax() + ColumnNames.HOURLYAMT] = value;
		}
	}
    
    /// <summary>
    /// Written by iSelect 3, iSelect 4 and the full forms.
    /// </summary>
    public virtual double CV_AMT_EE
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.CV_AMT_EE];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.CV_AMT_EE] = value;
			param[GetParamSyntax() + ColumnNames.CV_AMT_EE] = value;
		}
	}
    
    /// <summary>
    /// Written only by the full forms.
    /// </summary>
    public virtual double CV_AMT_ER
	{
		get
		{
			try
			{
				return (double) currentRow[ColumnNames.CV_AMT_ER];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow[ColumnNames.CV_AMT_ER] = value;
			param[GetParamSyntax() + ColumnNames.CV_AMT_ER] = value;
		}
	}
    
    /// <summary>
    /// The loads treat 'T' as trial and any other value, null included, as non-trial. The value set
    /// here is written by every insert and update form.
    /// </summary>
    public virtual string TRIAL_RUN
    {
        get
        {
            try
            {
                return (string) currentRow[ColumnNames.TRIAL_RUN];
            }
            catch
            {
                return "";
            }
        }
        set
        {
            currentRow[ColumnNames.TRIAL_RUN] = value;
            param[GetParamSyntax() + ColumnNames.TRIAL_RUN] = value;
        }
    }
    /// <summary>
    /// The column exists only after the join load. Elsewhere the getter returns "" and the setter
    /// throws because the row has no such column. The setter also adds a param key that the
    /// constructor does not seed.
    /// </summary>
    public virtual string RD_STATUS
    {
        get
        {
            try
            {
                return (string) currentRow[ColumnNames.RD_STATUS];
            }
            catch
            {
                return "";
            }
        }
        set
        {
            currentRow[ColumnNames.RD_STATUS] = value;
            param[GetParamSyntax() + ColumnNames.RD_STATUS] = value;
        }
    }

    /// <summary>
    /// RD_RATE is unboxed as decimal and then converted to double, so it reads correctly only when
    /// the join returns a decimal; any other type, or a table without the join, reads 0. The setter
    /// stores under the key built from "RD_RATE".
    /// </summary>
    public virtual double RDRATE
    {
        get
        {
            try
            {
                return (double)(decimal)currentRow[ColumnNames.RDRATE];
            }
            catch (Exception)
            {
                return 0;
            }
        }
        set
        {
            currentRow[ColumnNames.RDRATE] = value;
            param[GetParamSyntax() + ColumnNames.RDRATE] = value;
        }
    }

    #endregion Properties

}
}
