/*
 * Maps the BONUSTRX table onto one DataSet with a cursor row that the typed properties read and
 * write. The load methods fill the shared DataSet and point the cursor at the first row of its
 * first table, Rewind and MoveNext walk that table's default view, and AddNew appends a blank row.
 * Each setter except BONUSID writes both to the cursor row and to the shared param dictionary.
 * Save builds insert, update and delete commands from that dictionary, lets the adapter push the
 * DataSet's pending changes, then resets the dictionary. Most commands get their connection from
 * GetConnection and their transaction from the transaction field.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Advantage.Data.Provider;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
  /// <summary>
  /// Holds one table's rows and a cursor; an instance is meant to be reused across load, edit and
  /// Save calls, since all of them share dataSet, currentRow and param.
  /// </summary>
  public class _BONUSTRX : myDBConnect
  {
    /// <summary>
    /// Passed to every command; it may be null, in which case commands run without a transaction.
    /// </summary>
    public IDbTransaction transaction;
    /// <summary>
    /// Replaced by each load, delete and Save call, so it only reflects the last operation.
    /// </summary>
    public IDbDataAdapter dataAdapter;
    /// <summary>
    /// Optional; when null, GetConnection falls back to ActiveConnection.
    /// </summary>
    public IDbConnection connection;
    /// <summary>
    /// Matches no rows, so filling with it gives AddNew the table's columns without loading any
    /// data.
    /// </summary>
    string SelectSQL = "SELECT * FROM BONUSTRX WHERE 1=0";
    /// <summary>
    /// The row the properties read and write; null until a load, AddNew or Rewind finds a row.
    /// </summary>
    DataRow currentRow = null;
    /// <summary>
    /// Enumerator over the default view of table 0, created by Rewind and advanced by MoveNext.
    /// </summary>
    IEnumerator enumerator = null;
    protected DataSet dataSet = new DataSet();
    /// <summary>
    /// Keys are GetParamSyntax() plus the column name, so they match the placeholders in the
    /// generated SQL.
    /// </summary>
    public Dictionary<string, object> param = new Dictionary<string, object>();
    /// <summary>
    /// Column name constants, one per BONUSTRX column used by the properties.
    /// </summary>
    public class ColumnNames
    {
      public const string BONUSID = "BONUSID";
      public const string USERID = "USERID";
      public const string TYPE = "TYPE";
      public const string CATEGORY = "CATEGORY";
      public const string EMP_NO = "EMP_NO";
      public const string EMP_NAME = "EMP_NAME";
      public const string FACTOR = "FACTOR";
      public const string FIXAMOUNT = "FIXAMOUNT";
      public const string VAR_AMT1 = "VAR_AMT1";
      public const string VAR_AMT2 = "VAR_AMT2";
      public const string HOURLY = "HOURLY";
      public const string GROUPCODE = "GROUPCODE";
      public const string IS_PRORATE = "IS_PRORATE";
    }
    /// <summary>
    /// Registers every column key up front, with a null value or 0 for the amount columns. Later
    /// code can then assign by indexer, and the field keys are never added twice.
    /// </summary>
    public _BONUSTRX()
    {
      param.Add(GetParamSyntax() + "BONUSID", null);
      param.Add(GetParamSyntax() + "USERID", null);
      param.Add(GetParamSyntax() + "TYPE", null);
      param.Add(GetParamSyntax() + "CATEGORY", null);
      param.Add(GetParamSyntax() + "EMP_NO", null);
      param.Add(GetParamSyntax() + "EMP_NAME", null);
      param.Add(GetParamSyntax() + "FACTOR", 0);
      param.Add(GetParamSyntax() + "FIXAMOUNT", 0);
      param.Add(GetParamSyntax() + "VAR_AMT1", 0);
      param.Add(GetParamSyntax() + "VAR_AMT2", 0);
      param.Add(GetParamSyntax() + "HOURLY", 0);
      param.Add(GetParamSyntax() + "GROUPCODE", null);
      param.Add(GetParamSyntax() + "IS_PRORATE", null);
    }
    /// <summary>
    /// Chains to the parameterless constructor so the param keys exist before any setter runs.
    /// </summary>
    public _BONUSTRX(IDbConnection connection, IDbTransaction transaction)
      : this()
    {
      this.transaction = transaction;
      this.connection = connection;
    }
    /// <summary>
    /// Puts every param key back to an empty string or 0. The load-by-group, DeleteDirect1 and Save
    /// paths call it after they finish, so values set earlier do not carry into the next command.
    /// </summary>
    public virtual void InitializeParam()
    {
      param[GetParamSyntax() + "BONUSID"] = 0;
      param[GetParamSyntax() + "USERID"] = ""; ;
      param[GetParamSyntax() + "TYPE"] = ""; ;
      param[GetParamSyntax() + "CATEGORY"] = ""; ;
      param[GetParamSyntax() + "EMP_NO"] = ""; ;
      param[GetParamSyntax() + "EMP_NAME"] = ""; ;
      param[GetParamSyntax() + "FACTOR"] = 0;
      param[GetParamSyntax() + "FIXAMOUNT"] = 0;
      param[GetParamSyntax() + "VAR_AMT1"] = 0;
      param[GetParamSyntax() + "VAR_AMT2"] = 0;
      param[GetParamSyntax() + "HOURLY"] = 0;
      param[GetParamSyntax() + "GROUPCODE"] = 0;
      param[GetParamSyntax() + "IS_PRORATE"] = ""; ;
    }
    /// <summary>
    /// Only the first call on an empty DataSet runs the schema query; later calls reuse table 0.
    /// The new row is added at once, so its RowState is Added and Save will generate an insert for
    /// it.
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
      // The cursor moves to the new row, so the following property setters fill this row.
      currentRow = dataSet.Tables[0].NewRow();
      dataSet.Tables[0].Rows.Add(currentRow);
    }
    /// <summary>
    /// Builds the column list shared by every SELECT. The five amount columns go through
    /// DoEncryptDecrypt with true instead of being listed in brackets.
    /// </summary>
    protected string GetBONUSTRXQuery()
    {
      string sString = "\r\n  [BONUSID],\r\n  [USERID],\r\n  [TYPE],\r\n  [CATEGORY],\r\n  [EMP_NO],\r\n  [EMP_NAME],"
        + DoEncryptDecrypt("FACTOR", true) + "," + DoEncryptDecrypt("FIXAMOUNT", true) + ","
        + DoEncryptDecrypt("VAR_AMT1", true) + "," + DoEncryptDecrypt("VAR_AMT2", true) + "," + DoEncryptDecrypt("HOURLY", true) + ","
        + "\r\n  [GROUPCODE],\r\n  [IS_PRORATE]";
      return (sString);
    }
    /// <summary>
    /// Uses the GetAdapter overload that takes the connect string, then attaches the current
    /// transaction to its select command.
    /// </summary>
    public virtual bool LoadAll()
    {
      bool bResult = false;
      dataAdapter = GetAdapter(@"SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX;", GetConnectString);
      dataAdapter.SelectCommand.Transaction = GetTransaction();
      dataAdapter.Fill(dataSet);
      // Fill adds to rows already in the table, so without ClearDataSet first, Rows[0] can be a
      // row from an earlier load.
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      // Rewind puts the cursor back on the first row of the default view and prepares MoveNext for
      // walking the rest.
      Rewind();
      return bResult;
    }
    /// <summary>
    /// Loads by BONUSID. The local param shadows the field, so the shared parameter values are left
    /// untouched. Like the other key loads, it does not call Rewind, so MoveNext returns false
    /// until Rewind is called.
    /// </summary>
    public virtual bool LoadByKey(int BONUSID)
    {
      bool bResult = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "BONUSID", BONUSID);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX WHERE BONUSID = " + GetParamSyntax() + "BONUSID;";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      // Clears only the local dictionary, not the field.
      param.Clear();
      return (bResult);
    }
    /// <summary>
    /// Filters on all four of USERID, TYPE, CATEGORY and EMP_NO; if several rows match, the cursor
    /// is on the first one.
    /// </summary>
    public virtual bool LoadByKey(string USERID, string TYPE, string CATEGORY, string EMP_NO)
    {
      bool bResult = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "USERID", USERID);
      param.Add(GetParamSyntax() + "TYPE", TYPE);
      param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
      param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX WHERE USERID = " + GetParamSyntax() + "USERID AND TYPE= " + GetParamSyntax() + "TYPE AND CATEGORY= " + GetParamSyntax() + "CATEGORY AND EMP_NO= " + GetParamSyntax() + "EMP_NO;";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      param.Clear();
      return (bResult);
    }
    /// <summary>
    /// Same as the four-key load but without EMP_NO, so one call can return a row for each employee
    /// in that category.
    /// </summary>
    public virtual bool LoadByKey(string USERID, string TYPE, string CATEGORY)
    {
      bool bResult = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "USERID", USERID);
      param.Add(GetParamSyntax() + "TYPE", TYPE);
      param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX WHERE USERID = " + GetParamSyntax() + "USERID AND TYPE= " + GetParamSyntax() + "TYPE AND CATEGORY= " + GetParamSyntax() + "CATEGORY;";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      param.Clear();
      return (bResult);
    }
    /// <summary>
    /// Filters by user, type and employee, across all categories.
    /// </summary>
    public virtual bool LoadByEmployee(string USERID, string TYPE, string EMP_NO)
    {
      bool bResult = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "USERID", USERID);
      param.Add(GetParamSyntax() + "TYPE", TYPE);
      param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX WHERE USERID = " + GetParamSyntax() + "USERID AND TYPE= " + GetParamSyntax() + "TYPE AND EMP_NO= " + GetParamSyntax() + "EMP_NO;";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      param.Clear();
      return (bResult);
    }
    /// <summary>
    /// Filters on TYPE alone.
    /// </summary>
    public virtual bool LoadByKey(string TYPE)
    {
      bool bResult = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "TYPE", TYPE);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT " + GetBONUSTRXQuery() + " FROM BONUSTRX WHERE TYPE= " + GetParamSyntax() + "TYPE;";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      param.Clear();
      return (bResult);
    }
    /// <summary>
    /// Reads only TYPE '1' rows, with the CODETABLE description joined on category and group code
    /// as DESCR. It binds the shared field param, then resets it to its defaults, so values set
    /// through the properties before this call are lost.
    /// </summary>
    public virtual bool LoadByGroupBonusParameter()
    {
      bool bResult = false;
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      // The B. prefix is joined in front of the column list built by GetBONUSTRXQuery, and
      // CODEDESC comes back as an extra DESCR column.
      cmd.CommandText = "SELECT B." + GetBONUSTRXQuery() + ", C.CODEDESC AS DESCR FROM BONUSTRX B LEFT JOIN CODETABLE C ON C.CODE = B.CATEGORY " +
        "AND C.CODETYPE = B.GROUPCODE WHERE B.TYPE='1'";
      cmd.Transaction = GetTransaction();
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        currentRow = dataSet.Tables[0].Rows[0];
        bResult = true;
      }
      InitializeParam();
      return (bResult);
    }
    /// <summary>
    /// Deletes every TYPE '1' row straight in the database without touching the DataSet. Any
    /// exception is swallowed, so the only sign of failure is a false return.
    /// </summary>
    public virtual bool DeleteDirect1()
    {
      bool bResult = false;
      try
      {

        // The shared param is bound even though the SQL has no placeholders.
        IDbCommand cmd = CreateParameters(param);
        cmd.Connection = GetConnection();
        cmd.CommandType = CommandType.Text;
        cmd.CommandText = "DELETE FROM BONUSTRX WHERE TYPE='1'";
        cmd.Transaction = GetTransaction();
        dataAdapter = GetAdapter();
        dataAdapter.DeleteCommand = cmd;
        dataAdapter.DeleteCommand.ExecuteNonQuery();
        // Reset happens only on success; after an exception the param values stay as they were.
        InitializeParam();
        bResult = true;
      }
      catch { }
      return (bResult);
    }
    /// <summary>
    /// Scans row states so it sets up only the commands that are needed. For example, one Added row
    /// and one Modified row set bAdded and bChanged, so the insert and update commands are built
    /// and the delete command is left unset.
    /// </summary>
    public virtual void Save()
    {
      bool bAdded = false;
      bool bChanged = false;
      bool bDeleted = false;
      try
      {
        // With no table loaded, Tables[0] throws here, and the catch below rethrows it.
        if (dataSet.Tables[0].Rows.Count > 0)
        {
          foreach (DataRow row in dataSet.Tables[0].Rows)
          {
            switch (row.RowState)
            {
              case DataRowState.Added:
                {
                  bAdded = true; break;
                }
              case DataRowState.Modified:
                {
                  bChanged = true; break;
                }
              case DataRowState.Deleted:
                {
                  bDeleted = true; break;
                }
            }
          }
        }
        // A fresh adapter is used, so commands left over from a previous load are not reused.
        dataAdapter = GetAdapter();
        if (bAdded)
        {
          // All three commands are built from the shared param, so their values come from the last
          // setter calls, not from each changed row separately.
          dataAdapter.InsertCommand = CreateInsertCommand(param);
          dataAdapter.InsertCommand.Connection = GetConnection();
          dataAdapter.InsertCommand.Transaction = GetTransaction();
        }
        if (bChanged)
        {
          dataAdapter.UpdateCommand = CreateUpdateCommand(param);
          dataAdapter.UpdateCommand.Connection = GetConnection();
          dataAdapter.UpdateCommand.Transaction = GetTransaction();
        }
        if (bDeleted)
        {
          dataAdapter.DeleteCommand = CreateDeleteCommand(param);
          dataAdapter.DeleteCommand.Connection = GetConnection();
          dataAdapter.DeleteCommand.Transaction = GetTransaction();
        }
        // Applies each pending row change with the matching command.
        dataAdapter.Update(dataSet);
        InitializeParam();
      }
      catch (Exception lErr)
      {
        // Only the message is carried over, so the original exception type and stack trace are not
        // kept.
        throw new Exception("Error found with details: \n\t" + lErr.Message);
      }
    }
    /// <summary>
    /// Prefers the connection passed to the constructor and falls back to ActiveConnection.
    /// </summary>
    public IDbConnection GetConnection()
    {
      if (connection != null)
        return connection;
      else
        return ActiveConnection;
    }
    public IDbTransaction GetTransaction()
    {
      return transaction;
    }
    /// <summary>
    /// Marks the cursor row Deleted, or drops it if it was only Added. Save then removes it from
    /// the database by the BONUSID in param.
    /// </summary>
    public virtual void DeleteCurrentRow()
    {
      if (currentRow != null)
      {
        currentRow.Delete();
      }
    }
    /// <summary>
    /// Needs table 0 to exist, because indexing an empty Tables collection throws. Returns Detached
    /// when there is no cursor row.
    /// </summary>
    public DataRowState RowState()
    {
      if ((dataSet.Tables[0] != null) && (currentRow != null))
      {
        return (currentRow.RowState);
      }
      else
      {
        return (DataRowState.Detached);
      }
    }
    /// <summary>
    /// Counts the default view, so rows marked Deleted are not counted. Returns 0 when no table is
    /// loaded.
    /// </summary>
    public int RowCount
    {
      get
      {
        int recordCount = 0;
        if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
        {
          recordCount = dataSet.Tables[0].DefaultView.Count;
        }
        return (recordCount);
      }
    }
    /// <summary>
    /// Needs table 0 to exist. Sets the cursor on the first visible row, or leaves it null when the
    /// view is empty.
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
          DataRowView current = enumerator.Current as DataRowView;
          currentRow = current.Row;
        }
      }
    }
    /// <summary>
    /// For example, with three rows, Rewind places the cursor on the first, MoveNext returns true
    /// twice, then returns false and leaves the cursor on the last row.
    /// </summary>
    public bool MoveNext()
    {
      bool bResult = false;
      // Returns false if Rewind was never called or found no rows.
      if ((enumerator != null) && (enumerator.MoveNext()))
      {
        DataRowView current = enumerator.Current as DataRowView;
        currentRow = current.Row;
        bResult = true;
      }
      return (bResult);
    }
    /// <summary>
    /// Removes rows but keeps the tables and their columns. Returns true only when table 0 exists
    /// and is now empty.
    /// </summary>
    public bool ClearDataSet()
    {
      bool bResult = false;
      dataSet.Clear();
      if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
        bResult = true;
      return (bResult);
    }
    /// <summary>
    /// Returns the live DataSet, so changes made through it are seen by Save.
    /// </summary>
    public DataSet GetDataSet
    {
      get
      {
        return dataSet;
      }
    }
    /// <summary>
    /// The text fields are bound as parameters. The five amounts are read from param as text,
    /// passed through DoEncryptDecrypt with false, and written into the SQL itself. BONUSID is not
    /// listed among the inserted columns.
    /// </summary>
    protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
    {
      IDbCommand cmd = CreateParameters(param);
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "INSERT INTO BONUSTRX(USERID, TYPE, CATEGORY, EMP_NO, EMP_NAME, FACTOR, FIXAMOUNT, VAR_AMT1, VAR_AMT2, HOURLY, GROUPCODE, IS_PRORATE) VALUES (" + GetParamSyntax() + "USERID, " + GetParamSyntax() + "TYPE, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "EMP_NAME, " +
        DoEncryptDecrypt(param[GetParamSyntax() + "FACTOR"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FIXAMOUNT"].ToString(), false)
        + "," + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_AMT1"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_AMT2"].ToString(), false)
        + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLY"].ToString(), false) + "," + GetParamSyntax() + "GROUPCODE, " + GetParamSyntax() + "IS_PRORATE);";
      return (cmd);
    }
    /// <summary>
    /// Updates the row whose BONUSID is in param, so BONUSID must be set through its property
    /// before Save. The amounts are handled the same way as in the insert.
    /// </summary>
    protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
    {
      IDbCommand cmd = CreateParameters(param);
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = 
        "UPDATE BONUSTRX SET GROUPCODE=" + GetParamSyntax() + "GROUPCODE, USERID=" + GetParamSyntax() + "USERID, TYPE=" + GetParamSyntax() + "TYPE,CATEGORY=" + GetParamSyntax() + "CATEGORY,EMP_NO=" + GetParamSyntax() + "EMP_NO,EMP_NAME=" + GetParamSyntax() + "EMP_NAME,FACTOR =" + DoEncryptDecrypt(param[GetParamSyntax() + "FACTOR"].ToString(), false) + "" 
        + ",FIXAMOUNT =" + DoEncryptDecrypt(param[GetParamSyntax() + "FIXAMOUNT"].ToString(), false) + ",VAR_AMT1 =" + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_AMT1"].ToString(), false) 
        + ",VAR_AMT2 =" + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_AMT2"].ToString(), false) + ",HOURLY =" + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLY"].ToString(), false)
        + ",IS_PRORATE=" + GetParamSyntax() + "IS_PRORATE WHERE BONUSID=" + GetParamSyntax() + "BONUSID;";
      return (cmd);
    }
    /// <summary>
    /// Deletes by the BONUSID currently in param.
    /// </summary>
    protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
    {
      IDbCommand cmd = CreateParameters(param);
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "DELETE FROM BONUSTRX WHERE BONUSID=" + GetParamSyntax() + "BONUSID;";
      return (cmd);
    }
    /// <summary>
    /// The getter returns 0 when there is no cursor row or the value is not an int. The setter
    /// writes only to param, which the update and delete commands use as their key.
    /// </summary>
    public virtual int BONUSID
    {
      get
      {
        int value = 0;
        try
        {
          value = (int)(currentRow["BONUSID"]);
        }
        catch { }
        return (value);
      }
      set
      {
        param[GetParamSyntax() + "BONUSID"] = (int)value;
      }
    }

    /// <summary>
    /// Like the other getters, it returns an empty string when there is no cursor row or the value
    /// is not a string, including DBNull.
    /// </summary>
    public virtual string USERID
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["USERID"]);
        }
        catch { }
        return (value);
      }
      set
      {
        // The setter needs a cursor row from a load or AddNew; with none, this line throws before
        // param is updated.
        currentRow["USERID"] = value;
        param[GetParamSyntax() + "USERID"] = value;
      }
    }

    public virtual string TYPE
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["TYPE"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["TYPE"] = value;
        param[GetParamSyntax() + "TYPE"] = value;
      }
    }

    public virtual string CATEGORY
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["CATEGORY"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["CATEGORY"] = value;
        param[GetParamSyntax() + "CATEGORY"] = value;
      }
    }

    public virtual string EMP_NO
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["EMP_NO"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["EMP_NO"] = value;
        param[GetParamSyntax() + "EMP_NO"] = value;
      }
    }

    public virtual string EMP_NAME
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["EMP_NAME"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["EMP_NAME"] = value;
        param[GetParamSyntax() + "EMP_NAME"] = value;
      }
    }

    /// <summary>
    /// The getter returns 0 for a null or non-double value. The setter stores the value both in the
    /// row and in param, where the insert and update commands read it as text.
    /// </summary>
    public virtual double FACTOR
    {
      get
      {
        double value = 0d;
        try
        {
          value = (double)(currentRow["FACTOR"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["FACTOR"] = (Double)value;
        param[GetParamSyntax() + "FACTOR"] = (Double)value;
      }
    }

    /// <summary>
    /// Same handling as FACTOR; the param value goes through DoEncryptDecrypt when Save builds its
    /// commands.
    /// </summary>
    public virtual double FIXAMOUNT
    {
      get
      {
        double value = 0d;
        try
        {
          value = (double)(currentRow["FIXAMOUNT"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["FIXAMOUNT"] = (Double)value;
        param[GetParamSyntax() + "FIXAMOUNT"] = (Double)value;
      }
    }

    /// <summary>
    /// Same handling as FACTOR.
    /// </summary>
    public virtual double VAR_AMT1
    {
      get
      {
        double value = 0d;
        try
        {
          value = (double)(currentRow["VAR_AMT1"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["VAR_AMT1"] = (Double)value;
        param[GetParamSyntax() + "VAR_AMT1"] = (Double)value;
      }
    }

    /// <summary>
    /// Same handling as FACTOR.
    /// </summary>
    public virtual double VAR_AMT2
    {
      get
      {
        double value = 0d;
        try
        {
          value = (double)(currentRow["VAR_AMT2"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["VAR_AMT2"] = (Double)value;
        param[GetParamSyntax() + "VAR_AMT2"] = (Double)value;
      }
    }
    /// <summary>
    /// Same handling as FACTOR.
    /// </summary>
    public virtual double HOURLY
    {
      get
      {
        double value = 0d;
        try
        {
          value = (double)(currentRow["HOURLY"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["HOURLY"] = (Double)value;
        param[GetParamSyntax() + "HOURLY"] = (Double)value;
      }
    }
    /// <summary>
    /// Used as the CODETYPE side of the join in LoadByGroupBonusParameter.
    /// </summary>
    public virtual string GROUPCODE
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["GROUPCODE"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["GROUPCODE"] = value;
        param[GetParamSyntax() + "GROUPCODE"] = value;
      }
    }
    /// <summary>
    /// Stored as a string and bound as a parameter in the insert and update commands.
    /// </summary>
    public virtual string IS_PRORATE
    {
      get
      {
        string value = "";
        try
        {
          value = ((string)currentRow["IS_PRORATE"]);
        }
        catch { }
        return (value);
      }
      set
      {
        currentRow["IS_PRORATE"] = value;
        param[GetParamSyntax() + "IS_PRORATE"] = value;
      }
    }
  }
}
