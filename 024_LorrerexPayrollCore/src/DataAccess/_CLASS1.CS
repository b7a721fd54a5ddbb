using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public  class _CLASS1 : myDBConnect
	{			
		public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='CLS' AND 1=0";

        private DataRow currentRow = null;
		private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();

		public Dictionary<string, object> param = new Dictionary<string, object>();

        public _CLASS1()
        {
			param.Add(GetParamSyntax() + "CODE",null);
			param.Add(GetParamSyntax() + "CATEGORY",null);
			param.Add(GetParamSyntax() + "DESC",null);
			param.Add(GetParamSyntax() + "IS_XMONTH",null);
			param.Add(GetParamSyntax() + "ISACTIVE",null);
			param.Add(GetParamSyntax() + "ID",null);
        }

        public _CLASS1(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }
        public _CLASS1(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "CODE"]= "";
			param[GetParamSyntax() + "CATEGORY"]= "";
			param[GetParamSyntax() + "DESC"]= "";
			param[GetParamSyntax() + "ID"]= 0;
			param[GetParamSyntax() + "IS_XMONTH"]= false;
			param[GetParamSyntax() + "ISACTIVE"]= false;
		}


		public virtual void AddNew()
		{
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmd	= GetCommand();
                cmd.Connection  = GetConnection();
                cmd.CommandType = CommandType.Text;
				cmd.Transaction	= GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		
		public virtual bool LoadAll()
		{
			bool moved = false;
			IDbDataAdapter dAdapter	= GetAdapter("SELECT * FROM CODE WHERE CATEGORY='CLS';", this.GetConnectString);
			
			dAdapter.SelectCommand.Transaction = this.GetTransaction();
			dAdapter.SelectCommand.Connection = this.GetConnection();
			dAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			Rewind();
			return moved;
		}
		
		public virtual bool LoadByKey(string Code)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "Code",Code);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CodeTable WHERE Code = " + GetParamSyntax() + "Code AND CodeType = 'CLS';";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			reqList.Clear();
			return moved;
		}
	

		public virtual bool LoadByKey(string Code,bool IsActive)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "Code",Code);
			reqList.Add(GetParamSyntax() + "IsActive",IsActive);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CodeTable WHERE Code = " + GetParamSyntax() + "Code AND CodeType = 'CLS' AND IsActive = " + GetParamSyntax() + "IsActive;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			reqList.Clear();
			return moved;
		}
		

		public virtual bool LoadByKey(string Code,bool IsActive,bool IS_XMONTH)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "Code",Code);
			reqList.Add(GetParamSyntax() + "IsActive",IsActive);
			reqList.Add(GetParamSyntax() + "IS_XMONTH",IS_XMONTH);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CodeTable WHERE Code = " + GetParamSyntax() + "Code AND CodeType = 'CLS' AND IsActive = " + GetParamSyntax() + "IsActive AND IS_XMONTH = " + GetParamSyntax() + "IS_XMONTH;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			reqList.Clear();
			return moved;
		}
	

		public virtual bool LoadByKey(int ID)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "ID",ID);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CodeTable WHERE ID = " + GetParamSyntax() + "ID;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			reqList.Clear();
			return moved;
		}
		public virtual void Save()
		{
			bool isUpdated = false, isInserted = false, isDeleted = false;
			try
			{
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
						{
							case DataRowState.Added:
		 						isInserted = true;
								break;
							case DataRowState.Modified:
								isUpdated = true;
								break;
							case DataRowState.Deleted:
								isDeleted = true;
								break;
						}
					}
				}

				dataAdapter = GetAdapter();

				if (isInserted) 
				{
					dataAdapter.InsertCommand = this.CreateInsertCommand(this.param);
					dataAdapter.InsertCommand.Connection = this.GetConnection();
					dataAdapter.InsertCommand.Transaction = this.GetTransaction();
				}
				if (isUpdated) 
				{
					dataAdapter.UpdateCommand = this.CreateUpdateCommand(this.param);
					dataAdapter.UpdateCommand.Connection = this.GetConnection();
					dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
				}
				if (isDeleted) 
				{
					dataAdapter.DeleteCommand = this.CreateDeleteCommand(this.param);
					dataAdapter.DeleteCommand.Connection = this.GetConnection();
					dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
				}
				dataAdapter.Update(dataSet);
			    InitializeParam();
			}
			catch(Exception ex)
			{
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		public IDbConnection GetConnection()
        {
			if(connection != null)
                return connection;
			else 
                return ActiveConnection; 
        }

        public IDbTransaction GetTransaction()
        { return transaction; }

        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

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
                    DataRowView temp = enumerator.Current as DataRowView;
                    currentRow = temp.Row;
                }
            }
        }

        public bool MoveNext()
        {
			bool moved = false;
            if (enumerator != null && enumerator.MoveNext())
            {
				DataRowView temp = enumerator.Current as DataRowView;
				currentRow = temp.Row;
				moved = true;
			}
			return moved;
        }

        public bool ClearDataSet()
        {
            bool cleared = false;

            dataSet.Clear();

            if (dataSet.Tables.Count > 0 &&
                dataSet.Tables[0] != null &&
                dataSet.Tables[0].Rows.Count == 0) 
                cleared = true;
            return cleared;
        }

		public DataSet GetDataSet
		{
			get { return dataSet; }
			set {	}
		}

        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC], ISACTIVE, IS_XMONTH) " +
                            "VALUES (" + GetParamSyntax() + "CODE, 'CLS', " + GetParamSyntax() + "DESC, " + GetParamSyntax() + "ISACTIVE, " + GetParamSyntax() + "IS_XMONTH); ";
            return cmd;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='CLS', [DESC]=" + GetParamSyntax() + "DESC, ISACTIVE=" + GetParamSyntax() + "ISACTIVE, IS_XMONTH=" + GetParamSyntax() + "IS_XMONTH WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='CLS'; ";
            return cmd;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='CLS';";

            return cmd;
        }


		public virtual int ID
		{
			get{
				try{
					return (int)currentRow["ID"];
				}
				catch{
					
					return 0;
				}
			}
		}
		public virtual string CODE
		{
			get{
				try{
					return (string)currentRow["CODE"];
				}
				catch{
					return "";
				}
			}
			set{
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}
		public virtual string DESC
		{
			get{
				try{
					return (string)currentRow["DESC"];
				}
				catch{
					return "";
				}
			}
			set{
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
		}
		public virtual bool ISACTIVE
		{
			get{
				try{
					return (bool)currentRow["ISACTIVE"];
				}
				catch{
					return false;
				}
			}
			set{
				currentRow["ISACTIVE"] = value;
				param[GetParamSyntax() + "ISACTIVE"] = value;
			}
		}
		public virtual bool IS_XMONTH
		{
			get{
				try{
					return (bool)currentRow["IS_XMONTH"];
				}
				catch{
					return false;
				}
			}
			set{
				currentRow["IS_XMONTH"] = value;
				param[GetParamSyntax() + "IS_XMONTH"] = value;
			}
		}

		public class ColumnNames
		{
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string ID = "ID";
			public const string ISACTIVE = "ISACTIVE";
			public const string IS_XMONTH = "IS_XMONTH";
		}
	}
}
