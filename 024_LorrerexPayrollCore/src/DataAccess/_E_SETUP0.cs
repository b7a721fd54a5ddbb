/*
 * Reads and writes rows of the E_SETUP0 table through a DataSet with one DataTable and a cursor,
 * currentRow, that points at one of its rows. LoadAll, either LoadByKey, or AddNew's empty schema
 * query fill the table. Rewind and MoveNext walk its default view, and the typed properties read
 * the current row. When set, the properties also copy the value into the shared param dictionary.
 * Save checks each row's state, builds only the needed insert, update or delete commands from that
 * dictionary, lets the adapter apply them, then resets the dictionary to empty strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Instance state (dataSet, currentRow, enumerator, param) is shared by all methods, so loads,
    /// navigation and property calls all act on the same cursor.
    /// </summary>
    public class _E_SETUP0 : myDBConnect
    {
        /// <summary>
        /// WHERE 1=0 matches no rows, so filling with it creates the table's columns without
        /// loading data; AddNew relies on this to get a schema for NewRow.
        /// </summary>
        private string SelectSQL = "SELECT * FROM E_SETUP0 WHERE 1=0";

        /// <summary>
        /// Cursor for the property accessors; null until a load, AddNew or Rewind sets it, and
        /// while null the getters return empty strings and the setters throw.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Enumerator over the table's DefaultView, created by Rewind and advanced by MoveNext;
        /// while null, MoveNext returns false.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Fill appends into this one DataSet across loads, so rows from earlier loads stay until
        /// ClearDataSet; Tables[0] is the only table used.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Values passed to CreateParameters when Save builds its commands; each key is the
        /// GetParamSyntax prefix plus a column name, and property setters keep the values in step
        /// with the latest value written.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        public _E_SETUP0()
        {
            // Registers all seven keys up front, each starting as null, so setters and
            // InitializeParam index existing entries.
            param.Add(GetParamSyntax() + "PARAM", null);
            param.Add(GetParamSyntax() + "VALUE", null);
            param.Add(GetParamSyntax() + "MEMO", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESCR", null);
            param.Add(GetParamSyntax() + "SUB_CATEGORY", null);
            param.Add(GetParamSyntax() + "SORT_ORDER", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor first so param is populated before the given
        /// connection and transaction are stored.
        /// </summary>
        public _E_SETUP0(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Resets every parameter to an empty string rather than null; Save calls it after Update
        /// succeeds so the next save starts from blank values.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "PARAM"] = "";
            param[GetParamSyntax() + "VALUE"] = "";
            param[GetParamSyntax() + "MEMO"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESCR"] = "";
            param[GetParamSyntax() + "SUB_CATEGORY"] = "";
            param[GetParamSyntax() + "SORT_ORDER"] = "";
        }
        public virtual void AddNew()
        {
            // Only the first AddNew runs the schema query; later calls reuse the existing table,
            // so several new rows can be added before one Save.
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
            // The new row becomes the cursor and is in the Added state, which Save detects to
            // build the insert command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual bool LoadAll()
        {
            bool success = false;
            // This load builds its adapter from SQL text and GetConnectString instead of
            // GetConnection, and only the transaction is attached afterward.
            dataAdapter = GetAdapter("SELECT" + " * FROM E_SETUP0;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);

            // Success reflects the table's total row count, so rows kept from an earlier load also
            // count.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }

            // Rewind replaces the cursor with the first row of the default view, or with null when
            // the view is empty.
            Rewind();
            return success;
        }

        public virtual bool LoadByKey(string sCategory, string sParam)
        {
            bool success = false;
            // This local dictionary shadows the param field, so the key values here and the Clear
            // below never touch the values Save uses.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CATEGORY", sCategory);
            param.Add(GetParamSyntax() + "PARAM", sParam);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The key values are bound as parameters named with the same prefix as the dictionary
            // keys, not spliced into the SQL text.
            cmd.CommandText = "SELECT * FROM E_SETUP0 WHERE CATEGORY=" + GetParamSyntax() + "CATEGORY AND [PARAM]=" + GetParamSyntax() + "PARAM;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Fill adds the matched rows after any rows already in the table. The first row added
            // by this call becomes the current row.
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // If nothing matched, the row count is unchanged, the cursor keeps its previous row
            // and the method returns false.
            if (dataSet.Tables[0].Rows.Count > before)
            {
                currentRow = dataSet.Tables[0].Rows[before];
                success = true;
            }
            param.Clear();

            return success;
        }

        /// <summary>
        /// Same as the two-key overload but also filters on SUB_CATEGORY, so all three values must
        /// match.
        /// </summary>
        public virtual bool LoadByKey(string sCategory, string sSubCategory, string sParam)
        {
            bool success = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CATEGORY", sCategory);
            param.Add(GetParamSyntax() + "SUB_CATEGORY", sSubCategory);
            param.Add(GetParamSyntax() + "PARAM", sParam);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM E_SETUP0 WHERE CATEGORY=" + GetParamSyntax() + "CATEGORY AND [PARAM]=" + GetParamSyntax() + "PARAM AND SUB_CATEGORY=" + GetParamSyntax() + "SUB_CATEGORY;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Example: with 4 rows already loaded, before is 4; if Fill adds 1 row, it sits at
            // index 4 and becomes the cursor.
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > before)
            {
                currentRow = dataSet.Tables[0].Rows[before];
                success = true;
            }
            param.Clear();

            return success;
        }

        public virtual void Save()
        {
            // Each flag is set if at least one row has that state; Unchanged rows set none.
            bool insert = false;
            bool update = false;
            bool delete = false;
            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case System.Data.DataRowState.Added:
                                insert = true;
                                break;
                            case System.Data.DataRowState.Modified:
                                update = true;
                                break;
                            case System.Data.DataRowState.Deleted:
                                delete = true;
                                break;
                        }
                    }
                }
                // A fresh adapter per save carries only the commands the flags call for, one for
                // each changed row state present in the table.
                dataAdapter = GetAdapter();
                if (insert)
                {
                    // The commands are built from the param field, which holds the values last
                    // written through the property setters since the last reset.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (update)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (delete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the matching command for each Added, Modified or Deleted row in
                // Tables[0]; on success those rows are accepted, so saved rows become Unchanged
                // and deleted rows leave the table.
                dataAdapter.Update(dataSet);
                // Runs only when Update did not throw, so a failed save leaves the parameter
                // values in place.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing table when nothing was loaded, is rethrown as a
                // plain Exception carrying only the inner message.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        /// <summary>
        /// Prefers the connection passed to the constructor or set on the field; otherwise falls
        /// back to the base class's ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// May be null when no transaction was supplied; commands then carry no transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // Marks a loaded row Deleted so Save issues the delete; a row that was Added and
                // never saved is removed from the table outright instead.
                currentRow.Delete();
            }
        }
        public DataRowState RowState()
        {
            // Returns Detached when there is no cursor, so callers can tell that no row is
            // selected from a real row state.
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
                int rows = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // Counts the default view, which by default omits rows marked Deleted, so the
                    // count drops after DeleteCurrentRow even before Save.
                    rows = dataSet.Tables[0].DefaultView.Count;
                }
                return rows;
            }
        }

        public void Rewind()
        {
            // Both are cleared first so an empty view leaves no old cursor or enumerator behind.
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator is advanced once here, so the first row is current on return
                    // and the first MoveNext moves to the second.
                    enumerator.MoveNext();
                    DataRowView curView = enumerator.Current as DataRowView;
                    currentRow = curView.Row;
                }
            }
        }

        public bool MoveNext()
        {
            bool success = false;
            // Example: a view with 3 rows gives row 0 after Rewind, then true twice (rows 1 and
            // 2), then false with the cursor left on row 2.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView curView = enumerator.Current as DataRowView;
                currentRow = curView.Row;
                success = true;
            }
            return success;
        }

        public bool ClearDataSet()
        {
            bool success = false;
            // Clear removes rows but keeps tables and columns, so a later AddNew skips the schema
            // query.
            dataSet.Clear();
            // Returns false when no table was ever filled, since then there is no table to report
            // as emptied.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                success = true;
            return success;
        }
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }

        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // PARAM and CATEGORY are inserted with the other five columns; the update and delete
            // commands use this pair to identify a row.
            cmd.CommandText = "INSERT INTO E_SETUP0(PARAM, VALUE, MEMO, CATEGORY, DESCR, SUB_CATEGORY, SORT_ORDER) VALUES (" + GetParamSyntax() + "PARAM, " + GetParamSyntax() + "VALUE, " + GetParamSyntax() + "MEMO, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "SUB_CATEGORY, " + GetParamSyntax() + "SORT_ORDER);";
            return cmd;

        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // PARAM and CATEGORY appear only in WHERE, so this command never changes a row's key;
            // SUB_CATEGORY is updated, not matched.
            cmd.CommandText = "UPDATE E_SETUP0 SET VALUE=" + GetParamSyntax() + "VALUE, MEMO=" + GetParamSyntax() + "MEMO, DESCR=" + GetParamSyntax() + "DESCR, SUB_CATEGORY=" + GetParamSyntax() + "SUB_CATEGORY, SORT_ORDER=" + GetParamSyntax() + "SORT_ORDER WHERE PARAM=" + GetParamSyntax() + "PARAM AND CATEGORY=" + GetParamSyntax() + "CATEGORY;";
            return cmd;

        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Deletes every row with the given PARAM and CATEGORY regardless of SUB_CATEGORY.
            cmd.CommandText = "DELETE FROM E_SETUP0 WHERE PARAM=" + GetParamSyntax() + "PARAM AND CATEGORY=" + GetParamSyntax() + "CATEGORY;";
            return cmd;

        }

        public virtual string PARAM
        {
            get
            {
                // Any failure, such as DBNull in the column or no current row, yields an empty
                // string rather than an exception.
                try
                {
                    return (string)currentRow["PARAM"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Writes to the row first, so with no current row this throws before param is
                // touched; the value also goes into param because Save builds its commands from
                // there.
                currentRow["PARAM"] = value;
                param[GetParamSyntax() + "PARAM"] = value;
            }
        }
        public virtual string VALUE
        {
            get
            {
                try
                {
                    return (string)currentRow["VALUE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["VALUE"] = value;
                param[GetParamSyntax() + "VALUE"] = value;
            }
        }
        public virtual string MEMO
        {
            get
            {
                try
                {
                    return (string)currentRow["MEMO"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MEMO"] = value;
                param[GetParamSyntax() + "MEMO"] = value;
            }
        }
        public virtual string CATEGORY
        {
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
            set
            {
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }
        public virtual string DESCR
        {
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
            set
            {
                currentRow["DESCR"] = value;
                param[GetParamSyntax() + "DESCR"] = value;
            }
        }
        public virtual string SUB_CATEGORY
        {
            get
            {
                try
                {
                    return (string)currentRow["SUB_CATEGORY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SUB_CATEGORY"] = value;
                param[GetParamSyntax() + "SUB_CATEGORY"] = value;
            }
        }
        public virtual string SORT_ORDER
        {
            get
            {
                try
                {
                    return (string)currentRow["SORT_ORDER"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SORT_ORDER"] = value;
                param[GetParamSyntax() + "SORT_ORDER"] = value;
            }
        }
        /// <summary>
        /// Constants equal to the column names that the properties and SQL text use.
        /// </summary>
        public class ColumnNames
        {
            public const string PARAM = "PARAM";
            public const string VALUE = "VALUE";
            public const string MEMO = "MEMO";
            public const string CATEGORY = "CATEGORY";
            public const string DESCR = "DESCR";
            public const string SUB_CATEGORY = "SUB_CATEGORY";
            public const string SORT_ORDER = "SORT_ORDER";
        }
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by each load and each Save, so it only holds the commands of the last
        /// operation.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;
    }
}
