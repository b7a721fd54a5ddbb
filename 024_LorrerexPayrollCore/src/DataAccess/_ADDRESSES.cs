/*
 * Keeps ADDRESSES rows in an in-memory DataSet and moves a single current row over its first
 * table. The load methods fill the set through a data adapter and point the current row at the
 * first row. The typed properties read and write columns of that row, and Save sends added,
 * modified and deleted rows back through commands built only for the kinds of change present. The
 * param dictionary is shared state: the constructor seeds it with one key per column, every setter
 * writes it, Save hands it to the command builders, and InitializeParam blanks it after a
 * successful save. To walk several rows, call Rewind after a load and then MoveNext until it
 * returns false; LoadAll calls Rewind itself.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _ADDRESSES : myDBConnect
    {
        /// <summary>
        /// Optional. GetTransaction returns it as it is, so when it is null every command runs with
        /// no transaction.
        /// </summary>
        public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is set, GetConnection returns it in place of the base class's ActiveConnection
        /// for every command this instance builds.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The condition 1=0 matches no rows, but Fill still creates the ADDRESSES table schema.
        /// AddNew relies on that to get a table it can build a new row from.
        /// </summary>
        private string SelectSQL = "SELECT * FROM ADDRESSES WHERE 1=0";
        /// <summary>
        /// This is the row that every property reads and writes. It stays null until a load finds a
        /// row or AddNew runs; while it is null, the getters fall back to their defaults through
        /// their catch blocks.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Set by Rewind over the first table's default view. While it is null, MoveNext returns
        /// false.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every load method fills this same set. Fill adds to the table already there, so rows
        /// from an earlier load stay unless ClearDataSet runs first.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Each key is the GetParamSyntax prefix followed by a column name, so it matches the
        /// placeholder written into the command text for that column.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Each constant equals the column name that the queries and properties below write out as
        /// a literal string.
        /// </summary>
        public class ColumnNames
        {
            public const string SPOUSENAME = "SPOUSENAME";
            public const string EMP_NO = "EMP_NO";
            public const string COUNTRY = "COUNTRY";
            public const string BLOCK_NO = "BLOCK_NO";
            public const string HOUSE_NO = "HOUSE_NO";
            public const string LEVEL = "LEVEL";
            public const string UNIT = "UNIT";
            public const string STREETNAME = "STREETNAME";
            public const string ADDRESS1 = "ADDRESS1";
            public const string ADDRESS2 = "ADDRESS2";
            public const string ADDRESS3 = "ADDRESS3";
            public const string CITY = "CITY";
            public const string POSTAL = "POSTAL";
            public const string EMERGENCYCONTACT = "EMERGENCYCONTACT";
            public const string CONTACTRELATIONSHIP = "CONTACTRELATIONSHIP";
            public const string ADDRESSTYPE = "ADDRESSTYPE";
            public const string PHONENUMBER = "PHONENUMBER";
            public const string MOBILENUMBER = "MOBILENUMBER";
            public const string PAGERNUMBER = "PAGERNUMBER";
            public const string EMAIL = "EMAIL";
            public const string ADDRESSID = "ADDRESSID";
            public const string COMPANYCODE = "COMPANYCODE";
        }


        /// <summary>
        /// Registers every column's key with a null value. Dictionary.Add throws on a duplicate
        /// key, so each column appears exactly once.
        /// </summary>
        public _ADDRESSES()
        {

		    param.Add(base.GetParamSyntax() + "SPOUSENAME", null);
		    param.Add(base.GetParamSyntax() + "EMP_NO", null);
		    param.Add(base.GetParamSyntax() + "COUNTRY", null);
		    param.Add(base.GetParamSyntax() + "BLOCK_NO", null);
		    param.Add(base.GetParamSyntax() + "HOUSE_NO", null);
		    param.Add(base.GetParamSyntax() + "LEVEL", null);
		    param.Add(base.GetParamSyntax() + "UNIT", null);
		    param.Add(base.GetParamSyntax() + "STREETNAME", null);
		    param.Add(base.GetParamSyntax() + "ADDRESS1", null);
		    param.Add(base.GetParamSyntax() + "ADDRESS2", null);
		    param.Add(base.GetParamSyntax() + "ADDRESS3", null);
		    param.Add(base.GetParamSyntax() + "CITY", null);
		    param.Add(base.GetParamSyntax() + "POSTAL", null);
		    param.Add(base.GetParamSyntax() + "EMERGENCYCONTACT", null);
		    param.Add(base.GetParamSyntax() + "CONTACTRELATIONSHIP", null);
		    param.Add(base.GetParamSyntax() + "ADDRESSTYPE", null);
		    param.Add(base.GetParamSyntax() + "PHONENUMBER", null);
		    param.Add(base.GetParamSyntax() + "MOBILENUMBER", null);
		    param.Add(base.GetParamSyntax() + "PAGERNUMBER", null);
		    param.Add(base.GetParamSyntax() + "EMAIL", null);
		    param.Add(base.GetParamSyntax() + "ADDRESSID", null);
		    param.Add(base.GetParamSyntax() + "COMPANYCODE", null);

        } 




        /// <summary>
        /// Chains to the parameterless constructor so param is filled before the connection and
        /// transaction are stored.
        /// </summary>
        public _ADDRESSES(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Blanks every value: an empty string for each text column and 0 for ADDRESSID, the only
        /// integer property.
        /// </summary>
        public virtual void InitializeParam() 
        {
		    param[base.GetParamSyntax() + "SPOUSENAME"] = "";
		    param[base.GetParamSyntax() + "EMP_NO"] = "";
		    param[base.GetParamSyntax() + "COUNTRY"] = "";
		    param[base.GetParamSyntax() + "BLOCK_NO"] = "";
		    param[base.GetParamSyntax() + "HOUSE_NO"] = "";
		    param[base.GetParamSyntax() + "LEVEL"] = "";
		    param[base.GetParamSyntax() + "UNIT"] = "";
		    param[base.GetParamSyntax() + "STREETNAME"] = "";
		    param[base.GetParamSyntax() + "ADDRESS1"] = "";
		    param[base.GetParamSyntax() + "ADDRESS2"] = "";
		    param[base.GetParamSyntax() + "ADDRESS3"] = "";
		    param[base.GetParamSyntax() + "CITY"] = "";
		    param[base.GetParamSyntax() + "POSTAL"] = "";
		    param[base.GetParamSyntax() + "EMERGENCYCONTACT"] = "";
		    param[base.GetParamSyntax() + "CONTACTRELATIONSHIP"] = "";
		    param[base.GetParamSyntax() + "ADDRESSTYPE"] = "";
		    param[base.GetParamSyntax() + "PHONENUMBER"] = "";
		    param[base.GetParamSyntax() + "MOBILENUMBER"] = "";
		    param[base.GetParamSyntax() + "PAGERNUMBER"] = "";
		    param[base.GetParamSyntax() + "EMAIL"] = "";
		    param[base.GetParamSyntax() + "ADDRESSID"] = 0;
		    param[base.GetParamSyntax() + "COMPANYCODE"] = "";
        }

        /// <summary>
        /// On the first call, when the set has no table yet, this runs the schema-only SelectSQL so
        /// Tables[0] exists with the ADDRESSES columns. Later calls skip the query and only append
        /// a row.
        /// </summary>
        public virtual void AddNew()
        {	
		    if(dataSet.Tables.Count ==0)
		    {
			    IDbCommand cmd = GetCommand();
			    cmd.Connection = GetConnection();
			    cmd.CommandType = System.Data.CommandType.Text;
			    cmd.Transaction = GetTransaction();	
			    cmd.CommandText = SelectSQL;
			    dataAdapter = GetAdapter();
			    dataAdapter.SelectCommand = cmd;	
			    dataAdapter.Fill(dataSet);
		    }
		    // NewRow alone gives a detached row. Adding it to Rows gives it the Added state, which
		    // makes Save attach an InsertCommand. The new row also becomes the current row for the
		    // setters.
		    currentRow = dataSet.Tables[0].NewRow();
		    dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Uses the GetAdapter overload that takes the query text and CONNECTSTRING, then points
        /// the select command at GetConnection and GetTransaction before filling. The result is
        /// true when the table holds any row after the fill.
        /// </summary>
        public virtual bool LoadAll()
        {	
		    bool sqlresult = false;

		    dataAdapter = GetAdapter("SELECT * FROM ADDRESSES;", CONNECTSTRING);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
		    dataAdapter.Fill(dataSet);

		    if (dataSet.Tables[0].Rows.Count > 0)
		    {	
			    currentRow = dataSet.Tables[0].Rows[0];
			    sqlresult = true;
		    }
		    // Rewind overwrites the current row set just above with the first row of the default
		    // view and starts the enumerator, so MoveNext can be called directly after LoadAll.
		    // The other load methods do not do this.
		    Rewind();
		    return sqlresult;
        }	

	    /// <summary>
	    /// Only the placeholder name is joined into the SQL text; the key value itself travels in
	    /// the parameter dictionary. The method returns true if the table has any row after the
	    /// fill, and that row becomes current.
	    /// </summary>
	    public virtual bool LoadByKey( int ADDRESSID )
        {
		    bool sqlresult = false;

		    Dictionary<string, object> dictionary = new Dictionary<string, object>();
		    dictionary.Add(base.GetParamSyntax() + "ADDRESSID", ADDRESSID);

		    IDbCommand cmd = CreateParameters(dictionary);
		    cmd.Connection = GetConnection();
		    cmd.CommandType = System.Data.CommandType.Text;
		    cmd.CommandText = "SELECT * FROM ADDRESSES WHERE ADDRESSID = " + base.GetParamSyntax() + "ADDRESSID;";
            cmd.Transaction = GetTransaction();

		    dataAdapter = GetAdapter();
		    dataAdapter.SelectCommand = cmd;
		    dataAdapter.Fill(dataSet);

		    if(dataSet.Tables[0].Rows.Count > 0)
		    {
			    currentRow = dataSet.Tables[0].Rows[0];
			    sqlresult = true;
		    }
		    dictionary.Clear();
		    dictionary = null;

		    return sqlresult;
        }

	    /// <summary>
	    /// Same pattern as LoadByKey, filtered on EMP_NO. Several rows can match; the first becomes
	    /// current, and Rewind followed by MoveNext visits the rest.
	    /// </summary>
	    public virtual bool LoadByEmployee( string EMP_NO )
        {
		    bool sqlresult = false;

		    Dictionary<string, object> dictionary = new Dictionary<string, object>();
		    dictionary.Add(base.GetParamSyntax() + "EMP_NO", EMP_NO);

		    IDbCommand cmd = CreateParameters(dictionary);
		    cmd.Connection = GetConnection();
		    cmd.CommandType = System.Data.CommandType.Text;
		    cmd.CommandText = "SELECT * FROM ADDRESSES WHERE EMP_NO = " + base.GetParamSyntax() + "EMP_NO;";
            cmd.Transaction = GetTransaction();

		    dataAdapter = GetAdapter();
		    dataAdapter.SelectCommand = cmd;
		    dataAdapter.Fill(dataSet);

		    if(dataSet.Tables[0].Rows.Count > 0)
		    {
			    currentRow = dataSet.Tables[0].Rows[0];
			    sqlresult = true;
		    }
		    dictionary.Clear();
		    dictionary = null;

		    return sqlresult;
        }

	    /// <summary>
	    /// Filters on the COMPANYCODE column with an exact-match parameter, following the same
	    /// steps as LoadByKey.
	    /// </summary>
	    public virtual bool LoadByContact( string COMPANYCODE )
        {
		    bool sqlresult = false;

		    Dictionary<string, object> dictionary = new Dictionary<string, object>();
		    dictionary.Add(base.GetParamSyntax() + "COMPANYCODE", COMPANYCODE);

		    IDbCommand cmd = CreateParameters(dictionary);
		    cmd.Connection = GetConnection();
		    cmd.CommandType = System.Data.CommandType.Text;
		    cmd.CommandText = "SELECT * FROM ADDRESSES WHERE COMPANYCODE = " + base.GetParamSyntax() + "COMPANYCODE;";
            cmd.Transaction = GetTransaction();

		    dataAdapter = GetAdapter();
		    dataAdapter.SelectCommand = cmd;
		    dataAdapter.Fill(dataSet);

		    if(dataSet.Tables[0].Rows.Count > 0)
		    {
			    currentRow = dataSet.Tables[0].Rows[0];
			    sqlresult = true;
		    }
		    dictionary.Clear();
		    dictionary = null;

		    return sqlresult;
        }

	    /// <summary>
	    /// Filters on SPOUSENAME by exact match, following the same steps as LoadByKey.
	    /// </summary>
	    public virtual bool LoadBySpouse( string SPOUSENAME )
        {
		    bool sqlresult = false;

		    Dictionary<string, object> dictionary = new Dictionary<string, object>();
		    dictionary.Add(base.GetParamSyntax() + "SPOUSENAME", SPOUSENAME);

		    IDbCommand cmd = CreateParameters(dictionary);
		    cmd.Connection = GetConnection();
		    cmd.CommandType = System.Data.CommandType.Text;
		    cmd.CommandText = "SELECT * FROM ADDRESSES WHERE SPOUSENAME = " + base.GetParamSyntax() + "SPOUSENAME;";
            cmd.Transaction = GetTransaction();

		    dataAdapter = GetAdapter();
		    dataAdapter.SelectCommand = cmd;
		    dataAdapter.Fill(dataSet);

		    if(dataSet.Tables[0].Rows.Count > 0)
		    {
			    currentRow = dataSet.Tables[0].Rows[0];
			    sqlresult = true;
		    }
		    dictionary.Clear();
		    dictionary = null;

		    return sqlresult;
        }

        /// <summary>
        /// First scans the row states to learn which commands the adapter needs, then runs one
        /// Update over the whole set. Unchanged rows set none of the flags and are not sent.
        /// </summary>
        public virtual void Save() 
        {		    
		    bool hasAdd = false, hasUpdate = false, hasRemove = false;		

            try
            {
			    // The table must already exist from a load or AddNew. Deleted rows still appear in
			    // Rows with the Deleted state, so the loop sees them.
			    if (dataSet.Tables[0].Rows.Count > 0)
			    {
				    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
				    {
					    switch (dataRow.RowState)
					    {
						    case DataRowState.Added:
							    hasAdd = true;
							    break;
						    case DataRowState.Modified:
							    hasUpdate = true;
							    break;
						    case DataRowState.Deleted:
							    hasRemove = true;
							    break;
					    }
				    }
			    }

			    // A fresh adapter is taken so that commands from an earlier Save are not reused.
			    // Only the command types whose flag was set get assigned.
			    dataAdapter = GetAdapter();
			    if (hasAdd)
			    {
				    // The values bound to these commands are taken from the columns of each
				    // row as the adapter processes it.
				    dataAdapter.InsertCommand = CreateInsertCommand(param); 
				    dataAdapter.InsertCommand.Connection = GetConnection();
				    dataAdapter.InsertCommand.Transaction = GetTransaction();
			    }
			    if (hasUpdate)
			    { 
				    dataAdapter.UpdateCommand = CreateUpdateCommand(param); 
				    dataAdapter.UpdateCommand.Connection = GetConnection();
				    dataAdapter.UpdateCommand.Transaction = GetTransaction();
			    }
			    if (hasRemove) 
			    { 
				    dataAdapter.DeleteCommand = CreateDeleteCommand(param); 
				    dataAdapter.DeleteCommand.Connection = GetConnection();
				    dataAdapter.DeleteCommand.Transaction = GetTransaction();
			    }
			    
			    // The adapter runs the matching command for each changed row and, by default,
			    // accepts the changes afterwards. Saved rows become Unchanged, and deleted rows
			    // leave the table.
			    dataAdapter.Update(dataSet);

			    // Refresh the default parameter values
			    InitializeParam();
            }
            catch (Exception e)
            {
			    // The caller receives a plain Exception whose message is the original message
			    // after a newline and a tab. Because the throw happens before InitializeParam,
			    // param keeps its values when the save fails.
			    throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

	    /// <summary>
	    /// The connection supplied to the constructor wins; otherwise the base class's
	    /// ActiveConnection is used.
	    /// </summary>
	    public IDbConnection GetConnection() 
        {
		    if(connection != null)
			    return connection;
		    else
			    return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            // It can be null.. because this is optional
            return transaction;
        }

 
        /// <summary>
        /// This only marks the row. The database row is removed at the next Save. A row still in
        /// the Added state is dropped from the table at once rather than marked, so Save never
        /// sends it.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached whenever no row is current, for example after a load that found
        /// nothing.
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
        /// Counts the default view, which hides deleted rows. For example, with 3 rows loaded and 1
        /// deleted by DeleteCurrentRow, RowCount is 2 while Rows.Count is still 3.
        /// </summary>
        public int RowCount
        {
            get
            {
                int count = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    count = dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Leaves currentRow on the first row of the view with the enumerator already advanced past
        /// it. With 3 rows: Rewind is on row 1, MoveNext gives row 2 then row 3, and the third call
        /// returns false. If the view is empty, both fields stay null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if ((dataSet.Tables[0] != null))
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drv = (enumerator.Current as DataRowView);
                    currentRow = drv.Row;
                }
            }

        }

        /// <summary>
        /// When there is no next row, this returns false and leaves currentRow on the last row it
        /// reached.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;

            if ((enumerator != null) && (enumerator.MoveNext()))
            {
                DataRowView drv = (enumerator.Current as DataRowView);
                currentRow = drv.Row;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Clear removes rows but keeps the table and its schema, so the result is true once a
        /// table exists and is now empty. It is false if no table was ever filled. Pending unsaved
        /// changes are discarded.
        /// </summary>
        public bool ClearDataSet()
        {
            bool success = false;
            dataSet.Clear();
            if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) &&
                (dataSet.Tables[0].Rows.Count == 0))
                success = true;
            return success;
        }

        /// <summary>
        /// Returns the live set that this instance works on, so changes made through it are seen by
        /// the cursor methods and by Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }


        /// <summary>
        /// Every column is inserted from the row being saved, except ADDRESSID, which the table assigns.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmdInsert = CreateParameters(ResetDictionaryNulls(param));
            // The Current version is read because an added row has no Original version.
            BindToColumns(cmdInsert, dataSet.Tables[0], DataRowVersion.Current);
		    cmdInsert.CommandType = System.Data.CommandType.Text;
		    // The command lists 21 columns with one placeholder each, in the same order in both
		    // lists.
		    cmdInsert.CommandText = 
		    "INSERT INTO ADDRESSES(SPOUSENAME, EMP_NO, COUNTRY, BLOCK_NO, HOUSE_NO, LEVEL, UNIT, STREETNAME, ADDRESS1, ADDRESS2, ADDRESS3, CITY, POSTAL, EMERGENCYCONTACT, CONTACTRELATIONSHIP, ADDRESSTYPE, PHONENUMBER, MOBILENUMBER, PAGERNUMBER, EMAIL, COMPANYCODE) VALUES (" + base.GetParamSyntax() + "SPOUSENAME, " + base.GetParamSyntax() + "EMP_NO, " + base.GetParamSyntax() + "COUNTRY, " + base.GetParamSyntax() + "BLOCK_NO, " + base.GetParamSyntax() + "HOUSE_NO, " + base.GetParamSyntax() + "LEVEL, " + base.GetParamSyntax() + "UNIT, " + base.GetParamSyntax() + "STREETNAME, " + base.GetParamSyntax() + "ADDRESS1, " + base.GetParamSyntax() + "ADDRESS2, " + base.GetParamSyntax() + "ADDRESS3, " + base.GetParamSyntax() + "CITY, " + base.GetParamSyntax() + "POSTAL, " + base.GetParamSyntax() + "EMERGENCYCONTACT, " + base.GetParamSyntax() + "CONTACTRELATIONSHIP, " + base.GetParamSyntax() + "ADDRESSTYPE, " + base.GetParamSyntax() + "PHONENUMBER, " + base.GetParamSyntax() + "MOBILENUMBER, " + base.GetParamSyntax() + "PAGERNUMBER, " + base.GetParamSyntax() + "EMAIL, " + base.GetParamSyntax() + "COMPANYCODE);";
		    return cmdInsert;        
        }

	    /// <summary>
	    /// The row is found by its ADDRESSID, which the update leaves unchanged; every value comes
	    /// from the row being saved.
	    /// </summary>
	    protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmdUpdate = CreateParameters(ResetDictionaryNulls(param));
            // The Current version supplies the edited SET values. Since ADDRESSID has no setter,
            // its current value is the one the row was loaded with, which the WHERE clause
            // matches.
            BindToColumns(cmdUpdate, dataSet.Tables[0], DataRowVersion.Current);
		    cmdUpdate.CommandType = System.Data.CommandType.Text;
		    cmdUpdate.CommandText = 
		    "UPDATE ADDRESSES SET SPOUSENAME=" + base.GetParamSyntax() + "SPOUSENAME, EMP_NO=" + base.GetParamSyntax() + "EMP_NO, COUNTRY=" + base.GetParamSyntax() + "COUNTRY, BLOCK_NO=" + base.GetParamSyntax() + "BLOCK_NO, HOUSE_NO=" + base.GetParamSyntax() + "HOUSE_NO, LEVEL=" + base.GetParamSyntax() + "LEVEL, UNIT=" + base.GetParamSyntax() + "UNIT, STREETNAME=" + base.GetParamSyntax() + "STREETNAME, ADDRESS1=" + base.GetParamSyntax() + "ADDRESS1, ADDRESS2=" + base.GetParamSyntax() + "ADDRESS2, ADDRESS3=" + base.GetParamSyntax() + "ADDRESS3, CITY=" + base.GetParamSyntax() + "CITY, POSTAL=" + base.GetParamSyntax() + "POSTAL, EMERGENCYCONTACT=" + base.GetParamSyntax() + "EMERGENCYCONTACT, CONTACTRELATIONSHIP=" + base.GetParamSyntax() + "CONTACTRELATIONSHIP, ADDRESSTYPE=" + base.GetParamSyntax() + "ADDRESSTYPE, PHONENUMBER=" + base.GetParamSyntax() + "PHONENUMBER, MOBILENUMBER=" + base.GetParamSyntax() + "MOBILENUMBER, PAGERNUMBER=" + base.GetParamSyntax() + "PAGERNUMBER, EMAIL=" + base.GetParamSyntax() + "EMAIL, COMPANYCODE=" + base.GetParamSyntax() + "COMPANYCODE WHERE ADDRESSID=" + base.GetParamSyntax() + "ADDRESSID;";
		    return cmdUpdate;        
        }

        /// <summary>
        /// Deletes by the original ADDRESSID value of the deleted row.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmdDelete = CreateParameters(ResetDictionaryNulls(param));
            // The Original version is read because a deleted row no longer has a Current version
            // to take ADDRESSID from.
            BindToColumns(cmdDelete, dataSet.Tables[0], DataRowVersion.Original);
		    cmdDelete.CommandType = System.Data.CommandType.Text;
		    cmdDelete.CommandText = "DELETE FROM ADDRESSES WHERE ADDRESSID=" + base.GetParamSyntax() + "ADDRESSID;";
		    return cmdDelete;
        }


	    /// <summary>
	    /// A DBNull column value or a missing current row makes the getter's read throw, and the
	    /// catch turns that into an empty string. The setter writes both the row, which moves an
	    /// unchanged row to Modified, and the matching param entry.
	    /// </summary>
	    public virtual string SPOUSENAME        
	    {
		    get { try { return (string)currentRow["SPOUSENAME"]; } catch { return ""; } }
		    set { currentRow["SPOUSENAME"] = value; param[base.GetParamSyntax() + "SPOUSENAME"] = value; }
	    }

	    public virtual string EMP_NO        
	    {
		    get { try { return (string)currentRow["EMP_NO"]; } catch { return ""; } }
		    // This is the column that LoadByEmployee filters on.
		    set { currentRow["EMP_NO"] = value; param[base.GetParamSyntax() + "EMP_NO"] = value; }
	    }

	    public virtual string COUNTRY        
	    {
		    get { try { return (string)currentRow["COUNTRY"]; } catch { return ""; } }
		    set { currentRow["COUNTRY"] = value; param[base.GetParamSyntax() + "COUNTRY"] = value; }
	    }

	    public virtual string BLOCK_NO        
	    {
		    get { try { return (string)currentRow["BLOCK_NO"]; } catch { return ""; } }
		    set { currentRow["BLOCK_NO"] = value; param[base.GetParamSyntax() + "BLOCK_NO"] = value; }
	    }

	    public virtual string HOUSE_NO        
	    {
		    get { try { return (string)currentRow["HOUSE_NO"]; } catch { return ""; } }
		    set { currentRow["HOUSE_NO"] = value; param[base.GetParamSyntax() + "HOUSE_NO"] = value; }
	    }

	    public virtual string LEVEL        
	    {
		    get { try { return (string)currentRow["LEVEL"]; } catch { return ""; } }
		    set { currentRow["LEVEL"] = value; param[base.GetParamSyntax() + "LEVEL"] = value; }
	    }

	    public virtual string UNIT        
	    {
		    get { try { return (string)currentRow["UNIT"]; } catch { return ""; } }
		    set { currentRow["UNIT"] = value; param[base.GetParamSyntax() + "UNIT"] = value; }
	    }

	    public virtual string STREETNAME        
	    {
		    get { try { return (string)currentRow["STREETNAME"]; } catch { return ""; } }
		    // Same get and set pattern as SPOUSENAME: reads fall back to an empty string, and
		    // writes go to both the row and param.
		    set { currentRow["STREETNAME"] = value; param[base.GetParamSyntax() + "STREETNAME"] = value; }
	    }

	    public virtual string ADDRESS1        
	    {
		    get { try { return (string)currentRow["ADDRESS1"]; } catch { return ""; } }
		    set { currentRow["ADDRESS1"] = value; param[base.GetParamSyntax() + "ADDRESS1"] = value; }
	    }

	    public virtual string ADDRESS2        
	    {
		    get { try { return (string)currentRow["ADDRESS2"]; } catch { return ""; } }
		    set { currentRow["ADDRESS2"] = value; param[base.GetParamSyntax() + "ADDRESS2"] = value; }
	    }

	    public virtual string ADDRESS3        
	    {
		    get { try { return (string)currentRow["ADDRESS3"]; } catch { return ""; } }
		    set { currentRow["ADDRESS3"] = value; param[base.GetParamSyntax() + "ADDRESS3"] = value; }
	    }

	    public virtual string CITY        
	    {
		    get { try { return (string)currentRow["CITY"]; } catch { return ""; } }
		    set { currentRow["CITY"] = value; param[base.GetParamSyntax() + "CITY"] = value; }
	    }

	    public virtual string POSTAL        
	    {
		    get { try { return (string)currentRow["POSTAL"]; } catch { return ""; } }
		    set { currentRow["POSTAL"] = value; param[base.GetParamSyntax() + "POSTAL"] = value; }
	    }

	    public virtual string EMERGENCYCONTACT        
	    {
		    // Same pattern as SPOUSENAME, holding the EMERGENCYCONTACT column.
		    get { try { return (string)currentRow["EMERGENCYCONTACT"]; } catch { return ""; } }
		    set { currentRow["EMERGENCYCONTACT"] = value; param[base.GetParamSyntax() + "EMERGENCYCONTACT"] = value; }
	    }

	    public virtual string CONTACTRELATIONSHIP        
	    {
		    get { try { return (string)currentRow["CONTACTRELATIONSHIP"]; } catch { return ""; } }
		    set { currentRow["CONTACTRELATIONSHIP"] = value; param[base.GetParamSyntax() + "CONTACTRELATIONSHIP"] = value; }
	    }

	    public virtual string ADDRESSTYPE        
	    {
		    get { try { return (string)currentRow["ADDRESSTYPE"]; } catch { return ""; } }
		    set { currentRow["ADDRESSTYPE"] = value; param[base.GetParamSyntax() + "ADDRESSTYPE"] = value; }
	    }

	    public virtual string PHONENUMBER        
	    {
		    get { try { return (string)currentRow["PHONENUMBER"]; } catch { return ""; } }
		    set { currentRow["PHONENUMBER"] = value; param[base.GetParamSyntax() + "PHONENUMBER"] = value; }
	    }

	    public virtual string MOBILENUMBER        
	    {
		    get { try { return (string)currentRow["MOBILENUMBER"]; } catch { return ""; } }
		    set { currentRow["MOBILENUMBER"] = value; param[base.GetParamSyntax() + "MOBILENUMBER"] = value; }
	    }

	    public virtual string PAGERNUMBER        
	    {
		    get { try { return (string)currentRow["PAGERNUMBER"]; } catch { return ""; } }
		    set { currentRow["PAGERNUMBER"] = value; param[base.GetParamSyntax() + "PAGERNUMBER"] = value; }
	    }

	    public virtual string EMAIL        
	    {
		    get { try { return (string)currentRow["EMAIL"]; } catch { return ""; } }
		    set { currentRow["EMAIL"] = value; param[base.GetParamSyntax() + "EMAIL"] = value; }
	    }

	    public virtual int ADDRESSID        
	    {
		    // Read-only. It reads 0 whenever the column holds DBNull or no row is current, which
		    // covers a row added by AddNew that has not been given a value.
		    get { try { return (int)currentRow["ADDRESSID"]; } catch { return 0; } }
	    }

	    public virtual string COMPANYCODE        
	    {
		    // This is the column that LoadByContact filters on.
		    get { try { return (string)currentRow["COMPANYCODE"]; } catch { return ""; } }
		    set { currentRow["COMPANYCODE"] = value; param[base.GetParamSyntax() + "COMPANYCODE"] = value; }
	    }

    }

}
