/*
 * Keeps an in-memory DataSet of rows from the Companies table and exposes one of them at a time,
 * the current row, through string properties. Rows enter the set through LoadAll, LoadByKey or
 * AddNew. Rewind and MoveNext step the current row through the first table's default view, and
 * DeleteCurrentRow marks it for removal. Each property setter writes both to the current row and
 * to the shared param dictionary. Save builds insert, update and delete commands from that
 * dictionary, has the adapter push the set's changes, and then resets the dictionary to empty
 * strings.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// The provider-specific pieces (command, adapter, parameter prefix, active connection, connect
    /// string) are reached through members that this class does not declare itself.
    /// </summary>
    public class _COMPANIES : myDBConnect
    {
        /// <summary>
        /// Optional transaction from a constructor. GetTransaction returns it as is, so with the
        /// parameterless constructor it stays null and commands get a null transaction.
        /// </summary>
        private IDbTransaction transaction;
        /// <summary>
        /// Replaced on each load and on each Save, so it holds whichever adapter was used last.
        /// </summary>
        private IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection prefers it over the base ActiveConnection.
        /// </summary>
        private IDbConnection connection;

        /// <summary>
        /// The condition 1=0 matches no row, so filling with this query in AddNew yields the
        /// Companies columns as an empty table without reading data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM Companies WHERE 1=0";
        /// <summary>
        /// Only Tables[0] is ever read. Fill appends, so repeated loads add rows to the same table
        /// unless ClearDataSet is called between them.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// The row every property getter and setter acts on. It is null until a load, AddNew or
        /// Rewind finds a row, and setters throw while it is null.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView, created by Rewind and advanced by
        /// MoveNext; null means there is nothing to step through.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Values for command parameters, keyed by GetParamSyntax() plus the column name. Setters
        /// copy each assigned value here and Save builds its commands from it.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        

        // Constructor Methods
        public _COMPANIES()
        {
            // Registers each column key with a null value, so all 25 keys exist before any setter
            // runs.
            param.Add(this.GetParamSyntax() + "CompanyCode", null);
            param.Add(this.GetParamSyntax() + "CompanyName", null);
            param.Add(this.GetParamSyntax() + "RegistrationNumber", null);
            param.Add(this.GetParamSyntax() + "PhoneNumber", null);
            param.Add(this.GetParamSyntax() + "FaxNumber", null);
            param.Add(this.GetParamSyntax() + "EmailAddress", null);
            param.Add(this.GetParamSyntax() + "WebsiteAddress", null);
            param.Add(this.GetParamSyntax() + "Address1", null);
            param.Add(this.GetParamSyntax() + "Address2", null);
            param.Add(this.GetParamSyntax() + "Address3", null);
            param.Add(this.GetParamSyntax() + "City", null);
            param.Add(this.GetParamSyntax() + "PostalCode", null);
            param.Add(this.GetParamSyntax() + "Description", null);
            param.Add(this.GetParamSyntax() + "IRSource", null);
            param.Add(this.GetParamSyntax() + "IROrgIDType", null);
            param.Add(this.GetParamSyntax() + "IROrgIDNumber", null);
            param.Add(this.GetParamSyntax() + "CPFAccount", null);
            param.Add(this.GetParamSyntax() + "CPFVolAccount", null);
            param.Add(this.GetParamSyntax() + "MSOAccount", null);
            param.Add(this.GetParamSyntax() + "Account4", null);
            param.Add(this.GetParamSyntax() + "Account5", null);
            param.Add(this.GetParamSyntax() + "Account6", null);
            param.Add(this.GetParamSyntax() + "IncomeTax", null);
            param.Add(this.GetParamSyntax() + "Photograph", null);
            param.Add(this.GetParamSyntax() + "PROFILECODE", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the parameter keys exist, then keeps the
        /// transaction. The connection stays null, so GetConnection falls back to ActiveConnection.
        /// </summary>
        public _COMPANIES(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Like the overload above, but also fixes the connection that every command will use.
        /// </summary>
        public _COMPANIES(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        //this is called only when IDbTransaction and IDbConnection is already defined in other classess.
        public _COMPANIES(IDbConnection connection, IDbTransaction transaction)
        {
            // This overload does not chain to this(), so param starts empty. Setters add their
            // keys through the indexer as they assign, and InitializeParam adds all of them.
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Sets every parameter value to an empty string rather than null. Save calls this after a
        /// successful update, so values set for one save do not carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[this.GetParamSyntax() + "CompanyCode"] = "";
            param[this.GetParamSyntax() + "CompanyName"] = "";
            param[this.GetParamSyntax() + "RegistrationNumber"] = "";
            param[this.GetParamSyntax() + "PhoneNumber"] = "";
            param[this.GetParamSyntax() + "FaxNumber"] = "";
            param[this.GetParamSyntax() + "EmailAddress"] = "";
            param[this.GetParamSyntax() + "WebsiteAddress"] = "";
            param[this.GetParamSyntax() + "Address1"] = "";
            param[this.GetParamSyntax() + "Address2"] = "";
            param[this.GetParamSyntax() + "Address3"] = "";
            param[this.GetParamSyntax() + "City"] = "";
            param[this.GetParamSyntax() + "PostalCode"] = "";
            param[this.GetParamSyntax() + "Description"] = "";
            param[this.GetParamSyntax() + "IRSource"] = "";
            param[this.GetParamSyntax() + "IROrgIDType"] = "";
            param[this.GetParamSyntax() + "IROrgIDNumber"] = "";
            param[this.GetParamSyntax() + "CPFAccount"] = "";
            param[this.GetParamSyntax() + "CPFVolAccount"] = "";
            param[this.GetParamSyntax() + "MSOAccount"] = "";
            param[this.GetParamSyntax() + "Account4"] = "";
            param[this.GetParamSyntax() + "Account5"] = "";
            param[this.GetParamSyntax() + "Account6"] = "";
            param[this.GetParamSyntax() + "IncomeTax"] = "";
            param[this.GetParamSyntax() + "Photograph"] = "";
            param[this.GetParamSyntax() + "PROFILECODE"] = "";
        }

        /// <summary>
        /// Appends a blank row in Added state and makes it current, so the setters can fill it
        /// before Save inserts it.
        /// </summary>
        public virtual void AddNew()
        {
            // The schema query runs only when no table exists yet. After any earlier load or after
            // ClearDataSet, the new row joins that same table.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand aCommand = this.GetCommand();
                aCommand.Connection = this.GetConnection();
                aCommand.CommandType = CommandType.Text;
                aCommand.Transaction = this.GetTransaction();
                aCommand.CommandText = SelectSQL;
                dataAdapter = this.GetAdapter();
                dataAdapter.SelectCommand = aCommand;
                dataAdapter.Fill(dataSet);
            }
            // NewRow gives the row the table's columns; adding it to Rows is what puts it in Added
            // state, so Save sees it.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends every Companies row to the data set and positions on the first row of the view.
        /// Returns whether the table holds any row at all.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool hasRows = false;
            // This adapter overload takes the query and connect string. The select command's
            // transaction and connection are then overwritten, so the fill uses this class's
            // connection and transaction.
            dataAdapter = this.GetAdapter("SELECT * FROM Companies;", this.GetConnectString);
            dataAdapter.SelectCommand.Transaction = this.GetTransaction();
            dataAdapter.SelectCommand.Connection = this.GetConnection();
            dataAdapter.Fill(dataSet);
            // The count also covers rows left from earlier loads, so true can be returned even
            // when this query added nothing.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                hasRows = true;
            }
            // Rewind replaces the currentRow chosen just above with the first row of the default
            // view, which leaves out rows marked Deleted.
            this.Rewind();
            return hasRows;
        }

        /// <summary>
        /// Fills the data set with the company whose CompanyCode equals the argument and makes the
        /// first row it loaded current. It does not reset the enumerator, so call Rewind before
        /// walking rows with MoveNext.
        /// </summary>
        public virtual bool LoadByKey(string CompanyCode)
        {
            bool hasRows = false;
            // This local dictionary hides the param field, so the lookup leaves the values
            // gathered for Save untouched, and the Clear below empties only this local copy.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(this.GetParamSyntax() + "CompanyCode", CompanyCode);
            IDbCommand aCommand = CreateParameters(param);
            aCommand.CommandType = CommandType.Text;
            // The key is bound as a parameter rather than joined into the SQL text.
            aCommand.CommandText = "SELECT * FROM Companies WHERE CompanyCode = " + this.GetParamSyntax() + "CompanyCode;";
                                    
            aCommand.Connection = this.GetConnection();
            aCommand.Transaction = this.GetTransaction();
            dataAdapter = this.GetAdapter();
            dataAdapter.SelectCommand = aCommand;
            // Fill returns the number of rows it added, which locates the new batch at the end of
            // the table.
            int added = dataAdapter.Fill(dataSet);
            if (added > 0)
            {
                // Count minus added is the index of the first newly loaded row. With 3 rows
                // already held and 1 added, Count is 4 and Rows[3] becomes current.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
                hasRows = true;
            }
            param.Clear();
            return hasRows;
        }

        /// <summary>
        /// Pushes the first table's Added, Modified and Deleted rows to the database in one adapter
        /// Update, then resets param.
        /// </summary>
        public virtual void Save()
        {
            bool Added = false;
            bool Modified = false;
            bool Deleted = false;
            try
            {
                // Scans row states so that only the commands some row needs are built; Unchanged
                // rows set no flag.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added: Added = true; break;
                            case DataRowState.Modified: Modified = true; break;
                            case DataRowState.Deleted: Deleted = true; break;
                        }
                    }
                }

                // DataAdapter.Update throws when it meets a changed row whose command is unset.
                // That is why each flag raised above must be matched by its command below.
                dataAdapter = this.GetAdapter();
                if (Added)
                {
                    // Built from the param field, which holds the values last assigned through the
                    // setters, or empty strings after an earlier Save.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = this.GetConnection();
                    dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }
                if (Modified)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }
                if (Deleted)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }
                // Update runs the matching command for each changed row. On success rows become
                // Unchanged and Deleted rows leave the table.
                dataAdapter.Update(dataSet);
                // Reached only when Update did not throw, so a failed save keeps the assigned
                // values in param.
                this.InitializeParam();
            }
            catch (Exception e)
            {
                // The new exception carries the original message text but not the original
                // exception. Callers therefore see type Exception whatever failed, including the
                // IndexOutOfRangeException raised when no table has been loaded yet.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Every command in this class uses this connection: the one given to a constructor,
        /// otherwise the base ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null) return connection;
            else return this.ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// DataRow.Delete marks a loaded row Deleted, and the next Save removes it. A row added by
        /// AddNew and never saved is dropped from the table at once, so nothing is sent for it.
        /// currentRow still references the row afterwards.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Reports Detached when there is no table or no current row, the same state a dropped
        /// unsaved row has.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        //public properties

        public int RowCount
        {
            get
            {
                int rowCount = 0;
                // Counts the default view, which hides Deleted rows. For example, 5 loaded rows
                // with one deleted give 4, while Rows.Count is still 5.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }

        /// <summary>
        /// Puts the cursor on the first row of the default view and leaves the enumerator there, so
        /// the next MoveNext yields the second row. With an empty view both stay null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            // Indexing Tables[0] throws when no table exists yet rather than giving null, so
            // Rewind needs a prior load or AddNew.
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first MoveNext is consumed here, so currentRow is valid without the
                    // caller moving.
                    enumerator.MoveNext();
                    DataRowView drv = (DataRowView)enumerator.Current;
                    currentRow = drv.Row;
                }
            }
        }

        /// <summary>
        /// Returns true when it moved to another row. At the end it returns false and currentRow
        /// stays on the last row. With 3 rows: Rewind gives row 0, then true (row 1), true (row 2),
        /// false.
        /// </summary>
        public bool MoveNext()
        {
            bool eof = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView drv = (DataRowView)enumerator.Current;
                currentRow = drv.Row;
                eof = true;
            }
            return eof;
        }

        //this method is to clear the dataset of the previous queries
        //granting a new query to open e new recordset
        public bool ClearDataSet()
        {
            bool valid = false;
            // DataSet.Clear removes rows from all tables but keeps their columns, so a later
            // AddNew skips the schema query. currentRow and the enumerator are not reset, so use
            // Rewind or a load before the properties.
            dataSet.Clear();
            // True only when a table exists and is now empty; false if nothing was ever loaded.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) valid = true;
            return valid;
        }

        /// <summary>
        /// Exposes the live data set, not a copy; the setter discards any value assigned to it.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
            set { }
        }

        //protected methods
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // The column list and the VALUES list must stay in the same order. Each value is named
            // GetParamSyntax() plus its column, matching the keys CreateParameters receives from
            // param.
            IDbCommand comm = CreateParameters(param);
            comm.CommandType = CommandType.Text;
            comm.CommandText = "INSERT INTO Companies(CompanyCode, CompanyName, RegistrationNumber, PhoneNumber, FaxNumber, EmailAddress, WebsiteAddress, Address1, Address2, Address3, City, PostalCode, Description, IRSource, IROrgIDType, IROrgIDNumber, CPFAccount, CPFVolAccount, MSOAccount, Account4, Account5, Account6, IncomeTax, Photograph, PROFILECODE) VALUES (" + this.GetParamSyntax() + "CompanyCode, " + this.GetParamSyntax() + "CompanyName, " + this.GetParamSyntax() + "RegistrationNumber, " + this.GetParamSyntax() + "PhoneNumber, " + this.GetParamSyntax() + "FaxNumber, " + this.GetParamSyntax() + "EmailAddress, " + this.GetParamSyntax() + "WebsiteAddress, " + this.GetParamSyntax() + "Address1, " + this.GetParamSyntax() + "Address2, " + this.GetParamSyntax() + "Address3, " + this.GetParamSyntax() + "City, " + this.GetParamSyntax() + "PostalCode, " + this.GetParamSyntax() + "Description, " + this.GetParamSyntax() + "IRSource, " + this.GetParamSyntax() + "IROrgIDType, " + this.GetParamSyntax() + "IROrgIDNumber, " + this.GetParamSyntax() + "CPFAccount, " + this.GetParamSyntax() + "CPFVolAccount, " + this.GetParamSyntax() + "MSOAccount, " + this.GetParamSyntax() + "Account4, " + this.GetParamSyntax() + "Account5, " + this.GetParamSyntax() + "Account6, " + this.GetParamSyntax() + "IncomeTax, " + this.GetParamSyntax() + "Photograph, " + this.GetParamSyntax() + "PROFILECODE);";
            
            return comm;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand comm = CreateParameters(param);
            comm.CommandType = CommandType.Text;
            // SET and WHERE share the single CompanyCode parameter, so the row updated is the one
            // whose code equals the value now in param. A changed code in param targets the row
            // holding the new code.
            comm.CommandText = "UPDATE Companies SET CompanyCode=" + this.GetParamSyntax() + "CompanyCode, CompanyName=" + this.GetParamSyntax() + "CompanyName, RegistrationNumber=" + this.GetParamSyntax() + "RegistrationNumber, PhoneNumber=" + this.GetParamSyntax() + "PhoneNumber, FaxNumber=" + this.GetParamSyntax() + "FaxNumber, EmailAddress=" + this.GetParamSyntax() + "EmailAddress, WebsiteAddress=" + this.GetParamSyntax() + "WebsiteAddress, Address1=" + this.GetParamSyntax() + "Address1, Address2=" + this.GetParamSyntax() + "Address2, Address3=" + this.GetParamSyntax() + "Address3, City=" + this.GetParamSyntax() + "City, PostalCode=" + this.GetParamSyntax() + "PostalCode, Description=" + this.GetParamSyntax() + "Description, IRSource=" + this.GetParamSyntax() + "IRSource, IROrgIDType=" + this.GetParamSyntax() + "IROrgIDType, IROrgIDNumber=" + this.GetParamSyntax() + "IROrgIDNumber, CPFAccount=" + this.GetParamSyntax() + "CPFAccount, CPFVolAccount=" + this.GetParamSyntax() + "CPFVolAccount, MSOAccount=" + this.GetParamSyntax() + "MSOAccount, Account4=" + this.GetParamSyntax() + "Account4, Account5=" + this.GetParamSyntax() + "Account5, Account6=" + this.GetParamSyntax() + "Account6, IncomeTax=" + this.GetParamSyntax() + "IncomeTax, Photograph=" + this.GetParamSyntax() + "Photograph, PROFILECODE=" + this.GetParamSyntax() + "PROFILECODE WHERE CompanyCode=" + this.GetParamSyntax() + "CompanyCode;";
            
            return comm;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand comm = CreateParameters(param);
            comm.CommandType = CommandType.Text;
            // Deletes by the CompanyCode value in param, so that value must name the row to remove
            // when Save runs.
            comm.CommandText = "DELETE FROM Companies WHERE CompanyCode=" + this.GetParamSyntax() + "CompanyCode;";
            return comm;
        }

        /// <summary>
        /// Column-name constants matching the names used by the properties and the SQL; nothing in
        /// this class reads them.
        /// </summary>
        public class ColumnNames
        {
            public const string CompanyCode = "CompanyCode";
            public const string CompanyName = "CompanyName";
            public const string RegistrationNumber = "RegistrationNumber";
            public const string PhoneNumber = "PhoneNumber";
            public const string FaxNumber = "FaxNumber";
            public const string EmailAddress = "EmailAddress";
            public const string WebsiteAddress = "WebsiteAddress";
            public const string Address1 = "Address1";
            public const string Address2 = "Address2";
            public const string Address3 = "Address3";
            public const string City = "City";
            public const string PostalCode = "PostalCode";
            public const string Description = "Description";
            public const string IRSource = "IRSource";
            public const string IROrgIDType = "IROrgIDType";
            public const string IROrgIDNumber = "IROrgIDNumber";
            public const string CPFAccount = "CPFAccount";
            public const string CPFVolAccount = "CPFVolAccount";
            public const string MSOAccount = "MSOAccount";
            public const string Account4 = "Account4";
            public const string Account5 = "Account5";
            public const string Account6 = "Account6";
            public const string IncomeTax = "IncomeTax";
            public const string Photograph = "Photograph";
            public const string PROFILECODE = "PROFILECODE";
        }

        /// <summary>
        /// Reading casts the cell to string. A DBNull cell, a null current row or any other failure
        /// yields an empty string instead of an exception.
        /// </summary>
        public virtual string CompanyCode
        {
            get
            {
                try
                {
                    return ((string)currentRow["CompanyCode"]);
                }
                catch
                {
                    return "";
                }
            }
            // Writes both the row, which Update walks, and param, from which the commands take
            // their values. With no current row the row write throws before param changes.
            set
            {
                currentRow["CompanyCode"] = value;
                param[this.GetParamSyntax() + "CompanyCode"] = value;
            }
        }
        public virtual string CompanyName
        {
            get
            {
                try
                {
                    return ((string)currentRow["CompanyName"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CompanyName"] = value;
                param[this.GetParamSyntax() + "CompanyName"] = value;
            }
        }
        public virtual string RegistrationNumber
        {
            get
            {
                try
                {
                    return ((string)currentRow["RegistrationNumber"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["RegistrationNumber"] = value;
                param[this.GetParamSyntax() + "RegistrationNumber"] = value;
            }
        }
        public virtual string PhoneNumber
        {
            get
            {
                try
                {
                    return ((string)currentRow["PhoneNumber"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["PhoneNumber"] = value;
                param[this.GetParamSyntax() + "PhoneNumber"] = value;
            }
        }
        public virtual string FaxNumber
        {
            get
            {
                try
                {
                    return ((string)currentRow["FaxNumber"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["FaxNumber"] = value;
                param[this.GetParamSyntax() + "FaxNumber"] = value;
            }
        }
        /// <summary>
        /// No format check happens here; the value goes to the row and to param exactly as given.
        /// </summary>
        public virtual string EmailAddress
        {
            get
            {
                try
                {
                    return ((string)currentRow["EmailAddress"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EmailAddress"] = value;
                param[this.GetParamSyntax() + "EmailAddress"] = value;
            }
        }
        public virtual string WebsiteAddress
        {
            get
            {
                try
                {
                    return ((string)currentRow["WebsiteAddress"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["WebsiteAddress"] = value;
                param[this.GetParamSyntax() + "WebsiteAddress"] = value;
            }
        }
        public virtual string Address1
        {
            get
            {
                try
                {
                    return ((string)currentRow["Address1"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Address1"] = value;
                param[this.GetParamSyntax() + "Address1"] = value;
            }
        }
        public virtual string Address2
        {
            get
            {
                try
                {
                    return ((string)currentRow["Address2"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Address2"] = value;
                param[this.GetParamSyntax() + "Address2"] = value;
            }
        }
        public virtual string Address3
        {
            get
            {
                try
                {
                    return ((string)currentRow["Address3"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Address3"] = value;
                param[this.GetParamSyntax() + "Address3"] = value;
            }
        }
        public virtual string City
        {
            get
            {
                try
                {
                    return ((string)currentRow["City"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["City"] = value;
                param[this.GetParamSyntax() + "City"] = value;
            }
        }
        public virtual string PostalCode
        {
            get
            {
                try
                {
                    return ((string)currentRow["PostalCode"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["PostalCode"] = value;
                param[this.GetParamSyntax() + "PostalCode"] = value;
            }
        }
        public virtual string Description
        {
            get
            {
                try
                {
                    return ((string)currentRow["Description"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Description"] = value;
                param[this.GetParamSyntax() + "Description"] = value;
            }
        }
        public virtual string IRSource
        {
            get
            {
                try
                {
                    return ((string)currentRow["IRSource"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IRSource"] = value;
                param[this.GetParamSyntax() + "IRSource"] = value;
            }
        }
        public virtual string IROrgIDType
        {
            get
            {
                try
                {
                    return ((string)currentRow["IROrgIDType"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IROrgIDType"] = value;
                param[this.GetParamSyntax() + "IROrgIDType"] = value;
            }
        }
        public virtual string IROrgIDNumber
        {
            get
            {
                try
                {
                    return ((string)currentRow["IROrgIDNumber"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IROrgIDNumber"] = value;
                param[this.GetParamSyntax() + "IROrgIDNumber"] = value;
            }
        }
        public virtual string CPFAccount
        {
            get
            {
                try
                {
                    return ((string)currentRow["CPFAccount"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CPFAccount"] = value;
                param[this.GetParamSyntax() + "CPFAccount"] = value;
            }
        }
        public virtual string CPFVolAccount
        {
            get
            {
                try
                {
                    return ((string)currentRow["CPFVolAccount"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CPFVolAccount"] = value;
                param[this.GetParamSyntax() + "CPFVolAccount"] = value;
            }
        }
        public virtual string MSOAccount
        {
            get
            {
                try
                {
                    return ((string)currentRow["MSOAccount"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MSOAccount"] = value;
                param[this.GetParamSyntax() + "MSOAccount"] = value;
            }
        }
        public virtual string Account4
        {
            get
            {
                try
                {
                    return ((string)currentRow["Account4"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Account4"] = value;
                param[this.GetParamSyntax() + "Account4"] = value;
            }
        }
        public virtual string Account5
        {
            get
            {
                try
                {
                    return ((string)currentRow["Account5"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Account5"] = value;
                param[this.GetParamSyntax() + "Account5"] = value;
            }
        }
        public virtual string Account6
        {
            get
            {
                try
                {
                    return ((string)currentRow["Account6"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Account6"] = value;
                param[this.GetParamSyntax() + "Account6"] = value;
            }
        }
        /// <summary>
        /// Held as a string like every other column here; callers must convert it themselves if
        /// they need a number.
        /// </summary>
        public virtual string IncomeTax
        {
            get
            {
                try
                {
                    return ((string)currentRow["IncomeTax"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IncomeTax"] = value;
                param[this.GetParamSyntax() + "IncomeTax"] = value;
            }
        }
        /// <summary>
        /// Read and written as a string like the rest. If the column holds another type the cast
        /// fails, and the getter returns an empty string.
        /// </summary>
        public virtual string Photograph
        {
            get
            {
                try
                {
                    return ((string)currentRow["Photograph"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["Photograph"] = value;
                param[this.GetParamSyntax() + "Photograph"] = value;
            }
        }
        /// <summary>
        /// Last of the 25 columns. Like the others, its setter needs a current row and updates
        /// param only after the row write succeeds.
        /// </summary>
        public virtual string PROFILECODE
        {
            get
            {
                try
                {
                    return ((string)currentRow["PROFILECODE"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["PROFILECODE"] = value;
                param[this.GetParamSyntax() + "PROFILECODE"] = value;
            }
        }
    }
}
