/*
 * Wraps the CFUND_NEW table, whose rows hold CAT, CODE, a FROM_SALARY to TO_SALARY range and a
 * RATE, in a disconnected DataSet with a movable current row. LoadAll, LoadByKey and AddNew all
 * put rows into table 0 of the shared dataSet, and the typed properties read and write whichever
 * row currentRow points at. Rewind and MoveNext step currentRow through the table's default view.
 * Setters also copy each value into the param dictionary, which Save hands to the command builders
 * before sending all pending row changes through one adapter Update. Apart from LoadAll, which
 * builds its adapter from CONNECTSTRING, commands take their connection from GetConnection and
 * their transaction from GetTransaction, so a connection and transaction passed in by the caller
 * keep the work inside that transaction.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Lorrerex.PayrollCore.Connection;

using System.Data;
using Advantage.Data.Provider;

namespace Lorrerex.PayrollCore.DataAccess
{
  public class _CFUND_NEW : myDBConnect 
  {
    
    /// <summary>
    /// Stays null unless the second constructor supplies it; GetTransaction hands it to every
    /// command as it is.
    /// </summary>
    public IDbTransaction transaction = null;
		public IDbDataAdapter dataAdapter = null;
		public IDbConnection connection = null;
		/// <summary>
		/// The WHERE 1=0 filter returns no rows, so filling with this query only builds the table's
		/// columns; AddNew relies on that to get an empty, correctly shaped table.
		/// </summary>
		private String SelectSQL = "SELECT * FROM CFUND_NEW WHERE 1=0";
		private DataRow currentRow = null;
		/// <summary>
		/// Set only by Rewind, so MoveNext returns false until Rewind has run at least once.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Keys are the GetParamSyntax prefix plus a column name; Save builds its insert, update
		/// and delete commands from this dictionary.
		/// </summary>
		public Dictionary<string, Object> param = new Dictionary<string, Object>();

		public _CFUND_NEW()
		{
		   param.Add(GetParamSyntax() + "ID", null);
		   param.Add(GetParamSyntax() + "CAT", null);
		   param.Add(GetParamSyntax() + "CODE", null);
		   param.Add(GetParamSyntax() + "FROM_SALARY", null);
		   param.Add(GetParamSyntax() + "TO_SALARY", null);
		   param.Add(GetParamSyntax() + "RATE", null);
		}
		
		/// <summary>
		/// Lets several of these objects share one connection and transaction; GetConnection
		/// prefers this connection over ActiveConnection.
		/// </summary>
		public _CFUND_NEW(IDbConnection connection, IDbTransaction transaction) : this()
		{
		   this.transaction = transaction;
		   this.connection = connection;
		}

    public class ColumnNames
    {
          public const String ID = "ID";
          public const String CAT = "CAT";
          public const String CODE = "CODE";
          public const String FROM_SALARY = "FROM_SALARY";
          public const String TO_SALARY = "TO_SALARY";
          public const String RATE = "RATE";
    }
    
    /// <summary>
    /// Called at the end of a successful Save, so the next insert sends 0 or an empty string for
    /// any column whose setter has not been called since.
    /// </summary>
    public virtual void InitializeParam()
		{
      param[GetParamSyntax() + "ID"] = 0;
      param[GetParamSyntax() + "CAT"] = "";
      param[GetParamSyntax() + "CODE"] = "";
      param[GetParamSyntax() + "FROM_SALARY"] = 0;
      param[GetParamSyntax() + "TO_SALARY"] = 0;
      param[GetParamSyntax() + "RATE"] = 0;
		}
		
		public virtual void AddNew()
		{
			// The schema query runs only when no table exists yet; later calls reuse table 0 and
			// leave rows from earlier loads in place.
			if(dataSet.Tables.Count == 0 )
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
      // The new row is attached at once with state Added, so the setters write into a row that
      // Save will insert; Rewind is not called, so the enumerator is left as it was.
      currentRow = dataSet.Tables[0].NewRow();
      dataSet.Tables[0].Rows.Add(currentRow); 
     	}

		public virtual bool LoadAll()
		{
		  bool retValue = false;
		  // This overload opens its own adapter from CONNECTSTRING; a connection given to the
		  // constructor replaces it, so the transaction runs on its own connection.
		  dataAdapter = GetAdapter("SELECT * FROM CFUND_NEW;", CONNECTSTRING);
      if (connection != null)
        dataAdapter.SelectCommand.Connection = connection;
      dataAdapter.SelectCommand.Transaction = GetTransaction();    
      dataAdapter.Fill(dataSet);  

      // This counts every row in table 0, including rows left by earlier loads, so the result can
      // be true even when this fill added nothing.
      if (dataSet.Tables[0].Rows.Count > 0)
      {
          currentRow = dataSet.Tables[0].Rows[0];
          retValue = true;
      }
      // Rewind moves the cursor back to the first row of the default view. After this, the first
      // MoveNext call lands on the second row, so callers read the current row before they call
      // MoveNext.
      Rewind();
		  return retValue;
		}		
		
		public virtual bool LoadByKey(String CAT, 
                                  String CODE) 
		{
      bool retValue = false;
		  
      Dictionary<string, Object> dpram = new Dictionary<string, Object>();
      dpram.Add(GetParamSyntax() + "CAT", CAT);
      dpram.Add(GetParamSyntax() + "CODE", CODE);
      
      IDbCommand command = CreateParameters(dpram);
      command.Connection = GetConnection();
      command.CommandType = CommandType.Text;
      command.CommandText = "SELECT * FROM CFUND_NEW WHERE CAT = "+GetParamSyntax()+"CAT AND CODE = "+GetParamSyntax()+"CODE;";
      command.Transaction = GetTransaction();   

      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = command;
      // The cursor is left on the first row this load added.
      int added = dataAdapter.Fill(dataSet);

      // Fill appends to the existing table. For example, with 3 rows already loaded and 2 added,
      // Count is 5 and index 5 - 2 = 3 selects the first new row. Rewind is not called, so
      // MoveNext carries on with whatever enumerator it last set.
      if (added > 0)
      {
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
          retValue = true;
      }
      dpram.Clear();
      return retValue;
    }

    public virtual bool LoadByKey(String CAT) 
		{
      bool retValue = false;
		  
      // This local dictionary hides the field of the same name, so the field keeps its values.
      Dictionary<string, Object> param = new Dictionary<string, Object>();
      param.Add(GetParamSyntax() + "CAT", CAT);
      
      IDbCommand command = CreateParameters(param);
      command.Connection = GetConnection();
      command.CommandType = CommandType.Text;
      command.CommandText = "SELECT * FROM CFUND_NEW WHERE CAT = "+GetParamSyntax()+"CAT;";
      command.Transaction = GetTransaction();   

      dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = command;
      int added = dataAdapter.Fill(dataSet);

      if (added > 0)
      {
          currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
          retValue = true;
      }
      param.Clear();
      return retValue;
    }

		public virtual void Save()
		{
      bool isAdded = false;
      bool isModified = false;
      bool isDeleted = false;      

      try
      {
        // Each row is checked only to learn which kinds of change are pending, so a command is
        // built only when at least one row needs it; unchanged rows never reach a command.
        if (dataSet.Tables[0].Rows.Count > 0)
        {
          foreach (DataRow row in dataSet.Tables[0].Rows)
          {
            switch(row.RowState)
            {
              case DataRowState.Added:
                 isAdded = true;
                 break;               
              case DataRowState.Modified:
                 isModified = true;
                 break;
              case DataRowState.Deleted:
                 isDeleted = true;
                 break;            
            }        
          }
        }           
        // A fresh adapter is used, so the adapter kept by a load is replaced and this one has no
        // SelectCommand.
        dataAdapter = GetAdapter();  
        if (isAdded)
        {
          // The insert command is built from the param dictionary, so it carries the values last
          // given through the CAT, CODE, FROM_SALARY, TO_SALARY and RATE setters; the update and
          // delete commands read each changed row's own values.
          dataAdapter.InsertCommand = CreateInsertCommand(param);
          dataAdapter.InsertCommand.Connection = GetConnection();
          dataAdapter.InsertCommand.Transaction = GetTransaction();

        }
        if (isModified)
        {
          dataAdapter.UpdateCommand = CreateUpdateCommand(param); 
          dataAdapter.UpdateCommand.Connection = GetConnection(); 
          dataAdapter.UpdateCommand.Transaction = GetTransaction();
        }
        if (isDeleted)
        {
          dataAdapter.DeleteCommand = CreateDeleteCommand(param);      
          dataAdapter.DeleteCommand.Connection = GetConnection();
          dataAdapter.DeleteCommand.Transaction = GetTransaction();
        }

        // Update runs the matching command for each Added, Modified or Deleted row in table 0.
        dataAdapter.Update(dataSet);
        InitializeParam();
      }
      catch (Exception ex)
      {
         // The caller gets a plain Exception that carries only the original message, not the
         // original exception type.
         throw new Exception("Error found with details: \n\t" + ex.Message);
      }
    }		
    
    public IDbConnection GetConnection()
		{
		   if (connection == null)
		     return this.ActiveConnection;
		   else
		     return connection;
		}

		public IDbTransaction GetTransaction()
		{
		   return transaction;
		}
		public virtual void DeleteCurrentRow()
		{
			if(currentRow != null)
			{
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Detached is also what comes back when no table or no current row exists, so callers
		/// cannot tell that case apart from a row that really is detached.
		/// </summary>
		public DataRowState RowState()
		{
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && currentRow != null)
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
				int retValue = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{			
					// The default view leaves out rows marked Deleted, so rows removed through
					// DeleteCurrentRow stop counting here before Save runs.
					retValue = dataSet.Tables[0].DefaultView.Count;
				}
				return retValue;
			}
		}
	
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
	
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
				    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
				    enumerator.MoveNext();
				    DataRowView rowView = enumerator.Current as DataRowView;
				    currentRow = rowView.Row;				
				}
			}
		}

		public bool MoveNext() 
		{
      bool retValue = false;
      if (enumerator != null && enumerator.MoveNext())
      {
        DataRowView rowView = enumerator.Current as DataRowView;
        currentRow = rowView.Row;
        retValue = true;                              
      }    
      return retValue;   
    }
    
    /// <summary>
    /// Clear empties every table but keeps its columns. The method returns false when no load or
    /// AddNew has created table 0 yet.
    /// </summary>
    public bool ClearDataSet()
    {
      bool retValue = false;
      dataSet.Clear();
      if (dataSet.Tables.Count > 0 
          && dataSet.Tables[0] != null 
          && dataSet.Tables[0].Rows.Count == 0)
         retValue = true;
      return retValue;
    }
    
    public DataSet GetDataSet
		{
			   get 
			   { 
			     return dataSet; 
			   }
		}

		protected IDbCommand CreateInsertCommand(Dictionary<string,Object> param)
		{
		  IDbCommand command = CreateParameters(param);  
      command.CommandType = CommandType.Text;      
      command.CommandText = "INSERT INTO CFUND_NEW(ID, CAT, CODE, FROM_SALARY, TO_SALARY, RATE) VALUES ("+GetParamSyntax() + "ID, "+GetParamSyntax() + "CAT, "+GetParamSyntax() + "CODE, "+GetParamSyntax() + "FROM_SALARY, "+GetParamSyntax() + "TO_SALARY, "+GetParamSyntax() + "RATE);";
      return command;   		   
		}		
		
		protected IDbCommand CreateUpdateCommand(Dictionary<string,Object> param)
		{
		  // BindToColumns with Current takes the SET values from each changed row, and the ORIG_
		  // parameters take CAT and CODE from the row's Original version.
		  IDbCommand command = CreateParameters(ResetDictionaryNulls(param));  
      BindToColumns(command, dataSet.Tables[0], DataRowVersion.Current);
      AddOriginalParameter(command, "ORIG_CAT", "CAT");
      AddOriginalParameter(command, "ORIG_CODE", "CODE");
      command.CommandType = CommandType.Text;      
      // The WHERE clause matches on CAT and CODE, so a row is found by the pair it had before the
      // change.
      command.CommandText = "UPDATE CFUND_NEW SET ID="+GetParamSyntax() + "ID, CAT="+GetParamSyntax() + "CAT, CODE="+GetParamSyntax() + "CODE, FROM_SALARY="+GetParamSyntax() + "FROM_SALARY, TO_SALARY="+GetParamSyntax() + "TO_SALARY, RATE="+GetParamSyntax() + "RATE WHERE CAT="+GetParamSyntax() + "ORIG_CAT AND CODE="+GetParamSyntax() + "ORIG_CODE;";
      return command;   
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string,Object> param)
		{
		  IDbCommand command = CreateParameters(ResetDictionaryNulls(param));
      // A row marked Deleted has only Original values, so the WHERE parameters are bound to that
      // version.
      BindToColumns(command, dataSet.Tables[0], DataRowVersion.Original);
      command.CommandType = CommandType.Text;      
      command.CommandText = "DELETE FROM CFUND_NEW WHERE CAT="+GetParamSyntax() + "CAT AND  CODE="+GetParamSyntax() + "CODE;";      
      return command;  		   
		}


    public virtual Int32 ID
		{
			get
			{
				// Any failure, such as no current row or a DBNull value that cannot be cast,
				// returns 0 instead of throwing. ID has no setter, so the ID sent on insert comes
				// only from param.
				try
				{
				  return (Int32) currentRow["ID"];
				}
				catch
				{ 
					return 0;
				}
			}
		}

    public virtual String CAT
		{
			get
			{
				try
				{
				  return (String) currentRow["CAT"];
				}
				catch
				{ 
					return "";
				}
			}
			set 
			{
			  // This needs a current row from AddNew, a load or Rewind. The same value also goes
			  // into param so that a later insert sends it.
			  currentRow["CAT"] = value;
			  param[GetParamSyntax() + "CAT"] = value;
			}
		}

    public virtual String CODE
		{
			get
			{
				try
				{
				  return (String) currentRow["CODE"];
				}
				catch
				{ 
					return "";
				}
			}
			set 
			{
			  currentRow["CODE"] = value;
			  param[GetParamSyntax() + "CODE"] = value;
			}
		}

    public virtual Double FROM_SALARY
		{
			get
			{
				try
				{
				  // The cast needs the column to come back as Double; a DBNull value or a
				  // different type falls through to 0.00.
				  return (Double) currentRow["FROM_SALARY"];
				}
				catch
				{ 
					return 0.00;
				}
			}
			set 
			{
			  currentRow["FROM_SALARY"] = value;
			  param[GetParamSyntax() + "FROM_SALARY"] = value;
			}
		}

    public virtual Double TO_SALARY
		{
			get
			{
				try
				{
				  return (Double) currentRow["TO_SALARY"];
				}
				catch
				{ 
					return 0.00;
				}
			}
			set 
			{
			  // Setting TO_SALARY on a loaded row marks that row Modified, so the next Save runs
			  // the update command for it.
			  currentRow["TO_SALARY"] = value;
			  param[GetParamSyntax() + "TO_SALARY"] = value;
			}
		}

    public virtual Double RATE
		{
			get
			{
				try
				{
				  return (Double) currentRow["RATE"];
				}
				catch
				{ 
					return 0.00;
				}
			}
			set 
			{
			  // As with the other setters, the value is written to the row and to param, and param
			  // keeps it until Save calls InitializeParam.
			  currentRow["RATE"] = value;
			  param[GetParamSyntax() + "RATE"] = value;
			}
		}

		
	}
}
