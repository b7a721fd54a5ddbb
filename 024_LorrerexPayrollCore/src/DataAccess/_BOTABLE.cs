/*
 * Wraps the BOTABLE table in a disconnected row cursor. Rows are loaded or added into one held
 * DataSet, then read and written through one typed property per column on a current row, and
 * finally written back with a single adapter update. A load (LoadAll or either LoadByKey) or
 * AddNew has to come first, because most members index table 0 of the dataset and the setters
 * write into the current row. Rewind and MoveNext walk table 0's default view, moving the current
 * row as they go. Save builds only the insert, update or delete commands that the row states call
 * for, runs them on the connection and transaction chosen by GetConnection and GetTransaction, and
 * then resets the param dictionary to defaults.
 */
using Lorrerex.PayrollCore.Connection;
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;

namespace Lorrerex.PayrollCore.DataAccess
{
public class _BOTABLE : myDBConnect
{
    /// <summary>
    /// Optional. When it is null, each command runs with its Transaction set to null. The two
    /// transaction constructors set it.
    /// </summary>
    public IDbTransaction transaction;
    /// <summary>
    /// AddNew, LoadByKey and Save each replace it, so after one of those calls it holds the adapter
    /// that call used.
    /// </summary>
    public IDbDataAdapter dataAdapter;
    /// <summary>
    /// When this is set, GetConnection returns it in place of the inherited ActiveConnection.
    /// </summary>
    public IDbConnection connection;
    /// <summary>
    /// WHERE 1=0 matches no row, so filling with it gives AddNew the table's columns and no data.
    /// That is enough to create table 0 and call NewRow on it.
    /// </summary>
    private string SelectSQL = "SELECT * FROM BOTABLE WHERE 1=0";

    /// <summary>
    /// The SQL text and the properties below spell these same names as literals, so renaming a
    /// column means changing both.
    /// </summary>
    public class ColumnNames 
    {
        public const string ID = "ID";
        public const string CODE = "CODE";
        public const string YEAR = "YEAR";
        public const string MONTH = "MONTH";
        public const string FACTOR = "FACTOR";
        public const string BONUS_PAYMENT = "BONUS_PAYMENT";
        public const string BONUS_AMT = "BONUS_AMT";
        public const string NPUP = "NPUP";
        public const string BONUS_PERIOD = "BONUS_PERIOD";
        public const string BONUS_CALC_MTH = "BONUS_CALC_MTH";
        public const string CLDR_PRD_MTH = "CLDR_PRD_MTH";
        public const string MONTH2 = "MONTH2";
        public const string YEAR2 = "YEAR2";
        public const string VARBONUS1 = "VARBONUS1";
        public const string VARBONUS2 = "VARBONUS2";
        public const string HIRED_BEFORE = "HIRED_BEFORE";
        public const string TERMINATE_AFTER = "TERMINATE_AFTER";
        public const string ROUNDING = "ROUNDING";
        public const string ALLOWNPL = "ALLOWNPL";
        public const string CONFIRM_DUE = "CONFIRM_DUE";
        public const string UNIONTABLE = "UNIONTABLE";
        public const string AWS_INDICATOR = "AWS_INDICATOR";
        public const string EXCLUDE_NPL = "EXCLUDE_NPL";
        public const string EXCLUDE_ABS = "EXCLUDE_ABS";
        public const string EXCLUDE_ANN = "EXCLUDE_ANN";
        public const string EXCLUDE_SICK = "EXCLUDE_SICK";
        public const string UNION_TALBE = "UNION_TALBE";
        public const string BONUSCODE = "BONUSCODE";
        public const string UNIONCODE = "UNIONCODE";
    }

    /// <summary>
    /// This is the row the typed properties work on. While it is null, the getters return defaults
    /// and the setters throw before param is touched.
    /// </summary>
    private DataRow  currentRow = null;
    /// <summary>
    /// Only Rewind sets this, so MoveNext returns false until Rewind has found at least one row.
    /// </summary>
    private System.Collections.IEnumerator  enumerator = null;
    /// <summary>
    /// Every load appends into this one dataset, and every member reads only table 0.
    /// </summary>
    protected DataSet dataSet = new DataSet();
    /// <summary>
    /// Each key is GetParamSyntax() plus a column name, and Save hands the dictionary to the
    /// command builders.
    /// </summary>
    public Dictionary<string, object> param = new Dictionary<string, object>();

	public _BOTABLE()
    {
        // Registers each of the 29 column keys once with a null value, and InitializeParam later
        // gives them typed values. A second Add of the same key would throw.
        param.Add(GetParamSyntax() + "ID", null);
        param.Add(GetParamSyntax() + "CODE", null);
        param.Add(GetParamSyntax() + "YEAR", null);
        param.Add(GetParamSyntax() + "MONTH", null);
        param.Add(GetParamSyntax() + "FACTOR", null);
        param.Add(GetParamSyntax() + "BONUS_PAYMENT", null);
        param.Add(GetParamSyntax() + "BONUS_AMT", null);
        param.Add(GetParamSyntax() + "NPUP", null);
        param.Add(GetParamSyntax() + "BONUS_PERIOD", null);
        param.Add(GetParamSyntax() + "BONUS_CALC_MTH", null);
        param.Add(GetParamSyntax() + "CLDR_PRD_MTH", null);
        param.Add(GetParamSyntax() + "MONTH2", null);
        param.Add(GetParamSyntax() + "YEAR2", null);
        param.Add(GetParamSyntax() + "VARBONUS1", null);
        param.Add(GetParamSyntax() + "VARBONUS2", null);
        param.Add(GetParamSyntax() + "HIRED_BEFORE", null);
        param.Add(GetParamSyntax() + "TERMINATE_AFTER", null);
        param.Add(GetParamSyntax() + "ROUNDING", null);
        param.Add(GetParamSyntax() + "ALLOWNPL", null);
        param.Add(GetParamSyntax() + "CONFIRM_DUE", null);
        param.Add(GetParamSyntax() + "UNIONTABLE", null);
        param.Add(GetParamSyntax() + "AWS_INDICATOR", null);
        param.Add(GetParamSyntax() + "EXCLUDE_NPL", null);
        param.Add(GetParamSyntax() + "EXCLUDE_ABS", null);
        param.Add(GetParamSyntax() + "EXCLUDE_ANN", null);
        param.Add(GetParamSyntax() + "EXCLUDE_SICK", null);
        param.Add(GetParamSyntax() + "UNION_TALBE", null);
        param.Add(GetParamSyntax() + "BONUSCODE", null);
        param.Add(GetParamSyntax() + "UNIONCODE", null);
	}

    /// <summary>
    /// Chains to the parameterless constructor so the param keys exist. The connection stays null,
    /// so GetConnection falls back to ActiveConnection.
    /// </summary>
    public _BOTABLE(IDbTransaction transaction) : this() 
    {
        this.transaction = transaction; 
    }

    /// <summary>
    /// AddNew, the loads and Save all pick up these two objects through GetConnection and
    /// GetTransaction.
    /// </summary>
    public _BOTABLE(IDbConnection connection, IDbTransaction transaction) : this() 
    {
        this.transaction = transaction; this.connection = connection;
    }

	public virtual void InitializeParam()
	{
        // Resets each key to a non-null value by type: 0 for numbers, an empty string for text,
        // and one fixed parsed date for the two date columns. Save calls this only after Update
        // succeeds.
        param[GetParamSyntax() + "ID"] = 0;
        param[GetParamSyntax() + "CODE"] = "";
        param[GetParamSyntax() + "YEAR"] = 0;
        param[GetParamSyntax() + "MONTH"] = 0;
        param[GetParamSyntax() + "FACTOR"] = 0;
        param[GetParamSyntax() + "BONUS_PAYMENT"] = 0;
        param[GetParamSyntax() + "BONUS_AMT"] = 0;
        param[GetParamSyntax() + "NPUP"] = 0;
        param[GetParamSyntax() + "BONUS_PERIOD"] = 0;
        param[GetParamSyntax() + "BONUS_CALC_MTH"] = 0;
        param[GetParamSyntax() + "CLDR_PRD_MTH"] = 0;
        param[GetParamSyntax() + "MONTH2"] = 0;
        param[GetParamSyntax() + "YEAR2"] = 0;
        param[GetParamSyntax() + "VARBONUS1"] = "";
        param[GetParamSyntax() + "VARBONUS2"] = "";
        // DateTime.Parse uses the current culture, but because day and month are both 01,
        // month-first and day-first formats give the same date.
        param[GetParamSyntax() + "HIRED_BEFORE"] = DateTime.Parse("01/01/1900");
        param[GetParamSyntax() + "TERMINATE_AFTER"] = DateTime.Parse("01/01/1900");
        param[GetParamSyntax() + "ROUNDING"] = 0;
        param[GetParamSyntax() + "ALLOWNPL"] = 0;
        param[GetParamSyntax() + "CONFIRM_DUE"] = "";
        param[GetParamSyntax() + "UNIONTABLE"] = "";
        param[GetParamSyntax() + "AWS_INDICATOR"] = "";
        param[GetParamSyntax() + "EXCLUDE_NPL"] = "";
        param[GetParamSyntax() + "EXCLUDE_ABS"] = "";
        param[GetParamSyntax() + "EXCLUDE_ANN"] = "";
        param[GetParamSyntax() + "EXCLUDE_SICK"] = "";
        param[GetParamSyntax() + "UNION_TALBE"] = "";
        param[GetParamSyntax() + "BONUSCODE"] = "";
        param[GetParamSyntax() + "UNIONCODE"] = "";
	}

    public virtual void AddNew()
    {
        // The schema is fetched only when the dataset has no table yet. After any load or an
        // earlier AddNew, the new row goes into the existing table 0.
        if (dataSet.Tables.Count == 0 )
        {
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = System.Data.CommandType.Text;
	        cmd.Transaction = GetTransaction();

            cmd.CommandText = SelectSQL;
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Filling with the no-row query creates table 0 with BOTABLE's columns and leaves it
            // empty.
            dataAdapter.Fill(dataSet);
        }
        // The new row has state Added and becomes the current row, so the setters called next fill
        // it and Save sends it with the insert command. For example, after LoadAll of 3 rows, one
        // AddNew makes RowCount 4.
        currentRow = dataSet.Tables[0].NewRow();
        dataSet.Tables[0].Rows.Add(currentRow);
    }

    public virtual Boolean LoadAll()
    {
        bool success = false;
	    // The adapter is created with its own connect string, but the next two lines replace its
	    // connection and transaction with this instance's.
	    IDbDataAdapter da = GetAdapter("SELECT * FROM BOTABLE;", this.GetConnectString);
	    da.SelectCommand.Transaction = this.GetTransaction();
	    da.SelectCommand.Connection = this.GetConnection();
	    // Fill adds to the rows already held rather than clearing them first.
	    da.Fill(dataSet);
	    // Table 0 exists after the fill even when BOTABLE has no rows, so this count alone decides
	    // success.
	    if(dataSet.Tables[0].Rows.Count > 0) 
	    {
            currentRow = dataSet.Tables[0].Rows[0];
            success = true;
	    }
	    // Rewind points the cursor at the first row of the default view and starts the enumerator,
	    // so MoveNext can walk the remaining rows.
	    this.Rewind();
	    return success;
    }

    public virtual Boolean LoadByKey(System.Int32 ID)
    {
        bool success = false;
	    Dictionary<string, object> p = new Dictionary<string, object>();
        // The value goes in as a parameter whose name matches the ID placeholder in the command
        // text below.
        p.Add(this.GetParamSyntax() + "ID", ID);
	    IDbCommand cmd = this.CreateParameters(p);
	    cmd.Connection = this.GetConnection();
	    cmd.Transaction = this.GetTransaction();
	    cmd.CommandType = System.Data.CommandType.Text;
	    cmd.CommandText = "SELECT * FROM BOTABLE WHERE ID = " + GetParamSyntax() + "ID;";
        dataAdapter = this.GetAdapter();
        dataAdapter.SelectCommand = cmd;
        // Fill appends to table 0, so success counts any row held, including rows from earlier
        // loads, and currentRow becomes table 0's first row. Unlike LoadAll, this method doesn't
        // call Rewind, so the enumerator isn't reset.
        dataAdapter.Fill(dataSet);
        if (dataSet.Tables[0].Rows.Count > 0 )
        {
            currentRow = dataSet.Tables[0].Rows[0];
            success = true;
        }
        p.Clear();
        return success;    
    }
    /// <summary>
    /// Same flow as the ID lookup, but CODE, YEAR and MONTH must all match. If several rows match,
    /// all of them are added and the first held row becomes current.
    /// </summary>
    public virtual Boolean LoadByKey(System.String CODE, System.Int32 YEAR, System.Int32 MONTH)
    {
        bool success = false;
	    Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add(this.GetParamSyntax() + "CODE", CODE);
        p.Add(this.GetParamSyntax() + "YEAR", YEAR);
        p.Add(this.GetParamSyntax() + "MONTH", MONTH);
	    IDbCommand cmd = this.CreateParameters(p);
	    cmd.Connection = this.GetConnection();
	    cmd.Transaction = this.GetTransaction();
	    cmd.CommandType = System.Data.CommandType.Text;
	    cmd.CommandText = "SELECT * FROM BOTABLE WHERE CODE = " + GetParamSyntax() + "CODE AND YEAR = " + GetParamSyntax() + "YEAR AND MONTH = " + GetParamSyntax() + "MONTH;";
        dataAdapter = this.GetAdapter();
        dataAdapter.SelectCommand = cmd;
        dataAdapter.Fill(dataSet);
        if (dataSet.Tables[0].Rows.Count > 0 )
        {
            currentRow = dataSet.Tables[0].Rows[0];
            success = true;
        }
        p.Clear();
        return success;    
    }

    /// <summary>
    /// Pushes every pending row change in the held dataset to BOTABLE in one adapter update. The
    /// insert, update and delete commands bind each parameter to its matching column, so values
    /// are taken from each row. The property setters also keep param in step with the current row.
    /// </summary>
    public virtual void Save()
    {
        // These flags record which row states occur in table 0, so the adapter gets only the
        // commands it will use.
        bool added = false;
        bool modified = false;
        bool deleted = false;

        try
        {
            // Table 0 must already exist. Without it, this index throws and the catch below
            // rethrows the error wrapped.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // This loop variable shadows the currentRow field, so the scan leaves the cursor
                // where it was.
                foreach (DataRow currentRow in dataSet.Tables[0].Rows)
                {
                    switch (currentRow.RowState)
                    {
                        case DataRowState.Added:
                            added = true;
                            break;
                        case DataRowState.Modified:
                            modified = true;
                            break;
                        case DataRowState.Deleted:
                            deleted = true;
                            break;
                    }
                }
            }
            // Commands are set only for the states found. If one row was modified and none added
            // or deleted, the adapter gets just an UpdateCommand.
            dataAdapter = this.GetAdapter();
            if (added)
            {
                dataAdapter.InsertCommand = CreateInsertCommand(param);
                // An Added row has only a Current version, so the insert binds to that.
                BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                dataAdapter.InsertCommand.Connection = GetConnection();
                dataAdapter.InsertCommand.Transaction = GetTransaction();
            }
            if (modified)
            {
                dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                dataAdapter.UpdateCommand.Connection = GetConnection();
                dataAdapter.UpdateCommand.Transaction = GetTransaction();
            }
            if (deleted)
            {
                dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                // A Deleted row keeps no Current version, so the delete has to read its ID from
                // the Original version that was loaded.
                BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                dataAdapter.DeleteCommand.Connection = GetConnection();
                dataAdapter.DeleteCommand.Transaction = GetTransaction();
            }
            // Update runs the matching command for each changed row and then accepts the changes.
            // Rows return to Unchanged, and deleted rows leave the table.
            dataAdapter.Update(dataSet);
            // This line is reached only when Update didn't throw, so if saving fails, param keeps
            // the last values that were set.
            InitializeParam();
        }
        catch(Exception ex)
        {
            // Callers get a plain Exception whose message carries the original message text; the
            // original exception isn't attached as the inner exception.
            throw new Exception("Error found with details: \n\t" + ex.Message);
        }
    }

    public IDbConnection GetConnection()
    {
        // Prefers the connection given to the constructor, and otherwise uses the inherited
        // ActiveConnection.
        if (connection != null) return connection; else return ActiveConnection;
    }

    public IDbTransaction GetTransaction()
    {
        // Null when the instance was built with the parameterless constructor.
        return transaction;
    }

    public virtual void DeleteCurrentRow()
    {
        // On an Added row, Delete removes the row from the table at once, so Save sends nothing
        // for it. On a loaded row, Delete marks it Deleted and Save sends the delete command. In
        // both cases currentRow still points at the row.
        if (currentRow != null)
        {
            currentRow.Delete();
        }
    }

    public DataRowState RowState()
    {
        // Table 0 must exist because it is looked up by index. With no current row this returns
        // Detached, the same state an Added row reaches once it has been deleted.
        if (dataSet.Tables[0] != null && currentRow != null)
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
            // The default view hides Deleted rows, so loading 3 rows and deleting one gives 2.
            // While the dataset has no table, the count is 0.
            int count = 0;
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
            {
                count = dataSet.Tables[0].DefaultView.Count;
            }
            return count;            
        }
    }

    public void Rewind()
    {
        // Rewind followed by MoveNext visits each view row once. With 3 rows, Rewind sits on row
        // 1, MoveNext returns true for rows 2 and 3, and then returns false. An empty view leaves
        // both fields null.
        currentRow = null;
        enumerator = null;
        if (dataSet.Tables[0] != null)
        {
            if (dataSet.Tables[0].DefaultView.Count > 0)
            {
                enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                // The enumerator is advanced once here, so the first MoveNext lands on the second
                // row.
                enumerator.MoveNext();
                DataRowView dataRow = enumerator.Current as DataRowView;
                currentRow = dataRow.Row;
            }
        }
    }

    public bool MoveNext()
    {
        bool result = false;
        // Returns false when Rewind hasn't run or found no rows. After a false return, currentRow
        // stays on the last row visited.
        if (enumerator != null && enumerator.MoveNext())
        {
            DataRowView dataRow = enumerator.Current as DataRowView;
            currentRow = dataRow.Row;
            result = true;
        }
        return result;
    }

    public bool ClearDataSet()
    {
        bool b = false;
        // Clear empties every table but keeps its columns, so a later AddNew won't fetch the
        // schema again. currentRow and the enumerator are not reset here.
        dataSet.Clear();
        // True only when table 0 exists and is now empty. With no table at all, the result is
        // false.
        if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
            b = true;
        return b;
    }

    /// <summary>
    /// Returns the dataset held by the object.
    /// </summary>
    public DataSet GetDataSet
    {
        get
        {
            return dataSet;
        }
        // The setter discards any value, so the held dataset can't be replaced through this
        // property.
        set { }
    }

    protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
    {
        // The parameters come from the dictionary passed in, and Save binds them to table columns
        // afterwards.
        IDbCommand cmd = this.CreateParameters(param);

        cmd.CommandType = System.Data.CommandType.Text;
        // ID is left out of the column list, so no ID value is sent on insert. The 28 placeholders
        // follow the same order as the columns.
        cmd.CommandText = "INSERT INTO BOTABLE" +  
            "(CODE, YEAR, MONTH, FACTOR, BONUS_PAYMENT, BONUS_AMT, NPUP, BONUS_PERIOD, BONUS_CALC_MTH, CLDR_PRD_MTH, MONTH2, YEAR2, VARBONUS1, VARBONUS2, HIRED_BEFORE, TERMINATE_AFTER, ROUNDING, ALLOWNPL, CONFIRM_DUE, UNIONTABLE, AWS_INDICATOR, EXCLUDE_NPL, EXCLUDE_ABS, EXCLUDE_ANN, EXCLUDE_SICK, UNION_TALBE, BONUSCODE, UNIONCODE) " +  
                         "VALUES (" + GetParamSyntax() + "CODE, " + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "MONTH, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "BONUS_PAYMENT, " + GetParamSyntax() + "BONUS_AMT, " + GetParamSyntax() + "NPUP, " + GetParamSyntax() + "BONUS_PERIOD, " + GetParamSyntax() + "BONUS_CALC_MTH, " + GetParamSyntax() + "CLDR_PRD_MTH, " + GetParamSyntax() + "MONTH2, " + GetParamSyntax() + "YEAR2, " + GetParamSyntax() + "VARBONUS1, " + GetParamSyntax() + "VARBONUS2, " + GetParamSyntax() + "HIRED_BEFORE, " + GetParamSyntax() + "TERMINATE_AFTER, " + GetParamSyntax() + "ROUNDING, " + GetParamSyntax() + "ALLOWNPL, " + GetParamSyntax() + "CONFIRM_DUE, " + GetParamSyntax() + "UNIONTABLE, " + GetParamSyntax() + "AWS_INDICATOR, " + GetParamSyntax() + "EXCLUDE_NPL, " + GetParamSyntax() + "EXCLUDE_ABS, " + GetParamSyntax() + "EXCLUDE_ANN, " + GetParamSyntax() + "EXCLUDE_SICK, " + GetParamSyntax() + "UNION_TALBE, " + GetParamSyntax() + "BONUSCODE, " + GetParamSyntax() + "UNIONCODE);"; 
        return cmd;
    }

    protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
    {
        IDbCommand cmd = this.CreateParameters(param);

		cmd.CommandType = System.Data.CommandType.Text;
		// Every column is overwritten from the row's values. The row is chosen by the ID parameter.
		cmd.CommandText = "UPDATE BOTABLE SET " + "CODE=" + GetParamSyntax() + "CODE, YEAR=" + GetParamSyntax() + "YEAR, MONTH=" + GetParamSyntax() + "MONTH, FACTOR=" + GetParamSyntax() + "FACTOR, BONUS_PAYMENT=" + GetParamSyntax() + "BONUS_PAYMENT, BONUS_AMT=" + GetParamSyntax() + "BONUS_AMT, NPUP=" + GetParamSyntax() + "NPUP, BONUS_PERIOD=" + GetParamSyntax() + "BONUS_PERIOD, BONUS_CALC_MTH=" + GetParamSyntax() + "BONUS_CALC_MTH, CLDR_PRD_MTH=" + GetParamSyntax() + "CLDR_PRD_MTH, MONTH2=" + GetParamSyntax() + "MONTH2, YEAR2=" + GetParamSyntax() + "YEAR2, VARBONUS1=" + GetParamSyntax() + "VARBONUS1, VARBONUS2=" + GetParamSyntax() + "VARBONUS2, HIRED_BEFORE=" + GetParamSyntax() + "HIRED_BEFORE, TERMINATE_AFTER=" + GetParamSyntax() + "TERMINATE_AFTER, ROUNDING=" + GetParamSyntax() + "ROUNDING, ALLOWNPL=" + GetParamSyntax() + "ALLOWNPL, CONFIRM_DUE=" + GetParamSyntax() + "CONFIRM_DUE, UNIONTABLE=" + GetParamSyntax() + "UNIONTABLE, AWS_INDICATOR=" + GetParamSyntax() + "AWS_INDICATOR, EXCLUDE_NPL=" + GetParamSyntax() + "EXCLUDE_NPL, EXCLUDE_ABS=" + GetParamSyntax() + "EXCLUDE_ABS, EXCLUDE_ANN=" + GetParamSyntax() + "EXCLUDE_ANN, EXCLUDE_SICK=" + GetParamSyntax() + "EXCLUDE_SICK, UNION_TALBE=" + GetParamSyntax() + "UNION_TALBE, BONUSCODE=" + GetParamSyntax() + "BONUSCODE, UNIONCODE=" + GetParamSyntax() + "UNIONCODE WHERE ID=" + GetParamSyntax() + "ID;"; 
        return cmd;
    }
    
    protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
    {
        IDbCommand cmd = this.CreateParameters(param);

        cmd.CommandType = System.Data.CommandType.Text;
		// Only ID picks the row to delete, and Save binds it to the row's Original version.
		cmd.CommandText = "DELETE FROM BOTABLE WHERE ID=" + GetParamSyntax() + "ID;";
        return cmd;
    }
    
	/// <summary>
	/// Read-only, which fits the insert sending no ID. Any failure in the read yields 0, such as no
	/// current row, a DBNull value, or a stored type other than Int32, because unboxing needs the
	/// exact type.
	/// </summary>
	public virtual System.Int32 ID 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["ID"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
	} 

	public virtual System.String CODE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["CODE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		// Writes the row first and param second. With no current row, the first line throws and
		// param keeps its old value. A null written here reads back as an empty string, because
		// casting the stored DBNull fails.
		set 
		{ 
			currentRow["CODE"] = value;
			param[GetParamSyntax() + "CODE"] = value;
		}
	} 

	public virtual System.Int32 YEAR 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["YEAR"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["YEAR"] = value;
			param[GetParamSyntax() + "YEAR"] = value;
		}
	} 

	public virtual System.Int32 MONTH 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["MONTH"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["MONTH"] = value;
			param[GetParamSyntax() + "MONTH"] = value;
		}
	} 

	/// <summary>
	/// Unboxing to Double needs the column to hold a Double. Any other stored numeric type throws
	/// here and reads as 0.
	/// </summary>
	public virtual System.Double FACTOR 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Double)currentRow["FACTOR"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			// InitializeParam puts an int 0 in this param slot, while this setter stores a double.
			currentRow["FACTOR"] = value;
			param[GetParamSyntax() + "FACTOR"] = value;
		}
	} 

	public virtual System.Int32 BONUS_PAYMENT 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["BONUS_PAYMENT"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["BONUS_PAYMENT"] = value;
			param[GetParamSyntax() + "BONUS_PAYMENT"] = value;
		}
	} 

	public virtual System.Double BONUS_AMT 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Double)currentRow["BONUS_AMT"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["BONUS_AMT"] = value;
			param[GetParamSyntax() + "BONUS_AMT"] = value;
		}
	} 

	public virtual System.Int32 NPUP 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["NPUP"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["NPUP"] = value;
			param[GetParamSyntax() + "NPUP"] = value;
		}
	} 

	public virtual System.Int32 BONUS_PERIOD 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["BONUS_PERIOD"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["BONUS_PERIOD"] = value;
			param[GetParamSyntax() + "BONUS_PERIOD"] = value;
		}
	} 

	public virtual System.Int32 BONUS_CALC_MTH 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["BONUS_CALC_MTH"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["BONUS_CALC_MTH"] = value;
			param[GetParamSyntax() + "BONUS_CALC_MTH"] = value;
		}
	} 

	public virtual System.Int32 CLDR_PRD_MTH 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["CLDR_PRD_MTH"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["CLDR_PRD_MTH"] = value;
			param[GetParamSyntax() + "CLDR_PRD_MTH"] = value;
		}
	} 

	public virtual System.Int32 MONTH2 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["MONTH2"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["MONTH2"] = value;
			param[GetParamSyntax() + "MONTH2"] = value;
		}
	} 

	public virtual System.Int32 YEAR2 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["YEAR2"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["YEAR2"] = value;
			param[GetParamSyntax() + "YEAR2"] = value;
		}
	} 

	public virtual System.String VARBONUS1 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["VARBONUS1"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["VARBONUS1"] = value;
			param[GetParamSyntax() + "VARBONUS1"] = value;
		}
	} 

	public virtual System.String VARBONUS2 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["VARBONUS2"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["VARBONUS2"] = value;
			param[GetParamSyntax() + "VARBONUS2"] = value;
		}
	} 

	/// <summary>
	/// A null or missing value reads back as the same fixed date that InitializeParam uses, so a
	/// stored value of that date looks the same as an empty one.
	/// </summary>
	public virtual System.DateTime HIRED_BEFORE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.DateTime)currentRow["HIRED_BEFORE"];
			} 
			catch 
			{ 
				return DateTime.Parse("01/01/1900");
			} 
		}
		set 
		{ 
			currentRow["HIRED_BEFORE"] = value;
			param[GetParamSyntax() + "HIRED_BEFORE"] = value;
		}
	} 

	public virtual System.DateTime TERMINATE_AFTER 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.DateTime)currentRow["TERMINATE_AFTER"];
			} 
			catch 
			{ 
				return DateTime.Parse("01/01/1900");
			} 
		}
		set 
		{ 
			currentRow["TERMINATE_AFTER"] = value;
			param[GetParamSyntax() + "TERMINATE_AFTER"] = value;
		}
	} 

	public virtual System.Int32 ROUNDING 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["ROUNDING"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["ROUNDING"] = value;
			param[GetParamSyntax() + "ROUNDING"] = value;
		}
	} 

	public virtual System.Int32 ALLOWNPL 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.Int32)currentRow["ALLOWNPL"];
			} 
			catch 
			{ 
				return 0; 
			} 
		}
		set 
		{ 
			currentRow["ALLOWNPL"] = value;
			param[GetParamSyntax() + "ALLOWNPL"] = value;
		}
	} 

	public virtual System.String CONFIRM_DUE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["CONFIRM_DUE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["CONFIRM_DUE"] = value;
			param[GetParamSyntax() + "CONFIRM_DUE"] = value;
		}
	} 

	public virtual System.String UNIONTABLE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["UNIONTABLE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["UNIONTABLE"] = value;
			param[GetParamSyntax() + "UNIONTABLE"] = value;
		}
	} 

	public virtual System.String AWS_INDICATOR 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["AWS_INDICATOR"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["AWS_INDICATOR"] = value;
			param[GetParamSyntax() + "AWS_INDICATOR"] = value;
		}
	} 

	public virtual System.String EXCLUDE_NPL 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["EXCLUDE_NPL"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["EXCLUDE_NPL"] = value;
			param[GetParamSyntax() + "EXCLUDE_NPL"] = value;
		}
	} 

	public virtual System.String EXCLUDE_ABS 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["EXCLUDE_ABS"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["EXCLUDE_ABS"] = value;
			param[GetParamSyntax() + "EXCLUDE_ABS"] = value;
		}
	} 

	public virtual System.String EXCLUDE_ANN 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["EXCLUDE_ANN"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["EXCLUDE_ANN"] = value;
			param[GetParamSyntax() + "EXCLUDE_ANN"] = value;
		}
	} 

	public virtual System.String EXCLUDE_SICK 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["EXCLUDE_SICK"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["EXCLUDE_SICK"] = value;
			param[GetParamSyntax() + "EXCLUDE_SICK"] = value;
		}
	} 

	/// <summary>
	/// The property name, the param key and the column name must match exactly, including this
	/// spelling.
	/// </summary>
	public virtual System.String UNION_TALBE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["UNION_TALBE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["UNION_TALBE"] = value;
			param[GetParamSyntax() + "UNION_TALBE"] = value;
		}
	} 

	public virtual System.String BONUSCODE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["BONUSCODE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["BONUSCODE"] = value;
			param[GetParamSyntax() + "BONUSCODE"] = value;
		}
	} 

	/// <summary>
	/// Like the other text getters, this returns an empty string both for DBNull and when no
	/// current row exists.
	/// </summary>
	public virtual System.String UNIONCODE 
	{ 
		get 
		{ 
			try 
			{ 
				return (System.String)currentRow["UNIONCODE"];
			} 
			catch 
			{ 
				return "";
			} 
		}
		set 
		{ 
			currentRow["UNIONCODE"] = value;
			param[GetParamSyntax() + "UNIONCODE"] = value;
		}
	} 
}
}
