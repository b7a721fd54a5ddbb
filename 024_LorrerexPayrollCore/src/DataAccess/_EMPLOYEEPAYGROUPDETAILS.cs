using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;


namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// ObjectLayer DataAccess class for table EMPLOYEEPAYGROUPDETAILS: an employee's own copy of a
	/// pay group's weekly work pattern (PAYGROUP, YEAR, WeekNumber, EMP_NO, Day1..Day10 holding
	/// F/H/Q/O). Written from its caller (WORKINGTABLE.CalculateEmployeeCalendar), in the layout
	/// of _PAYGROUPDETAILS, which reads the pay group's own pattern.
	/// </summary>
	public class _EMPLOYEEPAYGROUPDETAILS: myDBConnect
	{
        public System.Data.IDbTransaction transaction;
        public System.Data.IDbDataAdapter dataAdapter;
        public System.Data.IDbConnection connection;
        DataRow currentRow = null;
        System.Collections.IEnumerator enumerator = null;
        protected System.Data.DataSet dataSet = new System.Data.DataSet();

    public _EMPLOYEEPAYGROUPDETAILS()
    {
    }
    public _EMPLOYEEPAYGROUPDETAILS(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction) : this()
    {
        this.transaction = transaction;
        this.connection = connection;
    }

	/// <summary>
	/// Appends the employee's rows of weeks 1..WeekNumber of the pay group's pattern for the year,
	/// as _PAYGROUPDETAILS.LoadByKey does for one week, so that a caller can grow the set week by
	/// week until the row count stops rising.
	/// </summary>
	public virtual bool LoadByKey(string PayGroup,int Year,int WeekNumber,string EMP_NO)
	{
		bool ret = false;
        Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(GetParamSyntax()+"PayGroup",PayGroup);
		param.Add(GetParamSyntax()+"Year",Year);
		param.Add(GetParamSyntax()+"WeekNumber",WeekNumber);
		param.Add(GetParamSyntax()+"EMP_NO",EMP_NO);
		IDbCommand selectCommand = CreateParameters(param);
		selectCommand.Connection = GetConnection();
		if (transaction != null)
			selectCommand.Transaction = transaction;
		selectCommand.CommandType = CommandType.Text;
		selectCommand.CommandText = "SELECT * FROM EMPLOYEEPAYGROUPDETAILS WHERE PAYGROUP = "+GetParamSyntax()+"PayGroup AND [YEAR] = "+GetParamSyntax()+"Year AND WeekNumber = "+GetParamSyntax()+"WeekNumber AND EMP_NO = "+GetParamSyntax()+"EMP_NO";
		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = selectCommand;
		dataAdapter.Fill(dataSet);
		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}
		param.Clear();
		return ret;
	}

	public IDbConnection GetConnection()
	{
		if (connection != null)
			return connection;
		return this.ActiveConnection;
	}

	public int RowCount
	{
		get
		{
			int rowCount = 0;
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				rowCount = dataSet.Tables[0].DefaultView.Count;
			return rowCount;
		}
	}

	public void Rewind()
	{
		currentRow = null;
		enumerator = null;
		if (dataSet.Tables.Count > 0 && dataSet.Tables[0].DefaultView.Count > 0)
		{
			enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
			enumerator.MoveNext();
			DataRowView rowView = enumerator.Current as DataRowView;
			currentRow = rowView.Row;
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

	/// <summary>
	/// The day code of the current row, or "" when there is none or it is NULL.
	/// </summary>
	private string Day(string column)
	{
		try
		{
			return (string)currentRow[column];
		}
		catch
		{
			return "";
		}
	}

	public virtual string Day1 { get { return Day("Day1"); } }
	public virtual string Day2 { get { return Day("Day2"); } }
	public virtual string Day3 { get { return Day("Day3"); } }
	public virtual string Day4 { get { return Day("Day4"); } }
	public virtual string Day5 { get { return Day("Day5"); } }
	public virtual string Day6 { get { return Day("Day6"); } }
	public virtual string Day7 { get { return Day("Day7"); } }
	public virtual string Day8 { get { return Day("Day8"); } }
	public virtual string Day9 { get { return Day("Day9"); } }
	public virtual string Day10 { get { return Day("Day10"); } }
	}
}
