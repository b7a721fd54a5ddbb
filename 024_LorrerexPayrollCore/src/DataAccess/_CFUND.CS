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
    public  class _CFUND : myDBConnect
	{			
		public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;
        private string SelectSQL = "SELECT * FROM CFUND WHERE 1=0";

        private DataRow currentRow = null;
		private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();

		public Dictionary<string, object> param = new Dictionary<string, object>();

        public _CFUND()
        {
        param.Add(GetParamSyntax() + "ID",null);
		param.Add(GetParamSyntax() + "CAT",null);
		param.Add(GetParamSyntax() + "CODE",null);
		param.Add(GetParamSyntax() + "FROM_SALARY",null);
		param.Add(GetParamSyntax() + "TO_SALARY",null);
		param.Add(GetParamSyntax() + "RATE",null);
        }

        public _CFUND(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"]= 0;
			param[GetParamSyntax() + "CAT"]= "";
			param[GetParamSyntax() + "CODE"]= "";
			param[GetParamSyntax() + "FROM_SALARY"]= 0;
			param[GetParamSyntax() + "TO_SALARY"]= 0;
			param[GetParamSyntax() + "RATE"]= 0;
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
			dataAdapter = GetAdapter("SELECT * FROM CFUND;", CONNECTSTRING);
			dataAdapter.SelectCommand.Transaction = this.GetTransaction();

			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow	= dataSet.Tables[0].Rows[0];
				moved = true;
			}
			Rewind();
			return moved;
		}
		

		public virtual bool LoadByKey(string CAT,string CODE)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "CAT",CAT);
			reqList.Add(GetParamSyntax() + "CODE",CODE);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CFUND WHERE CAT = " + GetParamSyntax() + "CAT AND CODE = " + GetParamSyntax() + "CODE;";
			cmd.Transaction = GetTransaction();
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
	

		public virtual bool LoadByKey(string CAT)
		{
			bool moved = false;
			Dictionary<string, object> reqList = new Dictionary<string, object>();
			reqList.Add(GetParamSyntax() + "CAT",CAT);

			IDbCommand cmd	= CreateParameters(reqList);
			cmd.Connection  = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CFUND WHERE CAT = " + GetParamSyntax() + "CAT;";
			cmd.Transaction = GetTransaction();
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
		}

        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO CFUND(ID, CAT, CODE, FROM_SALARY, TO_SALARY, RATE) " +
                            "VALUES (" + GetParamSyntax() + "ID, " + GetParamSyntax() + "CAT, " + GetParamSyntax() + "CODE, " + GetParamSyntax() + "FROM_SALARY, " + GetParamSyntax() + "TO_SALARY, " + GetParamSyntax() + "RATE);";

            return cmd;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE CFUND SET ID=" + GetParamSyntax() + "ID, CAT=" + GetParamSyntax() + "CAT, CODE=" + GetParamSyntax() + "CODE, FROM_SALARY=" + GetParamSyntax() + "FROM_SALARY, TO_SALARY=" + GetParamSyntax() + "TO_SALARY, RATE=" + GetParamSyntax() + "RATE WHERE CAT=" + GetParamSyntax() + "CAT AND CODE=" + GetParamSyntax() + "CODE;";

            return cmd;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CFUND WHERE CAT=" + GetParamSyntax() + "CAT AND  CODE=" + GetParamSyntax() + "CODE;";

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
		public virtual string CAT
		{
			get{
				try{
					return (string)currentRow["CAT"];
				}
				catch{
					return "";
				}
			}
			set{
				currentRow["CAT"] = value;
				param[GetParamSyntax() + "CAT"] = value;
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
		public virtual double FROM_SALARY
		{
			get{
				try{
					return (double)currentRow["FROM_SALARY"];
				}
				catch{
					return 0;
				}
			}
			set{
				currentRow["FROM_SALARY"] = value;
				param[GetParamSyntax() + "FROM_SALARY"] = value;
			}
		}
		public virtual double TO_SALARY
		{
			get{
				try{
					return (double)currentRow["TO_SALARY"];
				}
				catch{
					return 0;
				}
			}
			set{
				currentRow["TO_SALARY"] = value;
				param[GetParamSyntax() + "TO_SALARY"] = value;
			}
		}
		public virtual double RATE
		{
			get{
				try{
					return (double)currentRow["RATE"];
				}
				catch{
					return 0;
				}
			}
			set{
				currentRow["RATE"] = value;
				param[GetParamSyntax() + "RATE"] = value;
			}
		}

		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CAT = "CAT";
			public const string CODE = "CODE";
			public const string FROM_SALARY = "FROM_SALARY";
			public const string TO_SALARY = "TO_SALARY";
			public const string RATE = "RATE";
		}
	}
}
