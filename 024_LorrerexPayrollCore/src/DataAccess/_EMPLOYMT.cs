using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// ObjectLayer DataAccess class for table EMPLOYMT (the employment records of an employee,
	/// one per effective date). Written from its callers: the engine only reads the latest record
	/// (by EFFECTIVE_DATE, then ID), optionally as of a date, for CONFIRM_ON_DATE and TENURE_SERV.
	/// </summary>
	public class _EMPLOYMT : PayrollCore.Connection.myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		#region String ColumnNames Class
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string EMP_NO = "EMP_NO";
			public const string EFFECTIVE_DATE = "EFFECTIVE_DATE";
			public const string EMPLOYMENT_STATUS = "EMPLOYMENT_STATUS";
			public const string CONFIRM_ON_DATE = "CONFIRM_ON_DATE";
			public const string CONFIRM_DUE_DATE = "CONFIRM_DUE_DATE";
			public const string TENURE_SERV = "TENURE_SERV";
		}
		#endregion

		private DataRow currentRow = null;
		private IEnumerator enumerator = null;

		protected DataSet dataSet = new DataSet();

		#region Constructors
		public _EMPLOYMT() : base()
		{
		}

		public _EMPLOYMT(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		#endregion

		#region Load and Fetch casses -----------------------------------
		/// <summary>
		/// The employee's latest employment record.
		/// </summary>
		public virtual bool LoadByEmpCode(string EMP_NO)
		{
			Dictionary<String, Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
			return Load("SELECT TOP 1 * FROM EMPLOYMT WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC;", parameters);
		}

		/// <summary>
		/// The employee's latest employment record in effect on ASOFDATE.
		/// </summary>
		public virtual bool LoadByEmpCode(string EMP_NO, DateTime ASOFDATE)
		{
			Dictionary<String, Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
			parameters.Add(GetParamSyntax() + "ASOFDATE", ASOFDATE);
			return Load("SELECT TOP 1 * FROM EMPLOYMT WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND EFFECTIVE_DATE <= " + GetParamSyntax() + "ASOFDATE ORDER BY EFFECTIVE_DATE DESC, ID DESC;", parameters);
		}

		private bool Load(string sql, Dictionary<String, Object> parameters)
		{
			bool isLoaded = false;
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sql;

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		#endregion

		public IDbConnection GetConnection()
		{
			if (connection != null)
			{
				return connection;
			}
			return this.ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		#region Dataset Properties and Methods --------------------------
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}

		public void Rewind()
		{
			currentRow = null;
			enumerator = null;

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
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
			bool isSuccesful = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				isSuccesful = true;
			}
			return isSuccesful;
		}

		public bool ClearDataSet()
		{
			bool isSuccesful = false;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				isSuccesful = true;
			return isSuccesful;
		}

		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}
		#endregion

		#region Public Properties	--------------------------
		public virtual int ID
		{
			get
			{
				try
				{
					return Convert.ToInt32(currentRow[ColumnNames.ID]);
				}
				catch
				{
					return 0;
				}
			}
		}

		public virtual string EMP_NO
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.EMP_NO];
				}
				catch
				{
					return "";
				}
			}
		}

		public virtual DateTime EFFECTIVE_DATE
		{
			get
			{
				try
				{
					return (DateTime)currentRow[ColumnNames.EFFECTIVE_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		}

		public virtual string EMPLOYMENT_STATUS
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.EMPLOYMENT_STATUS];
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// 1 Jan 1900 when the record holds no confirmation date; callers test against 1901.
		/// </summary>
		public virtual DateTime CONFIRM_ON_DATE
		{
			get
			{
				try
				{
					return (DateTime)currentRow[ColumnNames.CONFIRM_ON_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		}

		public virtual DateTime CONFIRM_DUE_DATE
		{
			get
			{
				try
				{
					return (DateTime)currentRow[ColumnNames.CONFIRM_DUE_DATE];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
		}

		public virtual string TENURE_SERV
		{
			get
			{
				try
				{
					return (string)currentRow[ColumnNames.TENURE_SERV];
				}
				catch
				{
					return "";
				}
			}
		}
		#endregion
	}
}
