/*
 * Keeps the CODE table rows with CATEGORY 'NAT' in one DataSet, loads them through data adapters
 * and writes changes back in a single adapter Update. Loads fill table zero and set currentRow.
 * Rewind and MoveNext step through that table's default view. The CODE and DESC setters change
 * currentRow and copy each value into param. Save looks at each row's state, builds only the
 * insert, update or delete commands those states call for, and sends every command over
 * GetConnection and the transaction field.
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
	///		<FileName>_NATIONALITY.cs</FileName>
	///		<DateCreated>12/01/2025</DateCreated>
	///		<Database>Payroll</Database>
	///		<Table>CODE</Table>
	///	</Header>
	// --------------------------------------------------------------------------------
	public class _NATIONALITY : myDBConnect
	{
		// --------------------------------------------------------------------------------
		//
		// Member Variables
		//
		// --------------------------------------------------------------------------------
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Each run of AddNew, either LoadByKey or Save puts a new adapter here; LoadAll fills
		/// through a local adapter and does not touch this field.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// Filled only by the two-argument constructor or by direct assignment; when it is null,
		/// GetConnection returns ActiveConnection instead.
		/// </summary>
		public System.Data.IDbConnection connection;

		/// <summary>
		/// AND 1=0 matches no row, so a Fill with this text yields the table's columns and no data.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='NAT' AND 1=0";
		/// <summary>
		/// Target of the ID, CODE and DESC properties. It is null until a load, AddNew or Rewind
		/// sets it, and the setters throw while it is null.
		/// </summary>
		private DataRow currentRow = null;
		// This enumerator is used to navigate thru the rows of the DataSet.
		private IEnumerator enumerator = null;
		/// <summary>
		/// Only Tables[0] is used. The first Fill creates it, and earlier rows stay in it across
		/// loads, so any of them that changed are written again by the next Save.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// The setters fill these in. Save binds its commands to each changed row's own columns.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();



		// -------------------------------------------------------------------------
		//
		// Public Methods
		//
		// -------------------------------------------------------------------------
		public _NATIONALITY()
		{
            // The keys start out null and receive 0 or empty strings from InitializeParam. Each
            // key carries the GetParamSyntax() prefix, which every lookup must repeat.
            param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
		}

        // -------------------------------------------------------------------------
        public _NATIONALITY(IDbTransaction transaction) : this() 
        {
            // Without a connection argument, commands use ActiveConnection but still join this
            // transaction.
            this.transaction = transaction;
        }
        // -------------------------------------------------------------------------
        public _NATIONALITY(IDbTransaction transaction, IDbConnection connection) : this() 
        {
            // All commands built later run on this connection inside this transaction.
            this.transaction = transaction;
            this.connection = connection;
        }

        // -------------------------------------------------------------------------
        public virtual void InitializeParam()
        {
            // Called after a successful Save, so the values stored by the setters return to empty
            // strings and ID to 0, not to the nulls the constructor set.
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
        }

        // -------------------------------------------------------------------------
        public virtual void AddNew()
        {
            // The schema query runs only when no table exists yet; otherwise the new row joins the
            // table an earlier load created.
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
            // Adding the row makes its state Added, which is what leads Save to attach the insert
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
            // The adapter starts from the connection string, but its command is moved to the
            // shared connection and transaction before Fill.
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='NAT';", GetConnectString ) ;
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet);
            // The count covers rows from earlier loads too, so this returns true even if this
            // query found nothing. For example, one earlier row and no new rows still return true.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                hasRows = true;
            }
            
			// Rewind overrides the row picked above with the first row of the default view, which
			// skips Deleted rows, and resets the enumerator used by MoveNext.
			this.Rewind();

            return hasRows;
        }


        // -------------------------------------------------------------------------
        public virtual bool LoadByKey( string CODE )
        {
			bool hasRows = false;

            // This local dictionary hides the field of the same name, so the lookup never changes
            // the field, and the Clear below empties only the local one.
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>() ;
			param.Add(GetParamSyntax() + "CODE", CODE);

			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// The key travels as a parameter. The category test keeps a CODE value shared with
			// another category from loading a row outside 'NAT'.
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'NAT';";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// The result is appended, and currentRow is the first row that this load added.
			int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			// When nothing matches, currentRow is left as it was and false is returned. Example:
			// with two rows already held and one match, rowsBefore is 2 and currentRow becomes
			// Rows[2].
			if (dataSet.Tables[0].Rows.Count > rowsBefore)
			{
				currentRow = dataSet.Tables[0].Rows[rowsBefore];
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
			// No category test appears in this query, so any CODE row with this ID loads, whatever
			// its category.
			cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // currentRow becomes the first row this fill added; on no match it is left as it was.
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
                // Only flags are set here. A single row in a state is enough to build that
                // command, and Unchanged or Detached rows add nothing.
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
                // The field's previous adapter from a load is replaced, so only the commands
                // attached below take part in this Update.
                dataAdapter = GetAdapter();
                if (newRow)
                {
                    // The commands take CODE and DESC from each row's columns, so every row in
                    // one Update is written with its own values.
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
                    // Deleted rows exist only for rows that were loaded or saved first. A row
                    // deleted after AddNew and before saving has already left the table.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Each changed row runs its matching command. On success the changes are accepted,
                // so rows read Unchanged and deleted rows disappear from the table.
                dataAdapter.Update(dataSet);
                // Not reached when Update fails, so param then keeps the last values the setters
                // wrote.
                this.InitializeParam();
            }
            catch (Exception ex)
            {
                // Only the original message survives, after a fixed prefix. The original exception
                // is not attached as an inner exception, so its type and stack trace are lost. A
                // DataSet with no table yet also ends up here, because Tables[0] throws.
                throw (new Exception("Error found with details: \n\t" + ex.Message));
            }
        }

        // -------------------------------------------------------------------------
        public IDbConnection GetConnection()
        {
			// A connection given to the constructor wins; otherwise the base class's
			// ActiveConnection is returned.
			if ( connection != null )
				return connection;
			else
				return this.ActiveConnection;
        }

        // -------------------------------------------------------------------------
        public IDbTransaction GetTransaction()
        {
            // Stays null for the parameterless constructor, in which case the commands carry no
            // transaction.
            return transaction;
        }

        // -------------------------------------------------------------------------
        public virtual void DeleteCurrentRow()
        {
            // Ignored when no row is current. An unsaved AddNew row is removed from the table
            // immediately, while a loaded row is only marked Deleted until the next Save deletes
            // it in the database.
            if ( this.currentRow!=null )
            {
                this.currentRow.Delete() ;
            }
        }

        // -------------------------------------------------------------------------
        public DataRowState RowState()
        {
            // Needs a table in the DataSet, because Tables[0] throws when there is none. Detached
            // is returned when no row is current.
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
					// Deleted rows are hidden by the default view, so this count falls after
					// DeleteCurrentRow while Rows.Count stays the same until Save.
					iResult = dataSet.Tables[0].DefaultView.Count;
				}
				return iResult;
			}
        }

        // -------------------------------------------------------------------------
        public void Rewind()
		{
			// Clearing both first means an empty view leaves no current row and MoveNext returns
			// false.
			currentRow = null;
			enumerator = null;

			if ( dataSet.Tables[0] != null )
			{
				if ( dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// This call lands on the first row, so the caller's first MoveNext reaches the
					// second. Example: for three rows, MoveNext gives true twice and then false.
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

			// False before the first Rewind, since there is no enumerator yet. Past the end,
			// currentRow stays on the last row.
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
			// Rows removed by Clear are not marked Deleted, so Save sends no deletes for them.
			// currentRow and enumerator are not reset, so Rewind should follow.
			dataSet.Clear();

			// False when no table exists yet, even though nothing is left.
			if ( dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0 )
				iResult = true;

			return iResult;
        }

        // -------------------------------------------------------------------------
        public System.Data.DataSet GetDataSet
		{
			// The same DataSet object the class works on, so edits made through it are written by
			// the next Save.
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
			// 'NAT' is a literal in the SQL, so every inserted row gets that category regardless
			// of its CATEGORY column. ID is not written, and DESC is bracketed as an SQL keyword.
			cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'NAT', " + GetParamSyntax() + "DESC);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The WHERE clause uses the row's original CODE, so a change to CODE itself still matches.
			cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='NAT', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "ORIGCODE AND CATEGORY='NAT';";
			// SET takes each row's current CODE and DESC. The WHERE key is CODE with the category,
			// not ID, so two 'NAT' rows sharing a CODE would both change.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "ORIGCODE", "CODE");
            return cmd;
        }

        // -------------------------------------------------------------------------
        protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
			// The delete key comes from the deleted row's original CODE.
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='NAT';";
			// Original is required because a row in the Deleted state has no current version.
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
					// Any failure, such as no current row, DBNull or a missing column, yields 0.
					// ID has no setter.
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
					// Yields an empty string when there is no current row or the column holds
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
				// The row write comes first, so with no current row this throws before param
				// changes. The write also marks a loaded row Modified for Save.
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
                // Uses the same order as the CODE setter: the row write can throw before param is
                // touched, and the row's new state is what Save later picks up.
                currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
            }
        }
		#endregion
    
		#region ColumnNames
		/// <summary>
		/// Constants for the column names used by the indexers above.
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
