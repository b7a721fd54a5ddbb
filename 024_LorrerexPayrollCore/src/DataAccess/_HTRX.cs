/*
 * Maps rows of the P_HTRX table into an in-memory DataSet and exposes the columns of one current
 * row as typed properties. A load method or AddNew fills dataSet and points currentRow at a row.
 * Each property setter then writes both to that row and to the shared param dictionary, keyed by
 * the base class's parameter prefix. Save checks which row states are present, builds INSERT,
 * UPDATE or DELETE commands whose parameters come from param, pushes the changes through an
 * adapter and then resets param. Rewind and MoveNext walk the table's default view by moving
 * currentRow, so a load or AddNew must come before any setter, Rewind or RowState call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
   /// <summary>
   /// Relies on GetParamSyntax, GetCommand, GetAdapter, CreateParameters, ActiveConnection and
   /// GetConnectString inherited from myDBConnect for every query and command it builds.
   /// </summary>
   public class _HTRX : myDBConnect
   {
      /// <summary>
      /// Constant names for the 35 P_HTRX columns that the SQL text, parameter keys and row
      /// indexers in this class also spell out as literals.
      /// </summary>
      public class ColumnNames
      {
         public const string ID = "ID";
				public const string PERIOD = "PERIOD";
				public const string CYCLE = "CYCLE";
				public const string EMPCODE = "EMPCODE";
				public const string NO = "NO";
				public const string PAYCODE = "PAYCODE";
				public const string AMT_EE = "AMT_EE";
				public const string AMT_ER = "AMT_ER";
				public const string DEPARTMENT = "DEPARTMENT";
				public const string COSTCENTER = "COSTCENTER";
				public const string CATEGORY = "CATEGORY";
				public const string COMPANY = "COMPANY";
				public const string TRANSTYPE = "TRANSTYPE";
				public const string CPFREFERENCE = "CPFREFERENCE";
				public const string CPFTYPE = "CPFTYPE";
				public const string CURR_CODE = "CURR_CODE";
				public const string FAMOUNT = "FAMOUNT";
				public const string RATE = "RATE";
				public const string FREQUENCY = "FREQUENCY";
				public const string FACTOR = "FACTOR";
				public const string OT_TYPE = "OT_TYPE";
				public const string DESCR = "DESCR";
				public const string DAY = "DAY";
				public const string HOUR = "HOUR";
				public const string HOURLYRATE = "HOURLYRATE";
				public const string DAILYRATE = "DAILYRATE";
				public const string DAILYAMT = "DAILYAMT";
				public const string HOURLYAMT = "HOURLYAMT";
				public const string SCURR_CODE = "SCURR_CODE";
				public const string FCURR_CODE = "FCURR_CODE";
				public const string EXCHANGE_RATE = "EXCHANGE_RATE";
				public const string FAMOUNT_EE = "FAMOUNT_EE";
				public const string FAMOUNT_ER = "FAMOUNT_ER";
				public const string CV_AMT_EE = "CV_AMT_EE";
				public const string CV_AMT_ER = "CV_AMT_ER";
				   
      }

      private bool _TRIAL_RUN;
      public bool TRIAL_RUN
      {
        get { return _TRIAL_RUN; }
        set { _TRIAL_RUN=value; }
      }
      
      /// <summary>
      /// Optional transaction and connection, set by the second constructor or assigned directly
      /// since they are public. GetConnection falls back to ActiveConnection when connection is
      /// null, and the transaction is attached to every command even when it is null.
      /// </summary>
      public IDbTransaction transaction;
      /// <summary>
      /// Replaced by each load and by Save, so it holds only the adapter of the latest operation.
      /// </summary>
      public IDbDataAdapter dataAdapter;
      public IDbConnection connection;
      /// <summary>
      /// WHERE 1=0 matches no row, so filling with it yields an empty table that carries the P_HTRX
      /// column schema, which AddNew needs before NewRow can build a row with the right columns.
      /// </summary>
      private String SelectSQL = "SELECT * FROM P_HTRX WHERE 1=0";
      /// <summary>
      /// Row that the properties read and write; null until a load finds a row or AddNew runs, and
      /// again after Rewind on an empty view.
      /// </summary>
      private DataRow currentRow = null;
      /// <summary>
      /// Cursor over Tables[0].DefaultView, set by Rewind and advanced by MoveNext; null until
      /// Rewind finds at least one visible row.
      /// </summary>
      private System.Collections.IEnumerator enumerator = null;
      /// <summary>
      /// Holds every row loaded or added so far; Fill adds rows to the existing table rather than
      /// replacing it, until ClearDataSet empties it.
      /// </summary>
      protected DataSet dataSet = new DataSet();

      /// <summary>
      /// Parameter values for Save's commands, keyed as prefix plus column name, e.g. prefix +
      /// "PAYCODE". The property setters fill it and InitializeParam resets it.
      /// </summary>
      public Dictionary<string, object> param = new Dictionary<string,object>();

      /// <summary>
      /// Registers one key per column with a null value, so CreateParameters in Save always
      /// receives the full set of 35 keys, including columns never set. Each name is added once,
      /// since Dictionary.Add throws on a duplicate key.
      /// </summary>
      public _HTRX()
      {
         param.Add(GetParamSyntax() + "ID", null);
				param.Add(GetParamSyntax() + "PERIOD", null);
				param.Add(GetParamSyntax() + "CYCLE", null);
				param.Add(GetParamSyntax() + "EMPCODE", null);
				param.Add(GetParamSyntax() + "NO", null);
				param.Add(GetParamSyntax() + "PAYCODE", null);
				param.Add(GetParamSyntax() + "AMT_EE", null);
				param.Add(GetParamSyntax() + "AMT_ER", null);
				param.Add(GetParamSyntax() + "DEPARTMENT", null);
				param.Add(GetParamSyntax() + "COSTCENTER", null);
				param.Add(GetParamSyntax() + "CATEGORY", null);
				param.Add(GetParamSyntax() + "COMPANY", null);
				param.Add(GetParamSyntax() + "TRANSTYPE", null);
				param.Add(GetParamSyntax() + "CPFREFERENCE", null);
				param.Add(GetParamSyntax() + "CPFTYPE", null);
				param.Add(GetParamSyntax() + "CURR_CODE", null);
				param.Add(GetParamSyntax() + "FAMOUNT", null);
				param.Add(GetParamSyntax() + "RATE", null);
				param.Add(GetParamSyntax() + "FREQUENCY", null);
				param.Add(GetParamSyntax() + "FACTOR", null);
				param.Add(GetParamSyntax() + "OT_TYPE", null);
				param.Add(GetParamSyntax() + "DESCR", null);
				param.Add(GetParamSyntax() + "DAY", null);
				param.Add(GetParamSyntax() + "HOUR", null);
				param.Add(GetParamSyntax() + "HOURLYRATE", null);
				param.Add(GetParamSyntax() + "DAILYRATE", null);
				param.Add(GetParamSyntax() + "DAILYAMT", null);
				param.Add(GetParamSyntax() + "HOURLYAMT", null);
				param.Add(GetParamSyntax() + "SCURR_CODE", null);
				param.Add(GetParamSyntax() + "FCURR_CODE", null);
				param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
				param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
				param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
				param.Add(GetParamSyntax() + "CV_AMT_EE", null);
				param.Add(GetParamSyntax() + "CV_AMT_ER", null);
				   
      }

      /// <summary>
      /// Chains to the default constructor for the param keys, then stores the connection and
      /// transaction that GetConnection and GetTransaction hand to every command. A null connection
      /// here makes GetConnection use ActiveConnection.
      /// </summary>
      public _HTRX(IDbConnection connection, IDbTransaction transaction)
         : this()
      {
         this.transaction = transaction;
         this.connection = connection;
      }

      /// <summary>
      /// Resets every key to a neutral default: 0 for numeric columns and "" for text. Save calls
      /// it after a successful update. The zeros are boxed int values, not double, even for the
      /// double columns.
      /// </summary>
      public virtual void InitializeParam()
      {
         param[GetParamSyntax() + "ID"] = 0;
				param[GetParamSyntax() + "PERIOD"] = "";
				param[GetParamSyntax() + "CYCLE"] = "";
				param[GetParamSyntax() + "EMPCODE"] = "";
				param[GetParamSyntax() + "NO"] = 0;
				param[GetParamSyntax() + "PAYCODE"] = "";
				param[GetParamSyntax() + "AMT_EE"] = 0;
				param[GetParamSyntax() + "AMT_ER"] = 0;
				param[GetParamSyntax() + "DEPARTMENT"] = "";
				param[GetParamSyntax() + "COSTCENTER"] = "";
				param[GetParamSyntax() + "CATEGORY"] = "";
				param[GetParamSyntax() + "COMPANY"] = "";
				param[GetParamSyntax() + "TRANSTYPE"] = "";
				param[GetParamSyntax() + "CPFREFERENCE"] = "";
				param[GetParamSyntax() + "CPFTYPE"] = "";
				param[GetParamSyntax() + "CURR_CODE"] = "";
				param[GetParamSyntax() + "FAMOUNT"] = 0;
				param[GetParamSyntax() + "RATE"] = 0;
				param[GetParamSyntax() + "FREQUENCY"] = 0;
				param[GetParamSyntax() + "FACTOR"] = 0;
				param[GetParamSyntax() + "OT_TYPE"] = "";
				param[GetParamSyntax() + "DESCR"] = "";
				param[GetParamSyntax() + "DAY"] = 0;
				param[GetParamSyntax() + "HOUR"] = 0;
				param[GetParamSyntax() + "HOURLYRATE"] = 0;
				param[GetParamSyntax() + "DAILYRATE"] = 0;
				param[GetParamSyntax() + "DAILYAMT"] = 0;
				param[GetParamSyntax() + "HOURLYAMT"] = 0;
				param[GetParamSyntax() + "SCURR_CODE"] = "";
				param[GetParamSyntax() + "FCURR_CODE"] = "";
				param[GetParamSyntax() + "EXCHANGE_RATE"] = 0;
				param[GetParamSyntax() + "FAMOUNT_EE"] = 0;
				param[GetParamSyntax() + "FAMOUNT_ER"] = 0;
				param[GetParamSyntax() + "CV_AMT_EE"] = 0;
				param[GetParamSyntax() + "CV_AMT_ER"] = 0;
				   
      }

      /// <summary>
      /// Appends a blank row and makes it current. Only the first call on a dataSet with no table
      /// runs SelectSQL to obtain the schema; later calls reuse Tables[0], so the new row has the
      /// same columns as rows already loaded.
      /// </summary>
      public virtual void AddNew()
      {
         // Tables.Count is 0 only before the first load or AddNew. The DataSet.Clear in
         // ClearDataSet keeps the table, so this schema query does not run again after a clear.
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

         // NewRow gives a detached row with the table's columns. Adding it to Rows marks it Added,
         // which Save detects to build the INSERT command.
         currentRow = dataSet.Tables[0].NewRow();
         dataSet.Tables[0].Rows.Add(currentRow);
      }

      /// <summary>
      /// Reads all rows on one side of the trial flag. Returns true when Tables[0] holds at least
      /// one row after the fill, then Rewind restarts iteration from the first row of the default
      /// view.
      /// </summary>
      public virtual bool LoadAll(char TRIAL)
      {
         bool found = false;
         // 'T' selects TRIAL_RUN = 'T'; any other character selects the rest. The non-trial query
         // also tests IS NULL because in SQL, NULL <> 'T' is unknown rather than true. Example:
         // rows flagged 'T', 'F' and NULL give one row for 'T' and two rows for 'F'.
         if (TRIAL == 'T')
            dataAdapter = GetAdapter("SELECT * FROM P_HTRX WHERE TRIAL_RUN='T';", GetConnectString);
         else
            dataAdapter = GetAdapter("SELECT * FROM P_HTRX WHERE (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", GetConnectString);
         
         // This adapter comes from the overload that takes SQL and a connect string, so only the
         // transaction is attached here.
         dataAdapter.SelectCommand.Transaction = GetTransaction();
         // Fill adds to rows already in dataSet, so found and the first row also reflect earlier
         // loads unless ClearDataSet ran first.
         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         // Sets up the enumerator for MoveNext and makes the first visible row current. The
         // LoadByKey overloads skip this step, so after them call Rewind before MoveNext.
         Rewind();
         return found;
      }

      /// <summary>
      /// Looks up a row by ID, restricted to trial or non-trial rows by the same 'T' rule as
      /// LoadAll. ID is bound as a parameter, while the trial filter is literal SQL text.
      /// </summary>
      public virtual bool LoadByKey(int ID, char TRIAL)
      {
         bool found = false;

         // This local dictionary hides the param field, so loading leaves the values pending for
         // Save untouched. It is cleared at the end, after the command has been built.
         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "ID", ID);

         // CreateParameters turns the local dictionary into the command's parameters; the
         // connection, command type and text are set afterwards on the returned command.
         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         if (TRIAL == 'T')
            command.CommandText = "SELECT * FROM P_HTRX WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";
         else
            command.CommandText = "SELECT * FROM P_HTRX WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         // The adapter field now holds this select adapter; Save requests its own adapter rather
         // than relying on this one.
         dataAdapter.Fill(dataSet);

         // Tables[0] may still hold rows from earlier loads, so call ClearDataSet first when found
         // and currentRow must reflect this query alone.
         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }


      /// <summary>
      /// Matches on period, cycle and employee code with no trial filter, so trial and non-trial
      /// rows both load. Several rows can match; only the first becomes current.
      /// </summary>
      public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE)
      {
         bool found = false;

         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "PERIOD", PERIOD);
				param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
				   

         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         // Each placeholder is built from the same prefix and name as its dictionary key above, so
         // the key text and the placeholder in the SQL must stay identical.
         command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE;";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }

      /// <summary>
      /// Same match as the three-argument overload, narrowed to trial rows for 'T', or to non-trial
      /// and unflagged rows for any other character.
      /// </summary>
      public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
      {
         bool found = false;

         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "PERIOD", PERIOD);
				param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
				   

         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         if (TRIAL == 'T')
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRIAL_RUN='T';";
         else
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }

      /// <summary>
      /// Adds the pay code to the period, cycle and employee match. For example, when one employee
      /// has rows for two pay codes in a cycle, only the row with the given PAYCODE loads.
      /// </summary>
      public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
      {
         bool found = false;

         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "PERIOD", PERIOD);
				param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
				param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
				   

         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         if (TRIAL == 'T')
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRIAL_RUN='T';";
         else
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }

      /// <summary>
      /// Loads every row of a period and cycle on one side of the trial flag. To visit all of them,
      /// call Rewind and then MoveNext, since only the first row becomes current here.
      /// </summary>
      public virtual bool LoadByKey(string PERIOD, string CYCLE, char TRIAL)
      {
         bool found = false;

         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "PERIOD", PERIOD);
				param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				   

         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         if (TRIAL == 'T')
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRIAL_RUN='T';";
         else
            command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }

      /// <summary>
      /// Loads all rows of a period and cycle, whatever their trial flag.
      /// </summary>
      public virtual bool LoadByKey(string PERIOD, string CYCLE)
      {
         bool found = false;

         Dictionary<string, object> param = new Dictionary<string, object>();
         param.Add(GetParamSyntax() + "PERIOD", PERIOD);
         param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				   

         IDbCommand command = CreateParameters(param);
         command.Connection = GetConnection();
         command.CommandType = CommandType.Text;
         command.CommandText = "SELECT * FROM P_HTRX WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE;";
         
         command.Transaction = GetTransaction();
         dataAdapter = GetAdapter();
         dataAdapter.SelectCommand = command;

         dataAdapter.Fill(dataSet);

         if (dataSet.Tables[0].Rows.Count > 0)
         {
            currentRow = dataSet.Tables[0].Rows[0];
            found = true;
         }

         param.Clear();
         return found;
      }


      /// <summary>
      /// Writes pending row changes back to P_HTRX in one adapter Update. Commands are built only
      /// for the row states actually present. All of them share the param dictionary that the
      /// property setters filled, and each uses GetConnection and GetTransaction, so the write
      /// joins the caller's transaction when one was supplied.
      /// </summary>
      public virtual void Save()
      {
         bool AddedState = false;
         bool ModifiedState = false;
         bool DeletedState = false;
         try
         {
            if (dataSet.Tables[0].Rows.Count > 0)
            {
               // Only whether each state is present matters. For example, two Added rows and one
               // Deleted row set AddedState and DeletedState but leave ModifiedState false, so no
               // UPDATE command is built. Unchanged rows are ignored.
               foreach (DataRow r in dataSet.Tables[0].Rows)
               {
                  switch (r.RowState)
                  {
                     case DataRowState.Added:
                        AddedState = true;
                        break;

                     case DataRowState.Modified:
                        ModifiedState = true;
                        break;

                     case DataRowState.Deleted:
                        DeletedState = true;
                        break;
                  }
               }
            }

            // A new adapter is requested from the base class rather than reusing the one left by
            // the last load.
            dataAdapter = GetAdapter();

            if (AddedState)
            {
               // The INSERT names no ID column. UPDATE and DELETE match on the ID value in param,
               // which only the ID setter writes.
               dataAdapter.InsertCommand = CreateInsertCommand(param);
               dataAdapter.InsertCommand.Connection = GetConnection();
               dataAdapter.InsertCommand.Transaction = GetTransaction();
            }

            if (ModifiedState)
            {
               dataAdapter.UpdateCommand = CreateUpdateCommand(param);
               dataAdapter.UpdateCommand.Connection = GetConnection();
               dataAdapter.UpdateCommand.Transaction = GetTransaction();
            }

            if (DeletedState)
            {
               dataAdapter.DeleteCommand = CreateDeleteCommand(param);
               dataAdapter.DeleteCommand.Connection = GetConnection();
               dataAdapter.DeleteCommand.Transaction = GetTransaction();
            }

            // Update sends one statement per changed row, using the command for that row's state.
            // The flags above make sure that each state present has its command set.
            dataAdapter.Update(dataSet);

            // Runs only when Update succeeds; if Update throws, param keeps its values.
            InitializeParam();
         }
         catch (Exception e)
         {
            // Any failure is rethrown as a plain Exception whose message is the original message
            // after a fixed prefix. This includes the missing Tables[0] when nothing was loaded or
            // added.
            throw new Exception("Error found with details: \n\t" + e.Message);
         }
      }

      /// <summary>
      /// Prefers the connection given to the constructor or assigned to the field, and otherwise
      /// falls back to the base class's ActiveConnection.
      /// </summary>
      public IDbConnection GetConnection()
      {
         if (connection != null)
            return connection;
         else
            return ActiveConnection;
      }

      /// <summary>
      /// Returns null when no transaction was supplied, and commands then get no transaction
      /// assigned.
      /// </summary>
      public IDbTransaction GetTransaction()
      {
         return transaction;
      }

      /// <summary>
      /// Marks the current row for deletion so that Save issues its DELETE. DataRow.Delete removes
      /// a row added by AddNew and never saved outright instead of marking it. Does nothing when no
      /// row is current.
      /// </summary>
      public virtual void DeleteCurrentRow()
      {
         if (currentRow != null)
         {
            currentRow.Delete();
         }
      }

      /// <summary>
      /// Reports Detached when no row is current, e.g. before any load or after Rewind on an empty
      /// view. It indexes Tables[0] first, so a table must already exist.
      /// </summary>
      public DataRowState RowState()
      {
         if (dataSet.Tables[0] != null && currentRow != null)
         {
            return currentRow.RowState;
         }
         else
         {
            return DataRowState.Detached;
         }
      }

      /// <summary>
      /// Counts rows in the default view, which leaves out deleted rows. For example, three loaded
      /// rows followed by one DeleteCurrentRow give 2. Returns 0 when no table has been created.
      /// </summary>
      public int RowCount
      {
         get
         {
            int numROW = 0;
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
            {
               numROW = dataSet.Tables[0].DefaultView.Count;
            }
            return numROW;
         }
      }

      /// <summary>
      /// Restarts iteration: clears currentRow and the enumerator, then positions on the first
      /// visible row of the default view. Both stay null when the view is empty.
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
               // The enumerator is advanced once here so the first row is current right away. With
               // three rows, Rewind shows row 1, two MoveNext calls return true for rows 2 and 3,
               // and a third returns false.
               enumerator.MoveNext();
               DataRowView row = enumerator.Current as DataRowView;
               currentRow = row.Row;
            }
         }
      }

      /// <summary>
      /// Advances to the next visible row. Returns false, leaving currentRow where it was, once the
      /// view is exhausted or when no enumerator has been set by Rewind.
      /// </summary>
      public bool MoveNext()
      {
         bool nextRow = false;
         if (enumerator != null && enumerator.MoveNext())
         {
            DataRowView row = enumerator.Current as DataRowView;
            currentRow = row.Row;
            nextRow = true;
         }
         return nextRow;
      }

      /// <summary>
      /// Empties all rows but keeps the table and its schema, discarding any unsaved changes along
      /// with the rows. Returns false only when no table exists yet. currentRow is not reset, so
      /// run a load, AddNew or Rewind before using the properties again.
      /// </summary>
      public bool ClearDataSet()
      {
         bool cleared = false;
         dataSet.Clear();
         if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
            cleared = true;
         return cleared;
      }

      /// <summary>
      /// Returns the live dataSet reference rather than a copy, so row changes made through it are
      /// the ones Save writes.
      /// </summary>
      public DataSet GetDataSet
      {
         get { return this.dataSet; }
      }

      /// <summary>
      /// Builds the INSERT for the 34 columns other than ID, with parameters from the given
      /// dictionary. Save attaches the connection and transaction afterwards.
      /// </summary>
      protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
      {
        IDbCommand command = CreateParameters(param);
        command.CommandType = CommandType.Text;
        command.CommandText = "INSERT INTO P_HTRX(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, CURR_CODE, FAMOUNT, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, SCURR_CODE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, CV_AMT_EE, CV_AMT_ER) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "AMT_EE, " + GetParamSyntax() + "AMT_ER, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "TRANSTYPE, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "CURR_CODE, " + GetParamSyntax() + "FAMOUNT, " + GetParamSyntax() + "RATE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + GetParamSyntax() + "HOURLYRATE, " + GetParamSyntax() + "DAILYRATE, " + GetParamSyntax() + "DAILYAMT, " + GetParamSyntax() + "HOURLYAMT, " + GetParamSyntax() + "SCURR_CODE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "FAMOUNT_EE, " + GetParamSyntax() + "FAMOUNT_ER, " + GetParamSyntax() + "CV_AMT_EE, " + GetParamSyntax() + "CV_AMT_ER);";
        return command;
      }

      /// <summary>
      /// Sets every non-ID column and matches WHERE ID on the ID parameter, so the ID property must
      /// hold the target row's key before Save for the update to reach that row.
      /// </summary>
      protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
      {
        IDbCommand command = CreateParameters(param);
        command.CommandType = CommandType.Text;
        command.CommandText = "UPDATE P_HTRX SET PERIOD=" + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE=" + GetParamSyntax() + "PAYCODE, AMT_EE=" + GetParamSyntax() + "AMT_EE, AMT_ER=" + GetParamSyntax() + "AMT_ER, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE=" + GetParamSyntax() + "TRANSTYPE, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, CURR_CODE=" + GetParamSyntax() + "CURR_CODE, FAMOUNT=" + GetParamSyntax() + "FAMOUNT, RATE=" + GetParamSyntax() + "RATE, FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax() + "HOUR, HOURLYRATE=" + GetParamSyntax() + "HOURLYRATE, DAILYRATE=" + GetParamSyntax() + "DAILYRATE, DAILYAMT=" + GetParamSyntax() + "DAILYAMT, HOURLYAMT=" + GetParamSyntax() + "HOURLYAMT, SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, FAMOUNT_EE=" + GetParamSyntax() + "FAMOUNT_EE, FAMOUNT_ER=" + GetParamSyntax() + "FAMOUNT_ER, CV_AMT_EE=" + GetParamSyntax() + "CV_AMT_EE, CV_AMT_ER=" + GetParamSyntax() + "CV_AMT_ER WHERE ID=" + GetParamSyntax() + "ID;";
        return command;
      }

      /// <summary>
      /// Deletes by ID alone, using the same ID parameter as the update.
      /// </summary>
      protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
      {
        IDbCommand command = CreateParameters(param);
        command.CommandType = CommandType.Text;
        command.CommandText = "DELETE FROM P_HTRX WHERE ID=" + GetParamSyntax() + "ID;";
        return command;
      }

      /// <summary>
      /// Unlike the other properties, the setter writes only to param and not to currentRow, so it
      /// picks the row that UPDATE and DELETE target without changing the in-memory row. The getter
      /// returns 0 when there is no current row, the value is DBNull, or the value is not a boxed
      /// int.
      /// </summary>
      public virtual int ID
      {
         set
         {
            param[GetParamSyntax() + "ID"] = value;
         }
         get
         {
            try
            {
               return (int)currentRow["ID"];
            }
            catch
            {
               return (int)0;
            }
         }
      }

		/// <summary>
		/// Each column property follows this pattern. The setter writes the row first and param
		/// second, so with no current row it throws NullReferenceException before param changes.
		/// The getter returns "" when the cast fails, for instance on a DBNull value.
		/// </summary>
		public virtual string PERIOD
		{
			set
			{
				currentRow["PERIOD"] = value;
            param[GetParamSyntax() + "PERIOD"] = value;
			}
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
		}

		public virtual string CYCLE
		{
			set
			{
				currentRow["CYCLE"] = value;
            param[GetParamSyntax() + "CYCLE"] = value;
			}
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
		}

		public virtual string EMPCODE
		{
			set
			{
				currentRow["EMPCODE"] = value;
            param[GetParamSyntax() + "EMPCODE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["EMPCODE"];
            }
            catch
            {
               return "";
            }
			}
		}

		/// <summary>
		/// The getter unboxes the value, so the stored value must be exactly an int; a value of any
		/// other type reads as 0.
		/// </summary>
		public virtual int NO
		{
			set
			{
				currentRow["NO"] = value;
            param[GetParamSyntax() + "NO"] = value;
			}
			get
			{
            try
            {
               return (int)currentRow["NO"];
            }
            catch
            {
               return (int)0;
            }
			}
		}

		public virtual string PAYCODE
		{
			set
			{
				currentRow["PAYCODE"] = value;
            param[GetParamSyntax() + "PAYCODE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["PAYCODE"];
            }
            catch
            {
               return "";
            }
			}
		}

		/// <summary>
		/// Double columns unbox the same way: a DBNull or non-double stored value reads as 0, so a
		/// result of 0 can mean a real zero or a missing amount.
		/// </summary>
		public virtual double AMT_EE
		{
			set
			{
				currentRow["AMT_EE"] = value;
            param[GetParamSyntax() + "AMT_EE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["AMT_EE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double AMT_ER
		{
			set
			{
				currentRow["AMT_ER"] = value;
            param[GetParamSyntax() + "AMT_ER"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["AMT_ER"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual string DEPARTMENT
		{
			set
			{
				currentRow["DEPARTMENT"] = value;
            param[GetParamSyntax() + "DEPARTMENT"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["DEPARTMENT"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string COSTCENTER
		{
			set
			{
				currentRow["COSTCENTER"] = value;
            param[GetParamSyntax() + "COSTCENTER"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["COSTCENTER"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string CATEGORY
		{
			set
			{
				currentRow["CATEGORY"] = value;
            param[GetParamSyntax() + "CATEGORY"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["CATEGORY"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string COMPANY
		{
			set
			{
				currentRow["COMPANY"] = value;
            param[GetParamSyntax() + "COMPANY"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["COMPANY"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string TRANSTYPE
		{
			set
			{
				currentRow["TRANSTYPE"] = value;
            param[GetParamSyntax() + "TRANSTYPE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["TRANSTYPE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string CPFREFERENCE
		{
			set
			{
				currentRow["CPFREFERENCE"] = value;
            param[GetParamSyntax() + "CPFREFERENCE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["CPFREFERENCE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string CPFTYPE
		{
			set
			{
				currentRow["CPFTYPE"] = value;
            param[GetParamSyntax() + "CPFTYPE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["CPFTYPE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string CURR_CODE
		{
			set
			{
				currentRow["CURR_CODE"] = value;
            param[GetParamSyntax() + "CURR_CODE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["CURR_CODE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual double FAMOUNT
		{
			set
			{
				currentRow["FAMOUNT"] = value;
            param[GetParamSyntax() + "FAMOUNT"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["FAMOUNT"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double RATE
		{
			set
			{
				currentRow["RATE"] = value;
            param[GetParamSyntax() + "RATE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["RATE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double FREQUENCY
		{
			set
			{
				currentRow["FREQUENCY"] = value;
            param[GetParamSyntax() + "FREQUENCY"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["FREQUENCY"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double FACTOR
		{
			set
			{
				currentRow["FACTOR"] = value;
            param[GetParamSyntax() + "FACTOR"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["FACTOR"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual string OT_TYPE
		{
			set
			{
				currentRow["OT_TYPE"] = value;
            param[GetParamSyntax() + "OT_TYPE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["OT_TYPE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string DESCR
		{
			set
			{
				currentRow["DESCR"] = value;
            param[GetParamSyntax() + "DESCR"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["DESCR"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual double DAY
		{
			set
			{
				currentRow["DAY"] = value;
            param[GetParamSyntax() + "DAY"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["DAY"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double HOUR
		{
			set
			{
				currentRow["HOUR"] = value;
            param[GetParamSyntax() + "HOUR"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["HOUR"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double HOURLYRATE
		{
			set
			{
				currentRow["HOURLYRATE"] = value;
            param[GetParamSyntax() + "HOURLYRATE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["HOURLYRATE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double DAILYRATE
		{
			set
			{
				currentRow["DAILYRATE"] = value;
            param[GetParamSyntax() + "DAILYRATE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["DAILYRATE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double DAILYAMT
		{
			set
			{
				currentRow["DAILYAMT"] = value;
            param[GetParamSyntax() + "DAILYAMT"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["DAILYAMT"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double HOURLYAMT
		{
			set
			{
				currentRow["HOURLYAMT"] = value;
            param[GetParamSyntax() + "HOURLYAMT"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["HOURLYAMT"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual string SCURR_CODE
		{
			set
			{
				currentRow["SCURR_CODE"] = value;
            param[GetParamSyntax() + "SCURR_CODE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["SCURR_CODE"];
            }
            catch
            {
               return "";
            }
			}
		}

		public virtual string FCURR_CODE
		{
			set
			{
				currentRow["FCURR_CODE"] = value;
            param[GetParamSyntax() + "FCURR_CODE"] = value;
			}
			get
			{
            try
            {
               return (string)currentRow["FCURR_CODE"];
            }
            catch
            {
               return "";
            }
			}
		}

		/// <summary>
		/// Each setter's write to param replaces whatever an earlier row set, so param holds the
		/// last value set for each column across all rows, and those are the values Save's commands
		/// receive.
		/// </summary>
		public virtual double EXCHANGE_RATE
		{
			set
			{
				currentRow["EXCHANGE_RATE"] = value;
            param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["EXCHANGE_RATE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double FAMOUNT_EE
		{
			set
			{
				currentRow["FAMOUNT_EE"] = value;
            param[GetParamSyntax() + "FAMOUNT_EE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["FAMOUNT_EE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double FAMOUNT_ER
		{
			set
			{
				currentRow["FAMOUNT_ER"] = value;
            param[GetParamSyntax() + "FAMOUNT_ER"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["FAMOUNT_ER"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		public virtual double CV_AMT_EE
		{
			set
			{
				currentRow["CV_AMT_EE"] = value;
            param[GetParamSyntax() + "CV_AMT_EE"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["CV_AMT_EE"];
            }
            catch
            {
               return (double)0;
            }
			}
		}

		/// <summary>
		/// The same 35 column names appear in ColumnNames, the constructor, InitializeParam and
		/// these properties. A new column needs an entry in each of them, plus a place in the
		/// INSERT and UPDATE text.
		/// </summary>
		public virtual double CV_AMT_ER
		{
			set
			{
				currentRow["CV_AMT_ER"] = value;
            param[GetParamSyntax() + "CV_AMT_ER"] = value;
			}
			get
			{
            try
            {
               return (double)currentRow["CV_AMT_ER"];
            }
            catch
            {
               return (double)0;
            }
			}
		}
		   
   }
}
