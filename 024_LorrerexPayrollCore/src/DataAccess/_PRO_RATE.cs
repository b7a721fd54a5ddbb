/*
 * Wraps the PRO_RATE table in a record object backed by a DataSet that holds one table. Loads and
 * AddNew fill that table, a cursor made of currentRow and a DataView enumerator picks the row that
 * the typed properties read and write, and Save sends added, modified and deleted rows back
 * through a DataAdapter using generated INSERT, UPDATE and DELETE text. Every command uses the
 * explicit connection if one was given, otherwise the inherited ActiveConnection, along with the
 * stored transaction. Loads add to rows already in the table and do not replace them. A row must
 * be loaded or added before any property setter is used.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _PRO_RATE:myDBConnect
	{
		/// <summary>
		/// Null when built with the no-argument constructor, so commands then run without a
		/// transaction.
		/// </summary>
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		private string SelectSQL = @"SELECT * FROM PRO_RATE WHERE 1=0";
		/// <summary>
		/// Row that the properties act on; it is null until a load, AddNew or Rewind finds a row.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks DefaultView, which leaves out deleted rows, so the cursor steps only over live
		/// rows.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Holds the values passed to the property setters, keyed by the parameter prefix plus the
		/// column name; Save gives it to the command builders.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public class ColumnNames
		{
			public const string PROFILE="PROFILE";
			public const string ALW_CODE="ALW_CODE";
			public const string LV_CODE="LV_CODE";
			public const string FLAG="FLAG";
			public const string ID="ID";
        }

		public _PRO_RATE()
		{
			// The keys are seeded with null here, so later indexer writes replace values instead
			// of adding entries.
			param.Add(GetParamSyntax() + "PROFILE",null);
			param.Add(GetParamSyntax() + "ALW_CODE",null);
			param.Add(GetParamSyntax() + "LV_CODE",null);
			param.Add(GetParamSyntax() + "FLAG",null);
			param.Add(GetParamSyntax() + "ID",null);
		}

		public _PRO_RATE(IDbTransaction transaction):this()
		{
			this.transaction = transaction;
		}

		public _PRO_RATE(IDbTransaction transaction, IDbConnection connection):this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Resets every value to "" and ID to 0; Save calls it after a successful update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "PROFILE"] = @"";
			param[GetParamSyntax() + "ALW_CODE"] = @"";
			param[GetParamSyntax() + "LV_CODE"] = @"";
			param[GetParamSyntax() + "FLAG"] = @"";
			param[GetParamSyntax() + "ID"] = 0;
		}

		public virtual void AddNew()
		{
			// The WHERE 1=0 query returns no rows, so Fill only builds the table's columns; it
			// runs only while no table exists.
			if(dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType= CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText=SelectSQL;
				
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				
				dataAdapter.Fill(dataSet);
			}
			
			currentRow=dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
			
		}

        /// <summary>
        /// Returns true if the table holds any rows after the fill, including rows from earlier
        /// loads. For example, with 2 rows already loaded and 0 returned, it still returns true.
        /// </summary>
        public virtual bool LoadAll()
		{
			bool result = false;
			 
			
			dataAdapter=GetAdapter(@"SELECT * FROM PRO_RATE;", this.GetConnectString);
			
			dataAdapter.SelectCommand.Transaction = this.GetTransaction();
			dataAdapter.SelectCommand.Connection = this.GetConnection();
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			
			// Rewind replaces the currentRow set above with the first visible row and restarts the
			// enumerator.
			this.Rewind();
			return result;
		} // LoadAll
		

		public virtual bool LoadByKey(string PROFILE,string ALW_CODE, string LEV_CODE)
		{
			bool result = false;
			 
			
			// This local dictionary hides the field, so the field's setter values are left alone
			// and the Clear below empties only this copy.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(this.GetParamSyntax() + "PROFILE", PROFILE);
			param.Add(this.GetParamSyntax() + "ALW_CODE", ALW_CODE);
			param.Add(this.GetParamSyntax() + "LV_CODE", LEV_CODE);
			
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM PRO_RATE WHERE PROFILE = " + this.GetParamSyntax() + "PROFILE AND ALW_CODE = " + this.GetParamSyntax() + "ALW_CODE AND LV_CODE = " + this.GetParamSyntax() + "LV_CODE;";
			
			dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
			// Counts rows before the fill. For example, with 3 rows held and 2 matches, Rows[3],
			// the first new row, becomes current. With no table yet the count is 0.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
			
			// The first row this load added becomes current. No enumerator is set up here, so
			// MoveNext returns false until Rewind is called.
			if(dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			
			param.Clear();
			
			return result;
		} // LoadByKey
		
		public virtual bool LoadByKey(string PROFILE,string ALW_CODE)
		{
			bool result = false;
			
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(this.GetParamSyntax() + "PROFILE", PROFILE);
			param.Add(this.GetParamSyntax() + "ALW_CODE", ALW_CODE);

			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM PRO_RATE WHERE PROFILE = " + this.GetParamSyntax() + "PROFILE AND ALW_CODE = " + this.GetParamSyntax() + "ALW_CODE;";
			
			dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			
			param.Clear();
			
			return result;
		} // LoadByKey
		

		/// <summary>
		/// Every added, modified or deleted row is written with its own column values, bound
		/// through each parameter's source column.
		/// </summary>
		public virtual void Save()
		{
			bool hasAddedRow = false;
			bool hasModifiedRow = false;
			bool hasDeletedRow = false;
			
			try
			{
				// check if there were added, modified or deleted rows
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					// Only these three flags matter, so commands are built just for the row states
					// that are present.
					foreach(DataRow r in dataSet.Tables[0].Rows)
					{
						switch(r.RowState)
						{
							case DataRowState.Added:
								hasAddedRow = true;
								break;
							case DataRowState.Modified:
								hasModifiedRow = true;
								break;
							case DataRowState.Deleted:
								hasDeletedRow = true;
								break;
						}
					}
				} // if
				
				dataAdapter = GetAdapter();
				
				if(hasAddedRow)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = this.GetConnection();
					dataAdapter.InsertCommand.Transaction = this.GetTransaction();
				}
				
				if(hasModifiedRow)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = this.GetConnection();
					dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
				}
				
                if (hasDeletedRow)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = this.GetConnection();
					dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
				}
				
				// Rows are matched on the PROFILE, ALW_CODE and LV_CODE they were loaded with. An
				// update or delete reaches only the stored rule with that combination.
				dataAdapter.Update(dataSet);
				
				// Runs only after Update succeeds; if it throws, the setter values stay in param.
				InitializeParam();
			}
			catch(Exception err)
			{
				// Callers get a plain Exception that carries only the original message text.
				throw new Exception("Error found with details: \n\t" + err.Message);
			}
		} // Save
		

        public IDbConnection GetConnection()
		{	
			if(connection != null)
				return connection;
			else
				return this.ActiveConnection;
		}
		
        public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		/// <summary>
		/// On a row added since the last save, Delete removes it from the table outright, so Save
		/// sends nothing for it. On a loaded row, Delete marks it Deleted and Save issues the
		/// DELETE.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if(currentRow != null)
			{
				currentRow.Delete();
			}
		}
	
		public DataRowState RowState()
		{
			if( (dataSet.Tables[0] != null) && (currentRow != null ))
			{
				return currentRow.RowState;
			}
			else
			{
				return System.Data.DataRowState.Detached;
			}
		}
		
		/// <summary>
		/// Uses DefaultView, so deleted rows are not counted. After DeleteCurrentRow on a loaded
		/// row, this falls by one while Rows.Count stays the same.
		/// </summary>
		public int RowCount
		{
            get
            {
                int rowCount = 0;
                if (dataSet.Tables[0] != null)
                {
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }

		/// <summary>
		/// Sets currentRow to the first visible row, or to null when none remain.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;

			if (dataSet.Tables[0] != null) {
				if (dataSet.Tables[0].DefaultView.Count > 0) {

					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();


					System.Data.DataRowView v = enumerator.Current as System.Data.DataRowView;
					currentRow = v.Row;
				}				
			}
		}
		
		/// <summary>
		/// After Rewind over 3 rows, the first call moves to row 1 and returns true, the second
		/// moves to row 2, and the third returns false with row 2 still current.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;

			if (enumerator != null && enumerator.MoveNext        ()) 
			{
				System.Data.DataRowView v = enumerator.Current as System.Data.DataRowView;
				currentRow = v.Row;
				result = true;
			}

			return result;
		}
		
		/// <summary>
		/// DataSet.Clear removes rows but keeps the table, so AddNew later skips the schema fill.
		/// Returns false when no table was ever loaded.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			dataSet.Clear();
			
			if(dataSet.Tables.Count > 0 && (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count==0))
				result = true;
			
			return result;
		}
		
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// ID is not in the column list, so new rows are written without it.
			cmd.CommandText = "INSERT INTO PRO_RATE(PROFILE, ALW_CODE, LV_CODE, FLAG) VALUES (" + GetParamSyntax() + "PROFILE, " + GetParamSyntax() + "ALW_CODE, " + GetParamSyntax() + "LV_CODE, " + GetParamSyntax() + "FLAG);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			
			return cmd;
		}
		
		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// The SET clause writes all four columns, key columns included, so a changed PROFILE,
			// ALW_CODE or LV_CODE can be saved.
			cmd.CommandText = "UPDATE PRO_RATE SET PROFILE=" + GetParamSyntax() + "PROFILE, ALW_CODE=" + GetParamSyntax() + "ALW_CODE, LV_CODE=" + GetParamSyntax() + "LV_CODE, FLAG=" + GetParamSyntax() + "FLAG WHERE PROFILE=" + GetParamSyntax() + "OLDPROFILE AND ALW_CODE=" + GetParamSyntax() + "OLDALW_CODE AND LV_CODE=" + GetParamSyntax() + "OLDLV_CODE;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "OLDPROFILE", "PROFILE");
			AddOriginalParameter(cmd, "OLDALW_CODE", "ALW_CODE");
			AddOriginalParameter(cmd, "OLDLV_CODE", "LV_CODE");

			return cmd;
		}
		
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM PRO_RATE WHERE PROFILE=" + GetParamSyntax() + "PROFILE AND  ALW_CODE=" + GetParamSyntax() + "ALW_CODE AND LV_CODE=" + GetParamSyntax() + "LV_CODE;";
			// Binds to the Original version because a deleted row has no Current version to read.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);

			return cmd;
		}

		/// <summary>
		/// Has no setter. An added row has a DBNull ID, so the cast fails and this returns 0.
		/// </summary>
		public virtual int ID
		{
			get { try { return (int) currentRow[@"ID"]; } catch { return 0; } }
		}

		public virtual string PROFILE
		{
			// A null currentRow, a DBNull value or a missing column makes the getter return ""
			// instead of throwing.
			get { try { return (string) currentRow[@"PROFILE"]; } catch { return @""; } }
			
			// Has no null guard, so it throws if no row is current. It also copies the value into
			// param for Save.
			set { currentRow[@"PROFILE"] = value; param[GetParamSyntax() + "PROFILE"] = value; }
		}

		public virtual string ALW_CODE
		{
			get { try { return (string) currentRow[@"ALW_CODE"]; } catch { return @""; } }
			
			set { currentRow[@"ALW_CODE"] = value; param[GetParamSyntax() + "ALW_CODE"] = value; }
		}

		public virtual string LV_CODE
		{
			get { try { return (string) currentRow[@"LV_CODE"]; } catch { return @""; } }
			
			set { currentRow[@"LV_CODE"] = value; param[GetParamSyntax() + "LV_CODE"] = value; }
		}

		public virtual string FLAG
		{
			get { try { return (string) currentRow[@"FLAG"]; } catch { return @""; } }
			
			set { currentRow[@"FLAG"] = value; param[GetParamSyntax() + "FLAG"] = value; }
		}
	}
}
