/*
 * Builds the data for a yearly wage-ceiling report. It queries employee and year-to-date payroll
 * rows with SQL put together from string fragments. For its two report modes it folds the ordered
 * YTDEMPL rows into a new DataTable and adds that table to the caller's DbConnect data set. Every
 * query is narrowed by filters read from the EPayrollToken in the ASP.NET session, so that token
 * must exist before any Open method runs. OpenCPFbySummary and OpenCPFbyDetail share one column
 * layout and one closing pass, which derives APROV_CPFMAX and VARIANCE through GetVariance. On a
 * failed query each Open method copies DbConn.ErrMsg into ErrMsg and returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
	public class CPFMaxAdapter
	{
		/// <summary>
		/// Holds the last database error text, copied from DbConn.ErrMsg when a query fails.
		/// Nothing clears it on success, so read it only after a false return.
		/// </summary>
		protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. A'B
		/// becomes A''B. Null is returned as null, and string concatenation then renders it as an
		/// empty string.
		/// </summary>
		private static string SqlText(string sValue)
		{
			return sValue == null ? null : sValue.Replace("'", "''");
		}
		
		/// <summary>
		/// Loads the employees that pass the range and session filters into DbConn under
		/// sTableName. Dates are returned as dd/mm/yyyy text (style 103), and ROW_COUNT comes back
		/// as an empty-string column.
		/// </summary>
		public bool OpenEmployeeTable(ref DbConnect DbConn,bool bWithTrans,EmployeeProfileItem itemEmployee,string sTableName)
		{
			string sSql = "select EMP_NO,EMP_NAME,convert(varchar(12),HIRED_DATE,103)HIRED_DATE, FUND_LEVY, CONVERT(VARCHAR(10),TERMINATION_DATE,103) TERMINATION_DATE, ''ROW_COUNT from EMPLOYEE where EMP_NO<>'' ";
			// The range is applied only when both ends are non-blank. Trim throws on a null
			// EmpNoFrom or EmpNoTo, so both must be set even when no range is wanted.
			if (itemEmployee.EmpNoFrom.Trim()!="" && itemEmployee.EmpNoTo.Trim()!="") 
			{
				sSql = sSql + "and EMP_NO between '" + SqlText(itemEmployee.EmpNoFrom) + "' and '" + SqlText(itemEmployee.EmpNoTo) + "' ";
			}
			
			string sIsWageHIDE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
			string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
			// A Y flag adds EMP_NO='' to a query that already requires EMP_NO<>'', so the result
			// is always empty.
			if (sIsWageHIDE == "Y")
			{
				sSql += " and EMPLOYEE.EMP_NO='' ";
			}

			// A Q flag removes every employee matched by the session's WQUERY text. That text is
			// spliced into the subquery as is, so it must begin with its own connector such as
			// and.
			if (sIsWageHIDE == "Q")
			{
				sSql = sSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
			}
			
			// A company code that is blank or ALL means no company filter.
			if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
				sSql += "and EMPLOYEE.COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
			// UQUERY, XQuery and QueryParamEMP are appended verbatim, with no quoting. Each must
			// therefore be a complete clause that begins with its own and/or connector.
			if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
				sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
			if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
				sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
			if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
				sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
			
			// OpenTable stores the rows in DbConn.dbDataSet under the given table name, which is
			// how the other methods later find them.
			bool bResult = DbConn.OpenTable(sSql,bWithTrans,sTableName);
			if (!bResult)
				ErrMsg	=	DbConn.ErrMsg;

			return bResult;
		}
		/// <summary>
		/// Builds one row per employee for the month sPeriodTo. The current-period columns C_OWWAGE
		/// to ER_CPF sum only rows of that month, while the YTD and ACCUM columns sum every row
		/// from YYYY01 onward. Raw rows stay under sDataTable and the result goes in under
		/// sTableName. The two names must therefore differ, and sTableName must not already exist
		/// in the data set, or Tables.Add throws.
		/// </summary>
		public bool OpenCPFbySummary(ref DbConnect DbConn,bool bWithTrans,string sYear,string sMonth,EmployeeProfileItem itemEmp,string sTableName,string sDataTable)
		{
			// Periods are compared as text, so sMonth must be two digits. With 6 instead of 06,
			// the upper bound YYYY6 sorts above YYYY12 and the whole year is read.
			string sPeriodFrom	= sYear + "01";
			string sPeriodTo	= sYear + sMonth;
			DataTable dtCPFMax = new DataTable(sTableName);
			dtCPFMax.Clear();
			dtCPFMax.Columns.Add("EMP_CODE",typeof(string));
			dtCPFMax.Columns.Add("PERIOD",typeof(string));
			dtCPFMax.Columns.Add("C_OWWAGE",typeof(double));
			dtCPFMax.Columns.Add("C_AWWAGE",typeof(double));
			dtCPFMax.Columns.Add("ACT_AW_PAID",typeof(double));
			dtCPFMax.Columns.Add("EE_CPF",typeof(double));
			dtCPFMax.Columns.Add("ER_CPF",typeof(double));
			dtCPFMax.Columns.Add("YTD_EARNWAGE",typeof(double));
			dtCPFMax.Columns.Add("YTD_OWWAGE",typeof(double));
			dtCPFMax.Columns.Add("YTD_AWWAGE",typeof(double));														
			dtCPFMax.Columns.Add("APROV_CPFMAX",typeof(double));	
			dtCPFMax.Columns.Add("ACCUM_ACTPAID",typeof(double));
			dtCPFMax.Columns.Add("VARIANCE",typeof(double));
			string sSql = "select EMP_CODE,PERIOD,CYCLE,CPFOWWAGE,CPFAWWAGE,ACTUAL_AW_PAID,EMPLOYEECPF,EMPLOYERCPF "
						 +"from YTDEMPL left outer join EMPLOYEE on YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO "
						 +"where YTDEMPL.EMP_CODE between '" + SqlText(itemEmp.EmpNoFrom) + "' and '" + SqlText(itemEmp.EmpNoTo) + "' and YTDEMPL.PERIOD between '" 
						 + SqlText(sPeriodFrom) + "' and '" + SqlText(sPeriodTo) + "' ";

			string sIsWageHIDE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
			string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
			if (sIsWageHIDE == "Y")
			{
				sSql += " and EMPLOYEE.EMP_NO='' ";
			}

			if (sIsWageHIDE == "Q")
			{
				sSql = sSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
			}

			// ReportEngine.UQuery() is appended on every call, and whatever text it returns joins
			// the where clause as is.
			sSql += ReportEngine.UQuery();
			
			if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
				sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            #region [Query Parameters for QueryParamTRX]
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            #endregion
			
			// The loop below groups rows by watching EMP_CODE change, so this ordering is
			// required. Without it, one employee would yield several partial rows.
			sSql += " order by EMP_CODE,PERIOD";


			bool bResult = DbConn.OpenTable(sSql,bWithTrans,sDataTable);
			if (!bResult)
			{
				ErrMsg	=	DbConn.ErrMsg;
				return false;
			}

			DataRow drNew = null;
			// With no rows, the empty result table is still added under sTableName, and the method
			// then returns false. The table name is taken even on this path.
			if (DbConn.dbDataSet.Tables[sDataTable].Rows.Count == 0)
			{
				DbConn.dbDataSet.Tables.Add(dtCPFMax);
			}
			if (DbConn.dbDataSet.Tables[sDataTable].Rows.Count > 0) 
			{
				string sEmp = "";

				// Runs one step past the last row. That extra step flushes the pending employee
				// row, derives the cap and variance columns for all rows, adds the table and
				// returns true.
				for (int i = 0; i < (DbConn.dbDataSet.Tables[sDataTable].Rows.Count + 1);i++)
				{
					if (i == DbConn.dbDataSet.Tables[sDataTable].Rows.Count)
					{
						
						// drNew is non-null here because at least one source row was read.
						dtCPFMax.Rows.Add(drNew);
						drNew = null;
					    if (dtCPFMax.Rows.Count > 0)
					    {
					        double dblVariance = 0;
							for (int j = 0; j < dtCPFMax.Rows.Count; j++)
							{
							    DataRow drCPFMax = dtCPFMax.Rows[j];
								// A blank YTD_EARNWAGE counts as 0, and APROV_CPFMAX is 76500
								// minus YTD_EARNWAGE. E.g. AW paid of 3000 and 6000 on two rows
								// gives 3000 + 4500 = 7500 and a cap of 69000.
								double dblOwWage = drCPFMax["YTD_EARNWAGE"].ToString()==""?0:double.Parse(drCPFMax["YTD_EARNWAGE"].ToString().Trim());
								//Correct CPF Max Column
								drCPFMax["APROV_CPFMAX"] = 76500d - dblOwWage;
					            // These three columns are set by every source row, so Parse always
					            // sees a number here.
					            double dblAW = double.Parse(drCPFMax["YTD_AWWAGE"].ToString().Trim());
					            double dblPCap = double.Parse(drCPFMax["APROV_CPFMAX"].ToString().Trim());
					            double dblYAW = double.Parse(drCPFMax["ACCUM_ACTPAID"].ToString().Trim());
					            
                                // Reset per row so that a row matching none of GetVariance's cases
                                // gets 0 instead of the previous row's variance.
                                dblVariance = 0;
                                GetVariance(dblAW,dblPCap, dblYAW, ref dblVariance);
					            
                                drCPFMax["VARIANCE"] = dblVariance;
					        }
              
					    }



                        DbConn.dbDataSet.Tables.Add(dtCPFMax);
						return true;
					}
                    DataRow drCurrent = DbConn.dbDataSet.Tables[sDataTable].Rows[i];
					// A new EMP_CODE closes the previous employee's row. The new row's PERIOD is
					// always sPeriodTo, whatever periods feed it.
					if (drCurrent["EMP_CODE"].ToString().Trim() != sEmp)
					{
						sEmp = drCurrent["EMP_CODE"].ToString().Trim();
						if (drNew != null)
						{
							dtCPFMax.Rows.Add(drNew);
							drNew = null;
						}
						drNew = dtCPFMax.NewRow();
						drNew["EMP_CODE"] = drCurrent["EMP_CODE"].ToString().Trim();
						drNew["PERIOD"]	= sPeriodTo;
					}
                    // Only rows of the closing month feed the current-period columns. An employee
                    // without such a row keeps them as DBNull.
                    if (drCurrent["PERIOD"].ToString().Trim() == sPeriodTo)
					{
                        // An unset column reads back as an empty string (DBNull), which marks the
                        // first value; later rows add to it. Source amounts go through
                        // double.Parse, so a NULL amount in YTDEMPL throws FormatException.
                        if (drNew["C_OWWAGE"].ToString().Trim() == "") drNew["C_OWWAGE"] = double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
                        else drNew["C_OWWAGE"] = double.Parse(drNew["C_OWWAGE"].ToString()) + double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
						
                        if (drNew["C_AWWAGE"].ToString().Trim() == "") drNew["C_AWWAGE"] = double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
                        else drNew["C_AWWAGE"] = double.Parse(drNew["C_AWWAGE"].ToString()) + double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
						
                        if (drNew["ACT_AW_PAID"].ToString().Trim() == "") drNew["ACT_AW_PAID"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
                        else drNew["ACT_AW_PAID"] = double.Parse(drNew["ACT_AW_PAID"].ToString()) + double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
						
                        if (drNew["EE_CPF"].ToString().Trim() == "") drNew["EE_CPF"] = double.Parse(drCurrent["EMPLOYEECPF"].ToString().Trim());
                        else drNew["EE_CPF"] = double.Parse(drNew["EE_CPF"].ToString()) + double.Parse(drCurrent["EMPLOYEECPF"].ToString().Trim());
						
                        if (drNew["ER_CPF"].ToString().Trim() == "") drNew["ER_CPF"] = double.Parse(drCurrent["EMPLOYERCPF"].ToString().Trim());
                        else drNew["ER_CPF"] = double.Parse(drNew["ER_CPF"].ToString()) + double.Parse(drCurrent["EMPLOYERCPF"].ToString().Trim());
						

					}

                    // The YTD and ACCUM columns take every row from YYYY01 to sPeriodTo, including
                    // several cycles within one period.
                    if (drNew["YTD_OWWAGE"].ToString().Trim() == "") drNew["YTD_OWWAGE"] = double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
                    else drNew["YTD_OWWAGE"] = double.Parse(drNew["YTD_OWWAGE"].ToString()) + double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
						
                    if (drNew["YTD_AWWAGE"].ToString().Trim() == "") drNew["YTD_AWWAGE"] = double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
                    else drNew["YTD_AWWAGE"] = double.Parse(drNew["YTD_AWWAGE"].ToString()) + double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
						
                    if (drNew["ACCUM_ACTPAID"].ToString().Trim() == "") drNew["ACCUM_ACTPAID"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
                    else drNew["ACCUM_ACTPAID"] = double.Parse(drNew["ACCUM_ACTPAID"].ToString()) + double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
						
                    // Each row's ACTUAL_AW_PAID is capped at 4500 before it is added, so the cap
                    // applies per source row and not to the total.
                    if (drNew["YTD_EARNWAGE"].ToString().Trim() == "") drNew["YTD_EARNWAGE"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim())> 4500d ? 4500d : double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim()); 
                    else drNew["YTD_EARNWAGE"] = double.Parse(drNew["YTD_EARNWAGE"].ToString()) + (double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim())> 4500d ? 4500d :  double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim()));
						
					
				}
				return true;
			}
			return false;
		}

        /// <summary>
        /// Checks AW (YTD_AWWAGE), CAP (APROV_CPFMAX) and EAW (ACCUM_ACTPAID) in order, so a later
        /// match overrides an earlier one. When none match, for example EAW equal to CAP with AW
        /// below it, dVariance keeps the value passed in.
        /// </summary>
        public void GetVariance(double AW, double CAP, double EAW, ref double dVariance)
        {
           
			 if (EAW>CAP)
			   dVariance = EAW - CAP;
            if (EAW < CAP && EAW == AW)
                  dVariance = 0;
			 // E.g. AW 3000, CAP 8000 and EAW 2000 give 1000. That value stands because AW is
			 // below the cap, so the last check does not fire.
			 if (EAW<CAP && EAW<AW)
				dVariance = AW - EAW;
			if (EAW>CAP && EAW<AW)
				dVariance = EAW - CAP;
			 // Overrides the AW - EAW result once AW has reached the cap. E.g. AW 10000, CAP 8000
			 // and EAW 5000 first give 5000, then 8000 - 5000 = 3000.
			 if (AW>=CAP && CAP>=EAW)
				 dVariance = CAP - EAW;
            
        }
		/// <summary>
		/// Builds one row per employee and period, summing cycles that share a period. YTD_EARNWAGE
		/// and YTD_OWWAGE are carried forward as running totals across that employee's periods.
		/// With no source rows it returns false and adds no table.
		/// </summary>
		public bool OpenCPFbyDetail(ref DbConnect DbConn,bool bWithTrans,string sYear,string sMonth,EmployeeProfileItem itemEmp,string sTableName,string sDataTable)
		{
			string sPeriodFrom	= sYear + "01";
			string sPeriodTo	= sYear + sMonth;
			DataTable dtCPFMax = new DataTable(sTableName);
			dtCPFMax.Clear();
			dtCPFMax.Columns.Add("EMP_CODE",typeof(string));
			dtCPFMax.Columns.Add("PERIOD",typeof(string));
			dtCPFMax.Columns.Add("C_OWWAGE",typeof(double));
			dtCPFMax.Columns.Add("C_AWWAGE",typeof(double));
			dtCPFMax.Columns.Add("ACT_AW_PAID",typeof(double));
			dtCPFMax.Columns.Add("EE_CPF",typeof(double));
			dtCPFMax.Columns.Add("ER_CPF",typeof(double));
			dtCPFMax.Columns.Add("YTD_EARNWAGE",typeof(double));
			dtCPFMax.Columns.Add("YTD_OWWAGE",typeof(double));
			dtCPFMax.Columns.Add("YTD_AWWAGE",typeof(double));														
			dtCPFMax.Columns.Add("APROV_CPFMAX",typeof(double));	
			dtCPFMax.Columns.Add("ACCUM_ACTPAID",typeof(double));
			dtCPFMax.Columns.Add("VARIANCE",typeof(double));
			string sSql = "select EMP_CODE,PERIOD,CYCLE,CPFOWWAGE,CPFAWWAGE,ACTUAL_AW_PAID,EMPLOYEECPF,EMPLOYERCPF "
						+ "from YTDEMPL left outer join EMPLOYEE on YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO " 
						+ "where YTDEMPL.EMP_CODE between '" + SqlText(itemEmp.EmpNoFrom) + "' and '" + SqlText(itemEmp.EmpNoTo) + "' and YTDEMPL.PERIOD between '" 
						+ SqlText(sPeriodFrom) + "' and '" + SqlText(sPeriodTo) + "' ";

            string sIsWageHIDE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sIsWageHIDE == "Y")
            {
                sSql += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sIsWageHIDE == "Q")
            {
                sSql = sSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
            }

            sSql += ReportEngine.UQuery();

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            #region [Query Parameters for QueryParamTRX]
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            #endregion


			sSql += " order by EMP_CODE,PERIOD";


			bool bResult = DbConn.OpenTable(sSql,bWithTrans,sDataTable);
			if (!bResult)
			{
				ErrMsg	=	DbConn.ErrMsg;
				return false;
			}


			DataRow drNew = null;
			if (DbConn.dbDataSet.Tables[sDataTable].Rows.Count > 0) 
			{

				
				string sEmp = "";
				string sPeriod = "";
				// Cumulative totals of the employee's closed periods. They are added when a period
				// row closes and reset when EMP_CODE changes.
				double dblTotalEarnWage = 0, dblTotalOWWage = 0;

				for (int i = 0; i < (DbConn.dbDataSet.Tables[sDataTable].Rows.Count + 1);i++)
				{
					if (i == DbConn.dbDataSet.Tables[sDataTable].Rows.Count)
					{
						
    					// The final flush repeats the close step below: the period's summed
    					// ACTUAL_AW_PAID is capped at 4500 before the running total is added.
    					if (drNew["YTD_EARNWAGE"].ToString().Trim() != "" && double.Parse(drNew["YTD_EARNWAGE"].ToString().Trim())>4500d)
					    {
						    drNew["YTD_EARNWAGE"] = 4500;
					    }
						drNew["YTD_EARNWAGE"] = (dblTotalEarnWage + double.Parse(drNew["YTD_EARNWAGE"].ToString().Trim())) ;
						drNew["YTD_OWWAGE"] = dblTotalOWWage + double.Parse(drNew["YTD_OWWAGE"].ToString().Trim());


						dtCPFMax.Rows.Add(drNew);
					    if (dtCPFMax.Rows.Count > 0)
					    {
					        double dblVariance = 0;
					        for (int j = 0; j < dtCPFMax.Rows.Count; j++)
					        {
					            DataRow drCPFMax = dtCPFMax.Rows[j];
								// APROV_CPFMAX is derived per period row from its cumulative
								// YTD_EARNWAGE. E.g. periods paying 5500 (capped to 4500) and then
								// 1000 give 4500 and 5500, so caps of 72000 and 71000.
								double dblOwWage = drCPFMax["YTD_EARNWAGE"].ToString()==""?0:double.Parse(drCPFMax["YTD_EARNWAGE"].ToString().Trim());
								//Correct CPF Max Column
								drCPFMax["APROV_CPFMAX"] = 76500d - dblOwWage;

					            double dblAW = double.Parse(drCPFMax["YTD_AWWAGE"].ToString().Trim());
					            double dblPCap = double.Parse(drCPFMax["APROV_CPFMAX"].ToString().Trim());
					            double dblYAW = double.Parse(drCPFMax["ACCUM_ACTPAID"].ToString().Trim());
                               
					            GetVariance(dblAW, dblPCap, dblYAW, ref dblVariance);

					            drCPFMax["VARIANCE"] = dblVariance;
					        }

					    }


						DbConn.dbDataSet.Tables.Add(dtCPFMax);
						return true;
					}
				    DataRow drCurrent = DbConn.dbDataSet.Tables[sDataTable].Rows[i];
					// A new output row starts on any change of employee, or of period within the
					// same employee.
					if ((drCurrent["EMP_CODE"].ToString().Trim() != sEmp) ||
						(drCurrent["EMP_CODE"].ToString().Trim() == sEmp && drCurrent["PERIOD"].ToString().Trim() != sPeriod))
					{
						
						if (drNew != null)
						{
							// The cap applies to the whole period's sum. E.g. cycles paying 3000
							// and 2500 in one period give 4500, not 5500.
							if (drNew["YTD_EARNWAGE"].ToString().Trim() != "" && double.Parse(drNew["YTD_EARNWAGE"].ToString().Trim())>4500d)
							    drNew["YTD_EARNWAGE"] = 4500;
							drNew["YTD_EARNWAGE"] = dblTotalEarnWage + double.Parse(drNew["YTD_EARNWAGE"].ToString().Trim());
							drNew["YTD_OWWAGE"] = dblTotalOWWage + double.Parse(drNew["YTD_OWWAGE"].ToString().Trim());
							dtCPFMax.Rows.Add(drNew);
							// The closed row's cumulative values become the base for the same
							// employee's next period.
							dblTotalEarnWage = double.Parse(drNew["YTD_EARNWAGE"].ToString().Trim());
							dblTotalOWWage = double.Parse(drNew["YTD_OWWAGE"].ToString().Trim());
							sPeriod = drCurrent["PERIOD"].ToString().Trim();

							//Start Reset if change employee
							if (drCurrent["EMP_CODE"].ToString().Trim() != sEmp)
							{
								dblTotalEarnWage = 0;
								dblTotalOWWage = 0;
							}
							//end Reset if change employee

							drNew = null;
						}
						drNew = dtCPFMax.NewRow();
						sEmp = drCurrent["EMP_CODE"].ToString().Trim();
						sPeriod = drCurrent["PERIOD"].ToString().Trim();
						drNew["EMP_CODE"] = drCurrent["EMP_CODE"].ToString().Trim();
						drNew["PERIOD"]	= drCurrent["PERIOD"].ToString().Trim();
					}
                    if (drNew["C_OWWAGE"].ToString().Trim() == "") drNew["C_OWWAGE"] = double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
                    else drNew["C_OWWAGE"] = double.Parse(drNew["C_OWWAGE"].ToString()) + double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
						
                    if (drNew["C_AWWAGE"].ToString().Trim() == "") drNew["C_AWWAGE"] = double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
                    else drNew["C_AWWAGE"] = double.Parse(drNew["C_AWWAGE"].ToString()) + double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
						
                    if (drNew["ACT_AW_PAID"].ToString().Trim() == "") drNew["ACT_AW_PAID"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
                    else drNew["ACT_AW_PAID"] = double.Parse(drNew["ACT_AW_PAID"].ToString()) + double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
						
                    if (drNew["EE_CPF"].ToString().Trim() == "") drNew["EE_CPF"] = double.Parse(drCurrent["EMPLOYEECPF"].ToString().Trim());
                    else drNew["EE_CPF"] = double.Parse(drNew["EE_CPF"].ToString()) + double.Parse(drCurrent["EMPLOYEECPF"].ToString().Trim());
						
                    if (drNew["ER_CPF"].ToString().Trim() == "") drNew["ER_CPF"] = double.Parse(drCurrent["EMPLOYERCPF"].ToString().Trim());
                    else drNew["ER_CPF"] = double.Parse(drNew["ER_CPF"].ToString()) + double.Parse(drCurrent["EMPLOYERCPF"].ToString().Trim());


                    // Within a period YTD_EARNWAGE is a plain sum. Capping and the carried total
                    // are applied only when the row closes.
                    if (drNew["YTD_EARNWAGE"].ToString().Trim() == "") drNew["YTD_EARNWAGE"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
                    else drNew["YTD_EARNWAGE"] = double.Parse(drNew["YTD_EARNWAGE"].ToString()) + double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
						
                    if (drNew["YTD_OWWAGE"].ToString().Trim() == "") drNew["YTD_OWWAGE"] = double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
                    else drNew["YTD_OWWAGE"] = double.Parse(drNew["YTD_OWWAGE"].ToString()) + double.Parse(drCurrent["CPFOWWAGE"].ToString().Trim());
						
                    // YTD_AWWAGE and ACCUM_ACTPAID are not carried across periods, so in detail
                    // mode they hold only the current period's sums.
                    if (drNew["YTD_AWWAGE"].ToString().Trim() == "") drNew["YTD_AWWAGE"] = double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
                    else drNew["YTD_AWWAGE"] = double.Parse(drNew["YTD_AWWAGE"].ToString()) + double.Parse(drCurrent["CPFAWWAGE"].ToString().Trim());
						
                    if (drNew["ACCUM_ACTPAID"].ToString().Trim() == "") drNew["ACCUM_ACTPAID"] = double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
                    else drNew["ACCUM_ACTPAID"] = double.Parse(drNew["ACCUM_ACTPAID"].ToString()) + double.Parse(drCurrent["ACTUAL_AW_PAID"].ToString().Trim());
						
                    
				}
				return true;
			}
			return false;
		}		
	}
}
