/*
 * Wraps the BONUS_DUE table in an ADO.NET DataSet that keeps the rows from every load call and
 * exposes one current row through typed properties. The load methods run parameterized SELECTs
 * through an adapter and point the current row at the first fetched row, and Rewind and MoveNext
 * then walk the table's default view. Property setters write both to the current row and to the
 * shared param dictionary. Save pushes changes through the adapter, using that dictionary to build
 * an UPDATE chosen by a selection number, then resets it with InitializeParam. Every command an
 * instance builds takes the connection and transaction chosen through the constructors, falling
 * back to the inherited active connection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{

/// <summary>
/// One instance holds a single DataSet and a single current row, so calls on it act on shared state
/// and are not independent of each other.
/// </summary>
public class _BONUS_DUE : Lorrerex.PayrollCore.Connection.myDBConnect
{

    //Table Name: BONUS_DUE
  public _BONUS_DUE()
  {
      // Registers every column key with a null value, so that later indexer writes and
      // CreateParameters see all thirteen names.
      param.Add(GetParamSyntax() + "AUTOID", null);
      param.Add(GetParamSyntax() + "EMP_NO", null);
      param.Add(GetParamSyntax() + "WORK_PAID_PERIOD", null);
      param.Add(GetParamSyntax() + "TOTAL_WAGE", null);
      param.Add(GetParamSyntax() + "BONUS_DUE_AMT", null);
      param.Add(GetParamSyntax() + "IS_PAYMENT", null);
      param.Add(GetParamSyntax() + "PERIOD", null);
      param.Add(GetParamSyntax() + "CYCLE", null);
      param.Add(GetParamSyntax() + "BONUS_CODE", null);
      param.Add(GetParamSyntax() + "CAREERID", null);
      param.Add(GetParamSyntax() + "AWS_DATE", null);
      param.Add(GetParamSyntax() + "NEXT_AWS_DATE", null);
      param.Add(GetParamSyntax() + "IS_CONFIRMED", null);

  }

  /// <summary>
  /// Leaves connection null, so GetConnection falls back to the inherited ActiveConnection while
  /// commands still join the given transaction.
  /// </summary>
  public _BONUS_DUE(IDbTransaction transaction) : this()
  {
      this.transaction = transaction;
  }

  /// <summary>
  /// Supplies an explicit connection, which GetConnection then returns in place of
  /// ActiveConnection.
  /// </summary>
  public _BONUS_DUE(IDbConnection connection, IDbTransaction transaction) : this()
  {
      this.transaction = transaction;
      this.connection = connection;
  }

  #region Data Access Routines

  /// <summary>
  /// Resets every entry of the field dictionary to a typed default: numbers to 0 and text to an
  /// empty string.
  /// </summary>
  public virtual void InitializeParam()
  {
      param[GetParamSyntax() + "AUTOID"] = 0;
      param[GetParamSyntax() + "EMP_NO"] = 0;
      param[GetParamSyntax() + "WORK_PAID_PERIOD"] = 0;
      param[GetParamSyntax() + "TOTAL_WAGE"] = 0;
      param[GetParamSyntax() + "BONUS_DUE_AMT"] = 0;
      param[GetParamSyntax() + "IS_PAYMENT"] = "";
      param[GetParamSyntax() + "PERIOD"] = "";
      param[GetParamSyntax() + "CYCLE"] = "";
      param[GetParamSyntax() + "BONUS_CODE"] = "";
      param[GetParamSyntax() + "CAREERID"] = 0;
      // Both dates get the same fallback date that the date property getters return when a read
      // fails.
      param[GetParamSyntax() + "NEXT_AWS_DATE"] = System.DateTime.Parse("01/01/1900");
      param[GetParamSyntax() + "AWS_DATE"] = System.DateTime.Parse("01/01/1900");
      param[GetParamSyntax() + "IS_CONFIRMED"] = "";
  }

  public virtual void AddNew()
  {
      // The first call runs SelectSQL, whose WHERE 1=0 returns no rows, so Fill only creates table
      // 0 with its column schema for the new row to follow.
      if (dataSet.Tables.Count == 0)
      {
          IDbCommand cmd = GetCommand();
          cmd.Connection = GetConnection() ;
          cmd.CommandType = CommandType.Text;
          cmd.Transaction = GetTransaction();
          cmd.CommandText = SelectSQL;
          dataAdapter = GetAdapter();
          dataAdapter.SelectCommand = cmd;
          dataAdapter.Fill(dataSet);
      }
          // The new row becomes current with state Added, and the property setters then fill its
          // columns.
          currentRow = dataSet.Tables[0].NewRow();
          dataSet.Tables[0].Rows.Add(currentRow);
  }

  public virtual bool LoadAll()
  {

      bool result = false;
      // This overload of GetAdapter builds the SELECT command itself, but its transaction and
      // connection are then replaced so it runs like the other loads.
      dataAdapter = GetAdapter("SELECT * FROM BONUS_DUE;", GetConnectString);
      dataAdapter.SelectCommand.Transaction = GetTransaction();
      dataAdapter.SelectCommand.Connection = GetConnection();
      // Fill appends to whatever table 0 already holds, so the check below counts earlier rows
      // too.
      dataAdapter.Fill(dataSet);
      if (dataSet.Tables[0].Rows.Count > 0)
      {
          currentRow = dataSet.Tables[0].Rows[0];
          result = true;
      }
      // Rewind replaces the row chosen above with the first row of the default view, or with null
      // if that view is empty.
      this.Rewind(); //for enumeration
      return result;
  }

  ///<summary>
  ///PRIMERY KEY may be more than one in the table.
  /// </summary>
  public virtual bool LoadByKey( string EMP_NO , string PERIOD , string CYCLE )
  {

      bool result = false;
      // This local dictionary hides the field of the same name, so the field's values stay as the
      // setters left them.
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
      param.Add(GetParamSyntax() + "PERIOD", PERIOD);
      param.Add(GetParamSyntax() + "CYCLE", CYCLE);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.Transaction = GetTransaction();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT * FROM BONUS_DUE WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO" + " AND PERIOD=" + GetParamSyntax() + "PERIOD" + " AND CYCLE=" + GetParamSyntax() + "CYCLE" + ";";
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      // filled is the number of rows this Fill call brought back, not the size of the table.
      int filled = dataAdapter.Fill(dataSet);
      if (filled > 0)
      {
          // Rewind positions on the first row of the default view. The next line then sets the
          // current row to the first row returned by this load.
          this.Rewind();
          // Example: with 4 rows already loaded and filled = 2, Count is 6 and the index is 6 - 2
          // = 4, the first of the two rows appended by this call.
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
          result = true;
      }
      // Clears only the local dictionary.
      param.Clear();
      return result;
  }

  ///<summary>
  ///PRIMERY KEY may be more than one in the table.
  /// </summary>
  public virtual bool LoadByKey( string EMP_NO , string ISPAYMENT , string PERIOD , string CYCLE )
  {

      // Same as the three-key load, but only rows whose IS_PAYMENT equals ISPAYMENT match.
      bool result = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
      param.Add(GetParamSyntax() + "PERIOD", PERIOD);
      param.Add(GetParamSyntax() + "CYCLE", CYCLE);
      param.Add(GetParamSyntax() + "IS_PAYMENT", ISPAYMENT);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.Transaction = GetTransaction();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT * FROM BONUS_DUE WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO" + " AND PERIOD=" + GetParamSyntax() + "PERIOD" + " AND IS_PAYMENT = " + GetParamSyntax() + "IS_PAYMENT" + " AND CYCLE=" + GetParamSyntax() + "CYCLE" + ";";
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      int filled = dataAdapter.Fill(dataSet);
      if (filled > 0)
      {
          this.Rewind();
          // Same indexing as the other loads: Count minus filled is the first row appended by this
          // query.
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
          result = true;
      }
      param.Clear();
      return result;
  }

  /// <summary>
  /// Fetches at most the rows with the given AUTOID and makes the first appended one current;
  /// returns false and leaves the row set by Rewind when nothing matches.
  /// </summary>
  public virtual bool LoadByAutoID( int ID) 
  {
      bool result = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "AUTOID", ID);     
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.Transaction = GetTransaction();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT * FROM BONUS_DUE WHERE AUTOID= " + GetParamSyntax() + "AUTOID" + ";";
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      int filled = dataAdapter.Fill(dataSet);
      if (filled > 0)
      {
          this.Rewind();
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
          result = true;
      }
      param.Clear();
      return result; 
  }

  /// <summary>
  /// Loads by CAREERID alone, which can return several rows; the current row is the first appended,
  /// and MoveNext reaches the others only after Rewind.
  /// </summary>
  public virtual bool LoadByKey( int CAREERID )
  {

      bool result = false;
      Dictionary<string, object> param = new Dictionary<string, object>();
      param.Add(GetParamSyntax() + "CAREERID", CAREERID);
      IDbCommand cmd = CreateParameters(param);
      cmd.Connection = GetConnection();
      cmd.Transaction = GetTransaction();
      cmd.CommandType = CommandType.Text;
      cmd.CommandText = "SELECT * FROM BONUS_DUE WHERE CAREERID= " + GetParamSyntax() + "CAREERID" + ";";
      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      int filled = dataAdapter.Fill(dataSet);
      if (filled > 0)
      {
          this.Rewind();
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
          result = true;
      }
      param.Clear();
      return result;
  }

  /// <summary>
  /// iSelection picks the UPDATE text in CreateUpdateCommand, where 1 writes five columns and 3
  /// only marks IS_PAYMENT.
  /// </summary>
  public virtual void Save(int iSelection)
  {
      try
      {
          bool bModified = false;
          // Only Modified rows decide whether an UpdateCommand is attached; Added or Deleted rows
          // alone leave it unset.
          if (dataSet.Tables[0].Rows.Count > 0)
          {
              foreach (DataRow dr in dataSet.Tables[0].Rows)
              {
                  switch (dr.RowState)
                  {
                      case DataRowState.Modified:
                          bModified = true;
                          break;
                      default:
                          break;
                  }
              }
          }
          dataAdapter = GetAdapter();
          if (bModified)
          {
              // The command takes its parameter values from the field dictionary, which holds
              // whatever the property setters last wrote.
              dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
              dataAdapter.UpdateCommand.Connection = this.GetConnection();
              dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
          }

          // Update sends the pending changes of every table in the DataSet; afterwards
          // InitializeParam returns the dictionary to defaults, so the setters must be called
          // again before the next Save.
          dataAdapter.Update(dataSet);

          //Remove key values.
          InitializeParam();

      }
      catch (Exception e)
      {
          // Only the inner message is carried into the new exception; its type and stack trace are
          // not kept.
          throw new Exception("Error found with details: \n\t" + e.Message);
      }

  }

  /// <summary>
  /// Returns the connection given to the constructor, otherwise the inherited ActiveConnection.
  /// </summary>
  public IDbConnection GetConnection()
  {
      if (connection != null)
          return connection;
      else
          return ActiveConnection;
  }
  /// <summary>
  /// Null when the parameterless constructor was used, in which case commands run without a
  /// transaction.
  /// </summary>
  public IDbTransaction GetTransaction()
  {
      return transaction;
  }

  /// <summary>
  /// With no current row this does nothing; otherwise DataRow.Delete marks an existing row Deleted
  /// or removes a row that was only Added.
  /// </summary>
  public virtual void DeleteCurrentRow()
  {
      if (currentRow != null)
      {
          currentRow.Delete();
      }
  }

  #endregion

  #region Public Properties

  /// <summary>
  /// Reports Detached when there is no current row; with no table loaded, the Tables[0] lookup
  /// throws before the null check can help.
  /// </summary>
  public DataRowState RowState()
  {
      if ((dataSet.Tables[0] != null) && (currentRow != null))
      {
          return currentRow.RowState;
      }
      else
      {
          return DataRowState.Detached;
      }
  }

  /// <summary>
  /// Counts rows in the default view, which by default leaves out rows marked Deleted; 0 before
  /// anything has been loaded.
  /// </summary>
  public int RowCount
  {
      get
      {
          int result = 0;
          if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
          {
              result = dataSet.Tables[0].DefaultView.Count;
          }

          return result;
      }
  }

  #endregion

  #region Enumeration


  /// <summary>
  /// Walks DefaultView rather than Rows, so rows marked Deleted are skipped; on an empty view the
  /// current row stays null.
  /// </summary>
  public void Rewind()
  {
      this.currentRow = null;
      this.enumerator = null;
      if (dataSet.Tables[0] != null)
      {
          if (dataSet.Tables[0].DefaultView.Count > 0)
          {
              // The enumerator is kept in a field so MoveNext can carry on from the row chosen
              // here.
              enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
              enumerator.MoveNext();
              DataRowView drView = (enumerator.Current as DataRowView);
              currentRow = drView.Row;
          }
      }
  }

  /// <summary>
  /// Use as Rewind, read the row, then repeat while MoveNext is true; at the end it returns false
  /// and the last row stays current.
  /// </summary>
  public bool MoveNext()
  {
      bool result = false;
      if ((enumerator != null) && enumerator.MoveNext())
      {
          DataRowView drView = (enumerator.Current as DataRowView);
          currentRow = drView.Row;
          result = true;
      }
      return result;
  }

  #endregion

  #region protected
   
  /// <summary>
  /// DataSet.Clear drops the rows but keeps the schema, so this returns true only when table 0
  /// exists and is now empty, and false if nothing was ever loaded.
  /// </summary>
  public bool ClearDataSet()
  {
      bool result = false;
      dataSet.Clear();
      if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0)) 
          result = true;
      return result;
  }


  /// <summary>
  /// Gives callers the live DataSet, so changes made through it are sent by the next Save.
  /// </summary>
  public DataSet GetDataSet
  {
      get { return dataSet; }
  }

  /// <summary>
  /// Selection 1 or 3 sets the SQL; any other value keeps whatever text CreateParameters produced.
  /// All thirteen entries become parameters even though each text uses only some of them.
  /// </summary>
  protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int Selection)
  {
      IDbCommand cmd = CreateParameters(param);
      cmd.CommandType = CommandType.Text;
      if (Selection == 1)
      {
          // The text spells its parameters with a literal @ prefix, so they line up with the
          // created parameters only when GetParamSyntax returns "@".
          cmd.CommandText = "UPDATE BONUS_DUE " + System.Environment.NewLine +
                     " SET    CAREERID=@CAREERID,[IS_PAYMENT]=@IS_PAYMENT,BONUS_DUE_AMT=@BONUS_DUE_AMT, " + System.Environment.NewLine +
                     "  TOTAL_WAGE=@TOTAL_WAGE,WORK_PAID_PERIOD=@WORK_PAID_PERIOD WHERE AUTOID=@AUTOID";
      }
    
      if (Selection == 3)
      {
          // Writes the constant 'P' into IS_PAYMENT, so AUTOID is the only parameter this text
          // reads.
          cmd.CommandText = "UPDATE BONUS_DUE " + System.Environment.NewLine +
                     " SET    [IS_PAYMENT]='P' WHERE AUTOID=@AUTOID";
      }
      return cmd;
  }
  #endregion





    #region Column Names

    /// <summary>
    /// Column name constants for indexing rows from GetDataSet without typing the names out.
    /// </summary>
    public class ColumnNames
    {
        public const string AUTOID = "AUTOID";
        public const string EMP_NO = "EMP_NO";
        public const string WORK_PAID_PERIOD = "WORK_PAID_PERIOD";
        public const string TOTAL_WAGE = "TOTAL_WAGE";
        public const string BONUS_DUE_AMT = "BONUS_DUE_AMT";
        public const string IS_PAYMENT = "IS_PAYMENT";
        public const string PERIOD = "PERIOD";
        public const string CYCLE = "CYCLE";
        public const string BONUS_CODE = "BONUS_CODE";
        public const string CAREERID = "CAREERID";
        public const string NEXT_AWS_DATE = "NEXT_AWS_DATE";
        public const string AWS_DATE = "AWS_DATE";
        public const string IS_CONFIRMED = "IS_CONFIRMED";
    }

    #endregion

    #region ________Class Property Declarations________

          /// <summary>
          /// Each getter casts the current row's column and returns a default on any failure,
          /// whether the row is null, the value is DBNull or the type differs.
          /// </summary>
          public virtual int AUTOID
          {
              get
              {
                  try
                  {
                    return (int)currentRow["AUTOID"];
                  }
                  catch
                  {
                      return 0;
                  }
              }
              set
              {
                    // The setter has no such guard: with no current row it throws, and writing to
                    // an unchanged row marks it Modified for Save to find.
                    currentRow["AUTOID"] = value;
                    // Mirroring the value into param is what lets Save's UPDATE see it.
                    param[GetParamSyntax() + "AUTOID"] = value;
              }
          }

          public virtual string PERIOD
          {
              get
              {
                  try
                  {
                    return (string)currentRow["PERIOD"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["PERIOD"] = value;
                    param[GetParamSyntax() + "PERIOD"] = value;
              }
          }

          public virtual string CYCLE
          {
              get
              {
                  try
                  {
                    return (string)currentRow["CYCLE"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["CYCLE"] = value;
                    param[GetParamSyntax() + "CYCLE"] = value;
              }
          }

          public virtual string EMP_NO
          {
              get
              {
                  try
                  {
                    return (string)currentRow["EMP_NO"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["EMP_NO"] = value;
                    param[GetParamSyntax() + "EMP_NO"] = value;
              }
          }

          public virtual int WORK_PAID_PERIOD
          {
              get
              {
                  try
                  {
                    return (int)currentRow["WORK_PAID_PERIOD"];
                  }
                  catch
                  {
                      return 0;
                  }
              }
              set
              {
                    currentRow["WORK_PAID_PERIOD"] = value;
                    param[GetParamSyntax() + "WORK_PAID_PERIOD"] = value;
              }
          }

          /// <summary>
          /// A direct unboxing cast, so a database value of another numeric type falls into the
          /// catch and reads as 0.
          /// </summary>
          public virtual decimal TOTAL_WAGE
          {
              get
              {
                  try
                  {
                    return (decimal)currentRow["TOTAL_WAGE"];
                  }
                  catch
                  {
                      return 0;
                  }
              }
              set
              {
                    currentRow["TOTAL_WAGE"] = value;
                    param[GetParamSyntax() + "TOTAL_WAGE"] = value;
              }
          }

          public virtual decimal BONUS_DUE_AMT
          {
              get
              {
                  try
                  {
                    return (decimal)currentRow["BONUS_DUE_AMT"];
                  }
                  catch
                  {
                      return 0;
                  }
              }
              set
              {
                    currentRow["BONUS_DUE_AMT"] = value;
                    param[GetParamSyntax() + "BONUS_DUE_AMT"] = value;
              }
          }

          public virtual string IS_PAYMENT
          {
              get
              {
                  try
                  {
                    return (string)currentRow["IS_PAYMENT"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["IS_PAYMENT"] = value;
                    param[GetParamSyntax() + "IS_PAYMENT"] = value;
              }
          }

          public virtual string BONUS_CODE
          {
              get
              {
                  try
                  {
                    return (string)currentRow["BONUS_CODE"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["BONUS_CODE"] = value;
                    param[GetParamSyntax() + "BONUS_CODE"] = value;
              }
          }

          public virtual int CAREERID
          {
              get
              {
                  try
                  {
                    return (int)currentRow["CAREERID"];
                  }
                  catch
                  {
                      return 0;
                  }
              }
              set
              {
                    currentRow["CAREERID"] = value;
                    param[GetParamSyntax() + "CAREERID"] = value;
              }
          }

          public virtual DateTime NEXT_AWS_DATE
          {
              get
              {
                  try
                  {
                    return (DateTime)currentRow["NEXT_AWS_DATE"];
                  }
                  catch
                  {
                      // The same fallback date InitializeParam stores, so it reads as a missing
                      // date.
                      return System.DateTime.Parse("01/01/1900");
                  }
              }
              set
              {
                    currentRow["NEXT_AWS_DATE"] = value;
                    param[GetParamSyntax() + "NEXT_AWS_DATE"] = value;
              }
          }

          public virtual DateTime AWS_DATE
          {
              get
              {
                  try
                  {
                    return (DateTime)currentRow["AWS_DATE"];
                  }
                  catch
                  {
                      return System.DateTime.Parse("01/01/1900");
                  }
              }
              set
              {
                    currentRow["AWS_DATE"] = value;
                    param[GetParamSyntax() + "AWS_DATE"] = value;
              }
          }

          public virtual string IS_CONFIRMED
          {
              get
              {
                  try
                  {
                    return (string)currentRow["IS_CONFIRMED"];
                  }
                  catch
                  {
                      return "";
                  }
              }
              set
              {
                    currentRow["IS_CONFIRMED"] = value;
                    param[GetParamSyntax() + "IS_CONFIRMED"] = value;
              }
          }

  #endregion

  #region Private Variable Declarations

    /// <summary>
    /// Set only by the constructors and read through GetTransaction for every command.
    /// </summary>
    private IDbTransaction transaction;
    private IDbDataAdapter dataAdapter = null;
    private IDbConnection connection = null;

  /// <summary>
  /// The WHERE clause is always false, so this query returns only the table schema, which AddNew
  /// uses.
  /// </summary>
  private string SelectSQL = "SELECT * FROM BONUS_DUE WHERE 1=0";
  /// <summary>
  /// The row that the properties read and write; the load methods, AddNew, Rewind and MoveNext move
  /// it.
  /// </summary>
  private DataRow currentRow = null;
  /// <summary>
  /// Points into DefaultView; a later load or Clear changes the view, so Rewind should be called
  /// before walking again.
  /// </summary>
  private System.Collections.IEnumerator enumerator = null;
  /// <summary>
  /// One DataSet for the life of the instance; each load adds rows to the same table 0.
  /// </summary>
  protected DataSet dataSet = new DataSet();
  /// <summary>
  /// Holds the current value of every column for building commands, filled by the setters and reset
  /// by InitializeParam.
  /// </summary>
  public Dictionary<string, object> param = new Dictionary<string, object>();


  #endregion

}
}
