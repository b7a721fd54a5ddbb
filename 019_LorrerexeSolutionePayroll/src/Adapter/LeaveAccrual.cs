/*
 * Builds a yearly annual-leave accrual table per employee and fills employee dropdowns. Report
 * selects employees not terminated before the year starts, along with their ANNU entitlement and
 * December leave-transaction totals. It then adds a per-day pay column and an employer maximum
 * column, fetched through EpayrollAdapter.GetDailayRate and SP_RETRIEVE_EMPLOYER_MAX, and appends
 * the table to the caller's DataSet. Any failing database step makes Report return early without
 * adding the table. GetEmployeeLoginMonth loads employees still active at a start date into a
 * DropDownList.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public class LeaveAccrual
	{
		public LeaveAccrual()
		{
		}
		#region
		public void Report(ref System.Data.DataSet dataSet,ref DbConnect dbConnect,string sYear,string inemployee)
		{
			// inemployee is inserted as is, so it must already be a comma-separated SQL list. The
			// Year parameter is used by both leave joins, and the LEFT JOINs plus COALESCE give 0
			// for employees without leave rows.
			string sSql = "SELECT LEVCODE.EMP_NO as EMPCODE,LEVCODE.EMP_NAME as EMP_NAME,LEVCODE.DEPARTMENT_CODE as DEPARTMENT_CODE,DEPTCODE.[DESC] as DEPARTMENT_NAME,OCCUCODE.[CODE] as OCCUPATION,LEVCODE.HIRED_DATE as HIRED_DATE,LEVCODE.NATIONAL_CODE as DESCRIPTION,COALESCE(LVTXPREV.TXBF2,0) as BF,COALESCE(LVTXPREV.TXTOTAL,0) as [FULL],COALESCE(ENTPREV.AVAIL,0) as AVAIL,COALESCE(ENTPREV.[CURRENT],0) as [CURRENT],COALESCE(ENTPREV.[FORFEITINIT],0) as [AENTITLE],COALESCE(LVTXPREV.TXTAKE,0) as TAKEN,COALESCE(LVTXPREV.TXBALANCE,0) as BALANCE FROM EMPLOYEE AS LEVCODE LEFT JOIN EMPENT AS ENTPREV ON ENTPREV.EMPCODE = LEVCODE.EMP_NO AND ENTPREV.FIN_PERIOD="+ dbConnect.ParamSyntax +"Year AND ENTPREV.LEAVE_CODE='ANNU' LEFT JOIN EMP_LVTX AS LVTXPREV ON LVTXPREV.EMPCODE = LEVCODE.EMP_NO AND LVTXPREV.YEAR="+ dbConnect.ParamSyntax +"Year AND LVTXPREV.MONTH='12' AND LVTXPREV.LEAVE_CODE='ANNU' LEFT JOIN CODE AS DEPTCODE ON DEPTCODE.[CODE]=LEVCODE.DEPARTMENT_CODE AND DEPTCODE.CATEGORY='DEP' LEFT JOIN CODE AS OCCUCODE ON OCCUCODE.[CODE]=LEVCODE.OCCUPATION_CODE AND OCCUCODE.CATEGORY='OCU' WHERE (TERMINATION_DATE is null or TERMINATION_DATE >= " + dbConnect.ParamSyntax + "YearStart)  AND LEVCODE.EMP_NO IN ("+ inemployee +") " + " ORDER BY DEPARTMENT_NAME,EMP_NAME ";

			System.Collections.Generic.Dictionary<string,object> QueryParams=new System.Collections.Generic.Dictionary<string, object>();
			QueryParams.Add(dbConnect.ParamSyntax + "Year",sYear);
			// YearStart is the first day of sYear. Employees terminated on or after it are still
			// included.
			QueryParams.Add(dbConnect.ParamSyntax + "YearStart",sYear + "-01-01");

			DataTable EmpTable = new DataTable("ENTEMP");
			// On a failed fill the method returns and dataSet is left unchanged.
			if (!dbConnect.FillTable(sSql,false,ref EmpTable,QueryParams)) return;
			
			DataColumn PayPerDay = EmpTable.Columns.Add("PAYPERDAY",Type.GetType("System.Double"));
			DataColumn EmployerEPFMax = EmpTable.Columns.Add("LEAVECOSTCPF",Type.GetType("System.Double"));

			EpayrollAdapter adapter = new EpayrollAdapter();

			// The period is the year followed by "12", so rates are taken as of December.
			string sPeriod=sYear+"12";
			string sEmpNo="";
			double sPayPerDay=0;
			string sEPFMaxEmployer="0";

			System.Collections.Generic.Dictionary<string,object> Params=new System.Collections.Generic.Dictionary<string, object>();
						
			// This parameter dictionary is reused for every employee; only EMP_NO changes between
			// calls.
			Params.Add("PERIOD",sPeriod);

			foreach (System.Data.DataRow myRow in EmpTable.Rows)
			{
				// Rates are fetched only when EMPCODE differs from the previous row's, so
				// consecutive rows for one employee share one lookup.
				if (sEmpNo != myRow["EMPCODE"].ToString().Trim())
				{
					sEmpNo = myRow["EMPCODE"].ToString().Trim();
					sPayPerDay = 0;
					sEPFMaxEmployer = "0";

					// A failed daily-rate lookup stops the whole report and no table is added.
					if(!adapter.GetDailayRate(ref dbConnect,false,sEmpNo,sPeriod,ref sPayPerDay))	return;

					// EMP_NO is removed before it is added again, because Add on an existing key
					// throws.
					Params.Remove("EMP_NO");
					Params.Add("EMP_NO",sEmpNo);

					System.Data.DataTable dtEPFMaxEmployer = new System.Data.DataTable();

					if (!dbConnect.ExecuteStoredProcedure("SP_RETRIEVE_EMPLOYER_MAX",ref dtEPFMaxEmployer,Params)) return;

					// EMPLOYER_MAX is used only when a first row exists and its text parses as a
					// double; otherwise the value stays "0".
					if(dtEPFMaxEmployer.Rows.Count > 0) 
						if (Misc.IsDouble(dtEPFMaxEmployer.Rows[0]["EMPLOYER_MAX"].ToString().Trim()))
							sEPFMaxEmployer = dtEPFMaxEmployer.Rows[0]["EMPLOYER_MAX"].ToString().Trim();
				}

				myRow["LEAVECOSTCPF"] = Convert.ToDouble(sEPFMaxEmployer);
				// The daily rate is rounded to two decimals, e.g. 85.456 becomes 85.46;
				// LEAVECOSTCPF is stored unrounded.
				myRow["PAYPERDAY"] = Math.Round(sPayPerDay,2);
			}

			dataSet.Tables.Add(EmpTable);
		}
		#endregion
		#region For Login User Control Drop down list
		/// <summary>
		/// XQuery and UQuery are appended raw between the EMP_NO clause and "AND", so each must
		/// start with AND and end with a space. sColVal and sColText are wrapped in brackets as
		/// column names.
		/// </summary>
		public static void GetEmployeeLoginMonth(string sColVal, string sColText, string XQuery, string UQuery, DbConnect DbConn, DropDownList ddlParam, DateTime startDate, bool isColSame, string loginyear)
		{
			System.Collections.Generic.Dictionary<string, object> Params = new System.Collections.Generic.Dictionary<string, object>();
			string sSql;

			// When isColSame is set, the second column is aliased EMPNO so the result does not
			// have two columns with the same name.
			if (isColSame)
				sSql = "SELECT [" + sColVal + "], [" + sColText + "] AS EMPNO FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (TERMINATION_DATE  >= '" + startDate.ToString("MM-dd-yyyy") + "' OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900') ORDER BY [" + sColText + "]";
			else
				sSql = "SELECT [" + sColVal + "], [" + sColText + "] FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (TERMINATION_DATE >= '" + startDate.ToString("MM-dd-yyyy") + "' OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900') ORDER BY [" + sColText + "]";

			// The rows land in DbConn.dbDataSet under "dtDropDownInfo"; Params is empty because
			// nothing in the SQL is parameterised.
			Boolean blnReturn = DbConn.OpenTable(sSql, "dtDropDownInfo", Params);
			if (blnReturn)
			{
				// With a null ddlParam the query still runs, but no list is filled.
				if (ddlParam != null)
				{
					ddlParam.Items.Clear();
					foreach (System.Data.DataRow myRow in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
					{
						// ListItem takes the display text first and the value second, both
						// trimmed.
						ddlParam.Items.Add(new ListItem(myRow[sColText].ToString().Trim(), myRow[sColVal].ToString().Trim()));
					}
				}
			}
		}
		#endregion
	}
}
