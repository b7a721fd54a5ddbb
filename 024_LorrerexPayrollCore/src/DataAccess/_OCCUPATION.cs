/*
 * Holds the CODE table rows whose CATEGORY is 'OCU' in a single DataSet and writes edits back
 * through one data adapter Update. Loading fills table zero and picks currentRow. Rewind and
 * MoveNext move along the default view of that table. The CODE and DESC setters update currentRow
 * and mirror each value into param. Save checks row states, creates insert, update or delete
 * commands only as needed, and runs them all on GetConnection with the transaction field.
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
	///		<FileName>_OCCUPATION.cs</FileName>
	///		<DateCreated>12/01/2025</DateCreated>
	///		<Database>Payroll</Database>
	///		<Table>CODE</Table>
	///	</Header>
	// --------------------------------------------------------------------------------
	public class _OCCUPATION : myDBConnect
	{
		// --------------------------------------------------------------------------------
		//
		// Member Variables
		//

		// --------------------------------------------------------------------------------
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Overwritten each time AddNew, either LoadByKey or Save runs; LoadAll uses a local
		/// adapter and leaves this field unchanged.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// Only the two-argument constructor or a caller sets it; when it is null, GetConnection
		/// supplies ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;

		/// <summary>
		/// AND 1=0 can match no row, so filling with this text returns the table's shape with zero
		/// data rows.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='OCU' AND 1=0";
		/// <summary>
		/// Row behind the ID, CODE and DESC properties. It stays null until a load, AddNew or
		/// Rewind sets it, and setting a property while it is null throws.
		/// </summary>
		private DataRow currentRow = null;
		// This enumerator is used to navigate thru the rows of the DataSet.
		private IEnumerator enumerator = null;
		/// <summary>
		/// Only table zero is used. The first Fill creates it, and rows stay there across later
		/// loads, so any of them that changed are saved again by the next Save.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// The setters keep these values up to date. Save binds its commands to each changed
		/// row's own columns.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();




        // -------------------------------------------------------------------------
        //
        // Public Methods
        //
        // -------------------------------------------------------------------------
        public _OCCUPATION()
        {
            // The constructor seeds null values; InitializeParam later replaces them with 0 and
            // empty strings. Lookups must use the same GetParamSyntax() prefix to hit these keys.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
        }

        // -------------------------------------------------------------------------
        public _OCCUPATION(IDbTransaction transaction) : this() 
        {
            // No connection is given, so GetConnection falls back to ActiveConnection while
            // commands still use this transaction.
            this.transaction = transaction;
        }
        // -------------------------------------------------------------------------
        public _OCCUPATION(IDbTransaction transaction, IDbConnection connection) : this() 
        {
            // Stores both, and every later command uses this connection and transaction.
            this.transaction = transaction;
            this.connection = connection;
        }

        // -------------------------------------------------------------------------
        public virtual void InitializeParam()
        {
            // Runs after each successful Save, clearing the setters' values to 0 and empty strings
            // instead of the constructor's nulls.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
        }

        // -------------------------------------------------------------------------
        public virtual void AddNew()
        {
            // The schema query runs only for an empty DataSet; otherwise the new row joins the
            // table that already exists.
            if (dataSet.Tables.Count == 0)
            {
				// This will not work unless you change the dynamic object
				IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
                cmd.CommandText = this.SelectSQL;
                dataAdapter = this.GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // Once added, the row's state is Added, which is what makes Save create the insert
            // command.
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
            // The adapter starts with the connection string, but the next lines switch its command
            // to the shared connection and transaction before filling.
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='OCU';", GetConnectString ) ;
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet);
            // Rows from earlier loads count too, so true comes back even when this query returns
            // nothing. Example: three rows held before and none found still give true.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                hasRows = true;
            }
            // Rewind picks the first row of the default view instead, which excludes Deleted rows,
            // and restarts the enumerator that MoveNext uses.
            this.Rewind();

            return hasRows;
        }

        // -------------------------------------------------------------------------
        public virtual bool LoadByKey(string CODE)
        {
            bool hasRows = false;

            // This local dictionary hides the param field, so the field is never touched, and the
            // Clear further down empties only this local one.
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>() ;
            param.Add(GetParamSyntax() + "CODE", CODE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The key is passed as a parameter. The category filter keeps a CODE used by another
            // category from loading a row outside 'OCU'.
            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'OCU';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // The rows are appended, and currentRow is the first row this load added.
            int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // On no match, currentRow stays as it was and false is returned. Example: four rows
            // held and one match give rowsBefore 4, so currentRow becomes Rows[4].
            if (dataSet.Tables[0].Rows.Count > rowsBefore)
            {
                currentRow = dataSet.Tables[0].Rows[rowsBefore];
                hasRows = true;
            }

            param.Clear();

            return hasRows;
        }

        // -------------------------------------------------------------------------
        public virtual bool LoadByKey(int ID)
        {
            bool hasRows = false;

            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>() ;
            param.Add(GetParamSyntax() + "ID", ID);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // This query filters only on ID, not on category, so a row of any category with that
            // ID can load.
            cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // currentRow moves to the first newly added row; without a match it keeps its old
            // value.
            if (dataSet.Tables[0].Rows.Count > rowsBefore)
            {
                currentRow = dataSet.Tables[0].Rows[rowsBefore];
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
                // The loop records only which states occur. One row in a state is enough to create
                // that command, and Unchanged or Detached rows create none.
                if (dataSet.Tables[0].Rows.Count > 0 )
                {
                    foreach (DataRow Row in dataSet.Tables[0].Rows)
                    {
                        switch (Row.RowState)
                        {
                            case DataRowState.Added: newRow = true;
                                break;
                            case DataRowState.Modified: modRow = true;
                                break;
                            case DataRowState.Deleted: delRow = true;
                                break;
                        }
                    }
                }
                // Discards the adapter a load left in the field, so the Update below uses only the
                // commands attached here.
                dataAdapter = GetAdapter();
                if (newRow)
                {
                    // Each row supplies its own values to this Update.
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
                    // Deleted rows are present only for rows that were loaded or saved earlier. An
                    // AddNew row deleted before saving has already been dropped from the table.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Runs each changed row's matching command. On success it accepts the changes,
                // leaving rows Unchanged and removing deleted ones from the table.
                dataAdapter.Update(dataSet);
                // Skipped when Update throws, so param then still holds the values from the last
                // setter calls.
                this.InitializeParam();
            }
            catch (Exception ex)
            {
                // The new Exception keeps only the original message, behind a fixed prefix. The
                // original exception is not attached as an inner exception, so its type and stack
                // trace are lost. Calling Save before any table exists also lands here, because
                // Tables[0] throws.
                throw (new Exception("Error found with details: \n\t" + ex.Message));
            }

        }

        // -------------------------------------------------------------------------
        public IDbConnection GetConnection()
        {
			// A connection given to the constructor is returned first; otherwise the base class's
			// ActiveConnection is used.
			if ( connection != null )
				return connection;
			else
				return this.ActiveConnection;
        }

        // -------------------------------------------------------------------------
        public IDbTransaction GetTransaction()
        {
            // Null after the parameterless constructor, and then no command gets a transaction.
            return transaction;
        }

        // -------------------------------------------------------------------------
        public virtual void DeleteCurrentRow()
        {
            // No effect without a current row. An unsaved AddNew row leaves the table at once,
            // while a loaded row becomes Deleted and the next Save removes it in the database.
            if ( this.currentRow!=null )
            {
                this.currentRow.Delete() ;
            }
        }

        // -------------------------------------------------------------------------
        public DataRowState RowState()
        {
            // Tables[0] throws when the DataSet has no table, so load or call AddNew first.
            // Detached is returned when no row is current.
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
					// The default view leaves out Deleted rows, so this drops after
					// DeleteCurrentRow while Rows.Count stays the same until Save.
					iResult = dataSet.Tables[0].DefaultView.Count;
				}
				return iResult;
			}
        }

        // -------------------------------------------------------------------------
        public void Rewind()
		{
			// Resetting both first means an empty view leaves no current row and MoveNext returns
			// false.
			currentRow = null;
			enumerator = null;

			if ( dataSet.Tables[0] != null )
			{
				if ( dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The enumerator now sits on row one, so the caller's first MoveNext reaches
					// row two. Example: two rows give one true from MoveNext and then false.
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

			// Before any Rewind the enumerator is null, so this returns false. At the end of the
			// view, currentRow stays on the last row.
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
			// Clear drops the rows without marking them Deleted, so no deletes reach the database
			// from a later Save. currentRow and enumerator still point at old data until Rewind
			// runs.
			dataSet.Clear();

			// False when no table exists yet, even though nothing is left.
			if ( dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0 )
				iResult = true;

			return iResult;
        }

        // -------------------------------------------------------------------------
        public System.Data.DataSet GetDataSet
		{
			// Hands out the DataSet object itself, so changes made through it are written by the
			// next Save.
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
			// 'OCU' is fixed in the SQL, so every inserted row gets that category whatever its
			// CATEGORY column holds. ID is not written, and DESC is bracketed because it is an SQL
			// keyword.
			cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'OCU', " + GetParamSyntax() + "DESC);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The WHERE key is the row's original CODE, so CODE can be renamed.
			cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='OCU', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "ORIGINAL_CODE AND CATEGORY='OCU';";
			// SET takes each row's current CODE and DESC. Matching on CODE and category rather
			// than ID means two 'OCU' rows with the same CODE would both be updated.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "ORIGINAL_CODE", "CODE");
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The key is the original CODE of the deleted row.
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='OCU';";
			// Original is the version to use because a Deleted row has no current values to read.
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
					// Any failure, such as no current row, DBNull or a missing column, returns 0.
					// ID cannot be set.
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
					// Gives an empty string when there is no current row or the column holds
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
				// The row is written before param, so without a current row the setter throws and
				// param is unchanged. The write also makes a loaded row Modified for Save.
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
                // Follows the same order as the CODE setter: a failed row write leaves param
                // alone, and the row's new state is what Save later detects.
                currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
            }
        }
		#endregion
    
		#region ColumnNames
		/// <summary>
		/// Constants for the column names read by the indexers above.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
            public const string DESC = "DESC";

		}
		#endregion
	}
}
