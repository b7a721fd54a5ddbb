/*
 * Keeps the CODE table rows whose CATEGORY is 'LOC' in one in-memory DataSet and writes changes
 * back through a data adapter. The load methods fill table zero of that DataSet and set
 * currentRow. Rewind and MoveNext walk the table's default view. The CODE and DESC properties read
 * and write currentRow and also copy the value into the param dictionary. Save checks each row's
 * state, attaches insert, update and delete commands only for the states it finds, and runs one
 * adapter Update over the whole DataSet. Every command takes its connection from GetConnection and
 * its transaction from the transaction field.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	// --------------------------------------------------------------------------------
	/// <Header>
	///		<FileName>_LOCATION.cs</FileName>
	///		<DateCreated>11/01/2025</DateCreated>
	///		<Database>Payroll</Database>
	///		<Table>CODE</Table>
	///	</Header>
	// --------------------------------------------------------------------------------
	public class _LOCATION : myDBConnect
	{
		// --------------------------------------------------------------------------------
		//
		// Member Variables
		//
		// --------------------------------------------------------------------------------
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Replaced each time AddNew, either LoadByKey or Save runs; LoadAll fills through its own
		/// local adapter and leaves this field as it was.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// Set only by the two-argument constructor or by a caller assigning it; while it is null,
		/// GetConnection falls back to ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;

        // This will not work unless you change the dynamic object
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='LOC' AND 1=0";
        /// <summary>
        /// The row that the ID, CODE and DESC properties read and write. It stays null until a
        /// load, AddNew or Rewind sets it, and the setters throw while it is null.
        /// </summary>
        private DataRow currentRow = null;
		// This enumerator is used to navigate thru the rows of the DataSet.
		private IEnumerator enumerator = null;
		/// <summary>
		/// Only Tables[0] is ever used. It is created by the first Fill, and rows from earlier
		/// loads stay in it, so any of them that changed are written again by the next Save.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// Save builds its insert, update and delete commands from these keys, and the CODE and
		/// DESC setters write them. The adapter fills each command's values from the row it saves.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();


        // -------------------------------------------------------------------------
        //
        // Public Methods
        //
        // -------------------------------------------------------------------------
        public _LOCATION()
        {
            // The four keys start with null values. InitializeParam later sets them to 0 and empty
            // strings, and after that only the CODE and DESC setters change them. Every lookup
            // must build the key with the same GetParamSyntax() prefix.
            param.Add( GetParamSyntax() + "ID", null);
            param.Add( GetParamSyntax() + "CODE", null);
            param.Add( GetParamSyntax() + "CATEGORY", null);
            param.Add( GetParamSyntax() + "DESC", null);
        }

        // -------------------------------------------------------------------------
        public _LOCATION(IDbTransaction transaction) : this()
        {
            // No connection is given here, so GetConnection uses ActiveConnection while the
            // commands still receive this transaction.
            this.transaction = transaction;
        }
        // -------------------------------------------------------------------------
        public _LOCATION(IDbTransaction transaction, IDbConnection connection) : this()
        {
            // Both are stored, so every command built afterwards runs on this connection and in
            // this transaction.
            this.transaction = transaction;
            this.connection = connection;
        }

        // -------------------------------------------------------------------------
        public virtual void InitializeParam()
        {
            // Runs after each successful Save and resets the values the setters stored: ID goes
            // back to 0, and the text keys go to empty strings rather than null.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
        }

        // -------------------------------------------------------------------------
        public virtual void AddNew()
        {
            // The schema is read only once. If a load or an earlier AddNew has already created the
            // table, the new row goes into that same table.
            if (dataSet.Tables.Count == 0)
            {
                // This will not work unless you change the dynamic object
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                // SelectSQL ends in AND 1=0, which matches no row, so Fill builds table zero with
                // the CODE table's columns and no data rows.
                cmd.CommandText = this.SelectSQL;
                dataAdapter = this.GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // Adding the row gives it RowState Added, and that state is what makes Save attach the
            // insert command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        // -------------------------------------------------------------------------
        public virtual bool LoadAll()
        {
            // -------------------------------------------------------------
            // Remove this method if no select all is needed
            // -------------------------------------------------------------
            bool hasRows = false ;
            // The adapter is built from the connection string, but the next two lines replace its
            // connection and transaction with the shared ones before Fill runs.
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='LOC';", GetConnectString ) ;
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet);
            // The test counts every row in table zero, so rows left from an earlier load make this
            // return true even when the query found nothing. For example, two rows already present
            // and zero new ones still give true.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                hasRows = true;
            }
            // Rewind replaces the row chosen just above with the first row of the default view,
            // which leaves out rows marked Deleted, and restarts the enumerator that MoveNext
            // uses.
            this.Rewind();

            return hasRows;
        }

        // -------------------------------------------------------------------------
        public virtual bool LoadByKey(string CODE)
        {
            bool hasRows = false;

            // This local dictionary hides the param field, so the lookup value never reaches the
            // field, and the Clear at the end empties only this local copy.
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>() ;
            param.Add(GetParamSyntax() + "CODE", CODE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The key goes in as a parameter, not as text in the SQL. The category filter stops a
            // CODE that also exists in another category from loading a row outside 'LOC'.
            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'LOC';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Fill appends, so the row found by this call starts at the old row count.
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // With no match, currentRow keeps whatever it pointed to before and false is returned.
            // Example: with three rows already loaded and one match, before is 3 and currentRow
            // becomes Rows[3].
            if (dataSet.Tables[0].Rows.Count > before)
            {
                currentRow = dataSet.Tables[0].Rows[before];
                hasRows = true;
            }

            param.Clear();

            return hasRows;
        }

        // -------------------------------------------------------------------------
        public virtual bool LoadByKey( int ID )
        {
            bool hasRows = false;

            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>() ;
            param.Add(GetParamSyntax() + "ID", ID);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
			// This query has no CATEGORY filter, so an ID that belongs to a row of any category is
			// loaded, unlike in the CODE overload.
			cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // As in the CODE overload, currentRow moves to the first row this fill added, and on
            // no match it stays where it was.
            if (dataSet.Tables[0].Rows.Count > before)
            {
                currentRow = dataSet.Tables[0].Rows[before];
                hasRows = true;
            }

            param.Clear();

            return hasRows;
        }

        // -------------------------------------------------------------------------
        public virtual void Save()
        {
            bool newRow = false;
            bool modRow = false;
            bool delRow = false;

            try
            {
                // The loop only sets flags, so one Added, Modified or Deleted row is enough to
                // build that kind of command. Unchanged and Detached rows set nothing.
                if (dataSet.Tables[0].Rows.Count > 0 )
                {
                    foreach (DataRow Row in dataSet.Tables[0].Rows)
                    {
                        switch (Row.RowState)
                        {
                            case DataRowState.Added:
                                newRow = true;
                                break;
                            case DataRowState.Modified:
                                modRow = true;
                                break;
                            case DataRowState.Deleted:
                                delRow = true;
                                break;
                        }
                    }
                }
                // Replaces the adapter kept in the field by the last load, so the commands
                // attached below are the only ones this Update has.
                dataAdapter = GetAdapter();
                if (newRow)
                {
                    // Every command's parameters are bound to the row columns, so each row in one
                    // Update call sends its own CODE and DESC.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (modRow)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (delRow)
                {
                    // A Deleted row exists only for rows that were loaded or saved before being
                    // deleted. A row deleted right after AddNew has already been removed by
                    // DataRow.Delete and needs no command.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the matching command for each changed row and, when it succeeds,
                // accepts the changes, so the rows then read as Unchanged and deleted ones leave
                // the table.
                dataAdapter.Update(dataSet);
                // Skipped when Update throws, so after a failed save param still holds the last
                // values the setters wrote.
                this.InitializeParam();
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception whose message is a fixed prefix followed by
                // the original message. The original exception is not attached as an inner
                // exception, so its type and stack trace are lost. This also wraps the error
                // Tables[0] raises when no table exists yet.
                throw (new Exception("Error found with details: \n\t" + ex.Message));
            }

        }

        // -------------------------------------------------------------------------
        public IDbConnection GetConnection()
        {
            // The connection given to the constructor takes priority; otherwise the base class's
            // ActiveConnection is used.
            if ( connection != null )
				return connection;
			else
				return this.ActiveConnection;
        }

        // -------------------------------------------------------------------------
        public IDbTransaction GetTransaction()
        {
            // Null when the instance was built with the parameterless constructor, and then every
            // command gets no transaction.
            return transaction;
        }

        // -------------------------------------------------------------------------
        public virtual void DeleteCurrentRow()
        {
            // Does nothing when no row is current. A row added by AddNew and not yet saved is
            // removed from the table at once. A loaded row is only marked Deleted, and the next
            // Save removes it in the database.
            if ( this.currentRow!=null )
            {
                this.currentRow.Delete() ;
            }
        }

        // -------------------------------------------------------------------------
        public DataRowState RowState()
        {
            // Tables[0] throws when the DataSet holds no table, so this needs a load or AddNew
            // first. With no current row it reports Detached.
            if ( dataSet.Tables[0] != null && currentRow != null )
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
        }

        // -------------------------------------------------------------------------
        public int RowCount
        {
            get 
            {
				int iResult = 0;

				if ( dataSet.Tables.Count > 0 && dataSet.Tables[0] != null )
				{
					// The default view hides rows marked Deleted. After DeleteCurrentRow this
					// count drops while Rows.Count does not, until a Save accepts the deletion.
					iResult = dataSet.Tables[0].DefaultView.Count;
				}
				return iResult;
			}
        }

        // -------------------------------------------------------------------------
        public void Rewind()
		{
			// Both are cleared first, so an empty view leaves no current row and makes MoveNext
			// return false.
			currentRow = null;
			enumerator = null;

			if ( dataSet.Tables[0] != null )
			{
				if ( dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// This first MoveNext puts the enumerator on row one, so the caller's next
					// MoveNext goes to row two. Example: with three rows, Rewind shows row one,
					// MoveNext returns true twice and then false.
					enumerator.MoveNext();
					DataRowView drv = enumerator.Current as DataRowView;
					currentRow = drv.Row;
				}
			}
		}

        // -------------------------------------------------------------------------
        public bool MoveNext()
		{
			bool iResult = false;

			// Returns false before any Rewind because the enumerator is still null. At the end of
			// the view, currentRow stays on the last row.
			if ( enumerator != null && enumerator.MoveNext() )
			{
				DataRowView drv = enumerator.Current as DataRowView;
				currentRow = drv.Row;
				iResult = true;
			}

			return iResult;
		}

        // -------------------------------------------------------------------------
        public bool ClearDataSet()
        {
			bool iResult = false;
			// DataSet.Clear removes the rows without marking them Deleted, so a later Save sends
			// no deletes for them. currentRow and enumerator are left as they were, so call Rewind
			// before reading rows again.
			dataSet.Clear();

			// Returns false when no table has been created yet, even though no rows are left.
			if ( dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0 )
				iResult = true;

			return iResult;
        }

        // -------------------------------------------------------------------------
        public System.Data.DataSet GetDataSet
		{
			// Returns the live DataSet, so rows added or changed through it are written by the
			// next Save like any others.
			get { return this.dataSet; }
		}

        // -------------------------------------------------------------------------
        //
        // Protected Methods
        //
        // -------------------------------------------------------------------------
        protected IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
			IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The category is a literal in the SQL, so every inserted row gets 'LOC' whatever its
			// CATEGORY column holds, and ID is not written. DESC is bracketed because it is an SQL
			// keyword.
			cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'LOC', " + GetParamSyntax() + "DESC);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The WHERE clause uses the row's original CODE value, so CODE itself can be changed.
			cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='LOC', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "OLDCODE AND CATEGORY='LOC';";
			// The SET values come from each row's current CODE and DESC. The WHERE key is CODE
			// plus category, not ID, so if two 'LOC' rows share a CODE, one row's update rewrites
			// both.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "OLDCODE", "CODE");
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // The delete key is the deleted row's own original CODE value.
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='LOC';";
            // The Original version is required here because a Deleted row has no current version
            // to read.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
            return cmd;
        }

        #region Generic Columns
        // --------------------------------------------------------------------------------
		/// <summary>
		/// ID -       
		/// </summary>
		public virtual int ID
		{
			get
			{
				try 
				{
					// Any failure, such as no current row, a DBNull value or a missing column,
					// returns 0 instead of throwing. ID has no setter.
					return (int)currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// CODE -       
		/// </summary>
		public virtual string CODE
		{
			get
			{
				try 
				{
					// Returns an empty string when there is no current row or the column holds
					// DBNull.
					return (string)currentRow["CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The row is written first, so with no current row the setter throws and param
				// stays unchanged. Writing the column marks a loaded row Modified for Save.
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}
        // --------------------------------------------------------------------------------
        /// <summary>
        /// DESC -
        /// </summary>
        public virtual string DESC
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Follows the same order as the CODE setter: the row write can throw before param
                // is touched, and it is this write that Save later detects through the row's
                // state.
                currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
            }
        }
		#endregion
    
		#region ColumnNames
		/// <summary>
		/// Constants for the column names that the indexers above use.
		/// </summary>
		public class ColumnNames
		{
			public const string CODE = "CODE";
            public const string DESC = "DESC";
            public const string ID = "ID";
		}
		#endregion
	}
}
