/*
 * Manages formula codes stored in the shared CODE table under category 'WRK', using the same
 * cursor pattern as _OTCEILING. A load or AddNew fills dataSet.Tables[0] and sets currentRow. The
 * properties read and write that row along with the param dictionary, and Save sends the changes
 * through one adapter Update. Every insert and update writes CATEGORY as 'WRK', and every load
 * filters on it except the lookup by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _PARA_FORMULA : myDBConnect
	{
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
			public const string CATEGORY = "CATEGORY";
			public const string DESC = "DESC";
		}
		
		/// <summary>
		/// Private here, so it can be set only through the constructors.
		/// </summary>
		private IDbTransaction transaction;
		private IDbDataAdapter dataAdapter;
		private IDbConnection connection;

		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;

		/// <summary>
		/// Matches no row; filling with it brings only the CODE table's columns, which AddNew
		/// needs.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY = 'WRK' AND 1=0";
		
		protected DataSet dataSet = new DataSet();
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		public _PARA_FORMULA()
		{
			// Unlike _OTCEILING, ID is one of the keys, though no command in this class uses it in
			// its SQL.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
		}

		public _PARA_FORMULA(IDbTransaction transaction): this()
		{
			this.transaction = transaction;
		}
		
		/// <summary>
		/// In this class the two-argument constructor takes the transaction first.
		/// </summary>
		public _PARA_FORMULA( IDbTransaction transaction, IDbConnection connection): this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Runs after each successful Save: ID goes back to 0 and the text keys to empty strings.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
		}

		/// <summary>
		/// The first call fetches an empty result to get the schema; later calls add to whatever
		/// table is already there. The new row's CATEGORY stays empty in memory, and the insert
		/// writes 'WRK' regardless.
		/// </summary>
		public virtual void AddNew()
		{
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
			
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		
		/// <summary>
		/// Uses a local adapter, so the dataAdapter field keeps whatever an earlier call set. Rows
		/// are appended, and Rewind puts currentRow on the first row of the view.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool returnValue = false;

			IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='WRK';", GetConnectString);
			adapter.SelectCommand.Transaction = GetTransaction();
			adapter.SelectCommand.Connection = GetConnection();
			adapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			
			Rewind();

			return returnValue;
		}
			
		/// <summary>
		/// Restricted to category 'WRK', so the same code under another category is not found. Fill
		/// appends, so currentRow is the table's first row.
		/// </summary>
		public virtual bool LoadByKey( string FormulaCode)
		{
			bool returnValue = false;
			
			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "CODE", FormulaCode);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'WRK';";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			
			paramTemp.Clear();

			return returnValue;
		}
		
		/// <summary>
		/// Has no category filter: any CODE-table row with that ID is loaded, whatever its
		/// category.
		/// </summary>
		public virtual bool LoadByKey( int ID)
		{
			bool returnValue = false;
			
			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "ID", ID);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			
			paramTemp.Clear();

			return returnValue;
		}

		/// <summary>
		/// The update and delete bind values from param, which the property setters fill; the
		/// insert takes each new row's columns. Only the commands needed for the present row
		/// states are assigned.
		/// </summary>
		public virtual void Save()
		{
			bool haveAddRow = false, haveModifiedRow = false, haveDeletedRow = false;
			try
			{	
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(DataRow dr in dataSet.Tables[0].Rows)
					{
						switch(dr.RowState)
						{
							case DataRowState.Added:
								haveAddRow = true;
								break;
							case DataRowState.Modified:
								haveModifiedRow = true;
								break;
							case DataRowState.Deleted:
								haveDeletedRow = true;
								break;
						}
					}
				}

				dataAdapter = GetAdapter();
				
				if (haveAddRow)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
					
				if (haveModifiedRow)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				
				if (haveDeletedRow)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
	
				dataAdapter.Update(dataSet);
				InitializeParam();
				
			}
			catch(Exception ex)
			{
				// Only the message text is kept; the caught exception is not attached.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		/// <summary>
		/// A connection passed to the constructor takes precedence over ActiveConnection from the
		/// base class.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}
		
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
		
		/// <summary>
		/// An unsaved Added row is removed outright, while a loaded row is marked Deleted until
		/// Save.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
		
		public DataRowState RowState()
		{
			DataRowState returnValue;
			
			if ((dataSet.Tables[0] != null) && (currentRow != null))
			{
				returnValue = currentRow.RowState;
			}
			else
			{
				returnValue = DataRowState.Detached;
			}

			return returnValue;
		}
		
		/// <summary>
		/// Counts the default view, which excludes rows marked Deleted.
		/// </summary>
		public int RowCount
		{
			get
			{
				int returnValue = 0;
				
				if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null ))
				{
					returnValue = dataSet.Tables[0].DefaultView.Count;
				}
				
				return returnValue;
			}
		}
		
		/// <summary>
		/// Moves the cursor to the first row of the view, or sets it to null when the view is
		/// empty. Tables[0] must already exist.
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
					enumerator.MoveNext();
					DataRowView drv = (DataRowView) enumerator.Current;
					currentRow = drv.Row;
				}
			}
		}
		
		/// <summary>
		/// Returns false at the end of the view or when no Rewind has run, and leaves currentRow
		/// unchanged.
		/// </summary>
		public bool MoveNext()
		{
			bool returnValue = false;
			
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView drv = (DataRowView) enumerator.Current;
				currentRow = drv.Row;
				returnValue = true;
			}
			
			return returnValue;
		}
		
		/// <summary>
		/// Removes the rows but keeps the schema. Returns false when no table was ever loaded.
		/// </summary>
		public bool ClearDataSet()
		{
			bool returnValue = false;

			dataSet.Clear();
			
			if((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
				returnValue = true;
			
			return returnValue;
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
			// The category is always written as 'WRK'. DESC is bracketed because it is a reserved
			// word in SQL. Each new row sends its own CODE and DESC.
			cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'WRK', " + GetParamSyntax() + "DESC);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			return cmd;
		}

		/// <summary>
		/// The WHERE clause compares CODE with the same value the SET clause writes, plus the
		/// CATEGORY value held in param. A row is found only when both match what is stored. The
		/// CATEGORY column itself is always written as 'WRK'.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='WRK', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY=" + GetParamSyntax() + "CATEGORY;";
			return cmd;
		}

		/// <summary>
		/// Removes every 'WRK' row whose CODE matches the bound value.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='WRK';";
			return cmd;
		}

		/// <summary>
		/// Returns 0 when there is no current row, the value is DBNull, or the column is not an
		/// int.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					return (int) currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// The setter writes the row and param together and throws when no row is current. The
		/// getter returns an empty string on failure.
		/// </summary>
		public virtual string CODE
		{
			set
			{
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["CODE"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		/// <summary>
		/// Setting this changes the in-memory row and the value used in the update's WHERE clause,
		/// but not the stored category, which every write sets to 'WRK'.
		/// </summary>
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
					return (string) currentRow["CATEGORY"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		/// <summary>
		/// The setter feeds the DESC value that the update binds from param. The getter returns an
		/// empty string for DBNull or when there is no current row.
		/// </summary>
		public virtual string DESC
		{
			set
			{
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["DESC"];
				}
				catch
				{
					return "";
				} 
			}
		}
	}
	
}
