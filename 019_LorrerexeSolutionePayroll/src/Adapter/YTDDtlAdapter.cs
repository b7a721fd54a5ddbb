/*
 * Loads one payroll period's employee service rows into a named table of the connection's DataSet,
 * then adds report text to each row. The main query joins EMPLOYEE and EMPSERV for the period. It
 * narrows the rows by employee range, by wage-hiding and company settings, and by extra clauses
 * from the session's EPayrollToken. After that main query, each row runs its own queries for hire
 * date, termination date and bank details in the period. Each row also gets descriptions for its
 * grouping codes through adpCompanyName. The caller passes in the open DbConnect and the
 * transaction flag, and every lookup reuses them.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public partial class YTDDtlAdapter
	{
		protected string sErrMsg;
		/// <summary>
		/// Builds the period's employee rows into sTableName, narrowed by employee range, company
		/// and the session's access clauses, then adds hire, termination, bank and grouping text to
		/// each row. Returns false when the main query fails, with the reason in ErrMsg.
		/// </summary>
		public bool OpenEmployeeTableByFilter(ref DbConnect DbConn ,bool bWithTrans,PayrollProfileItem itemPayroll,string sTableName)
		{
			// Each grouping setting picks one EMPSERV column, matched on the trimmed value:
			// DEPARTMENT, COSTCENTER, CATEGORY or COMPANY. Any other value leaves the column
			// string empty.
			string sGB1Query = "";
			string sGB2Query = "";
			if (itemPayroll.GB1.Trim() == "DEPARTMENT")
				sGB1Query = "EMPSERV.DEPARTMENT";
			if (itemPayroll.GB1.Trim() == "COSTCENTER")
				sGB1Query = "EMPSERV.COST_CENTRE";
			if (itemPayroll.GB1.Trim() == "CATEGORY")
				sGB1Query = "EMPSERV.CATEGORY";
            if (itemPayroll.GB1.Trim() == "COMPANY")
                sGB1Query = "EMPSERV.COMPANY";

            if (itemPayroll.GB2.Trim() == "DEPARTMENT")
				sGB2Query = "EMPSERV.DEPARTMENT";
			if (itemPayroll.GB2.Trim() == "COSTCENTER")
				sGB2Query = "EMPSERV.COST_CENTRE";
			if (itemPayroll.GB2.Trim() == "CATEGORY")
				sGB2Query = "EMPSERV.CATEGORY";
            if (itemPayroll.GB2.Trim() == "COMPANY")
                sGB2Query = "EMPSERV.COMPANY";

            // The grouping columns are selected under the fixed aliases GB1 and GB2, and the
            // per-row description step below reads them by those names. For example, GB1
            // "DEPARTMENT" and GB2 "COMPANY" add "EMPSERV.DEPARTMENT as GB1" and "EMPSERV.COMPANY
            // as GB2".
            string SQL = "select EMPLOYEE.EMP_NO,EMP_NAME,EMPSERV.PERIOD,EMPSERV.NEW_SALARY,EMPSERV.COST_CENTRE,EMPSERV.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.COMPANY ";
			if (itemPayroll.GB1.Trim() != "")
			{
				SQL = SQL + ", " + sGB1Query + " as GB1 ";
			}
			if (itemPayroll.GB2.Trim() != "")
			{
				SQL = SQL + ", " + sGB2Query + " as GB2 ";
			}
			// Both employee bounds are inclusive string comparisons. An empty bound adds no limit
			// on that side.
			SQL = SQL + "from EMPLOYEE,EMPSERV where EMPSERV.PERIOD='" + EscapeSql(itemPayroll.CurrentPeriod) + "' and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO ";
			if (itemPayroll.EmpNoFrom != "")
				SQL = SQL + "and EMPSERV.EMP_NO >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
			if (itemPayroll.EmpNoTo != "")
				SQL = SQL + "and EMPSERV.EMP_NO <= '" + EscapeSql(itemPayroll.EmpNoTo) + "'";

            // Wage hiding "Y" keeps only rows whose EMP_NO equals the empty string. "Q" drops
            // every employee that the session's WQuery clause matches. WQuery is inserted raw
            // after "EMP_NO<>''", so it has to begin with a conjunction such as "and".
            sHideWage = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
            WQuery = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).WQUERY;
            if (sHideWage == "Y")
            {
                SQL += " and EMPLOYEE.EMP_NO='' ";
            }
            else if (sHideWage == "Q")
            {
                SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            // The company filter is skipped when the session company is empty or "ALL", so those
            // users see every company.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "" && ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "ALL")
                SQL = SQL + " and EMPSERV.COMPANY='" + EscapeSql(((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SCompanyCode) + "' ";

            // UQUERY, XQuery and QueryParamSRV are appended to the WHERE clause exactly as stored.
            // Each one that is not empty must itself begin with a conjunction and a leading space.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).UQUERY != "")
                SQL += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).UQUERY;

            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                SQL += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;

            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamSRV != "")
                SQL += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamSRV;

            // Only a failure of this main query is reported. ErrMsg is copied from the connection,
            // and the method stops before any columns are added.
            bool bOpen = DbConn.OpenTable(SQL ,bWithTrans,sTableName);
			if (bOpen == false)
			{
				ErrMsg = DbConn.ErrMsg;
				return false;
			}

            // These short codes tell the per-row lookup which description source to use for GB1
            // and GB2. They follow the same four grouping values as the column choice above.
            string sTable1 = "";
            string sTable2 = "";
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                sTable1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                sTable1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sTable1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sTable1 = "CPY";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                sTable2 = "DEP";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
            {
                sTable2 = "CST";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                sTable2 = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                sTable2 = "CPY";
            }

            string sdesc1 = "";
            string sdesc2 = "";
            
            // The four text columns can only be added after OpenTable has created the table. Their
            // new cells hold DBNull, and ToString() turns that into "", which the emptiness tests
            // below depend on.
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(string));
          
            // Every row sends its own queries to the same connection: three for dates and bank,
            // plus up to two description lookups.
            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                System.Data.DataRow R = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                string sEmp_No = R["EMP_NO"].ToString().Trim();
                string period = R["PERIOD"].ToString().Trim();
                // A hire date is shown only when it falls between the period bounds from
                // GetBeginDate and GetEndDate. It is written as "Hired Date : " followed by the
                // date in dd/MM/yyyy form.
                string sSQL2 = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + EscapeSql(sEmp_No) + "' and HIRED_DATE between '" + GetBeginDate(period) + "' and '" + GetEndDate(period) + "'";
                bOpen = DbConn.OpenTable(sSQL2, bWithTrans,"HiredTemp");
                if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                {
                    System.Data.DataRow RHired = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];

                    if (RHired["HIRED_DATE"].ToString().Trim() != "")
                        R["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(RHired["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");

                }
                // The termination date follows the same rule, so only employees who leave within
                // the period get the "Terminated Date : " text.
                string sSQL3 = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + EscapeSql(sEmp_No) + "' and TERMINATION_DATE between '" + GetBeginDate(period) + "' and '" + GetEndDate(period) + "'";
                bOpen = DbConn.OpenTable(sSQL3, bWithTrans,"TerminationTemp");
                if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                {
                    System.Data.DataRow RTermination = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];

                    if (RTermination["TERMINATION_DATE"].ToString().Trim() != "")
                        R["TERMINATION_DATE"] = "Terminated Date : " + Convert.ToDateTime(RTermination["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");

                }

                // Only bank transactions for this employee, the current period and the listed
                // cycles are read, with CASH and CHEQ excluded. Because the rows are ordered by
                // TRXID descending, row 0 is the highest TRXID.
                string sSQL4 = "select EMP_NO,PERIOD,BANK_ID,BANK_AC_NO from BANKTRX where EMP_NO = '" + EscapeSql(sEmp_No) + "' and PERIOD = '" + EscapeSql(itemPayroll.CurrentPeriod) + "' and CYCLE in('" + EscapeSqlList(itemPayroll.Cycle) + "') and BANK_ID not in('CASH','CHEQ') ORDER BY TRXID DESC ";
                bOpen = DbConn.OpenTable(sSQL4, bWithTrans,"BankTemp");
                if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                {
                    System.Data.DataRow R4 = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                    if (R4["BANK_ID"].ToString().Trim() != "" && R4["BANK_AC_NO"].ToString().Trim() != "")
                    {
                        // Bank and account text is set only when the row already has hire or
                        // termination text. This is why the date steps must run first. An employee
                        // who neither joined nor left in the period gets no bank details.
                        if (R["TERMINATION_DATE"].ToString().Trim() != "" || R["HIRE_DATE"].ToString().Trim() != "")
                        {
                            R["BANKID"] = "Bank : " + R4["BANK_ID"].ToString().Trim();
                            R["BANKACCOUNT"] = "A/C : " + R4["BANK_AC_NO"].ToString().Trim();
                        }
                    }
                }


                // Department, cost centre and category codes are described through GetDescription
                // with their table code. A company code is described through GetCompanyName
                // instead.
                if ((sTable1 == "DEP") || (sTable1 == "CST") || (sTable1 == "CAT"))
                {
                    sdesc1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, R["GB1"].ToString().Trim(), sTable1);
                }
                if (sTable1 == "CPY")
                {
                    sdesc1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, R["GB1"].ToString().Trim());
                }
                if ((sTable2 == "DEP") || (sTable2 == "CST") || (sTable2 == "CAT"))
                {
                    sdesc2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, R["GB2"].ToString().Trim(), sTable2);
                }
                if (sTable2 == "CPY")
                {
                    sdesc2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, R["GB2"].ToString().Trim());
                }


                // The description is added after the code in parentheses, so a GB1 of "D01" whose
                // description is "Sales" becomes "D01(Sales)". sdesc1 and sdesc2 are declared
                // outside the loop and are reassigned only when a lookup branch runs.
                if (itemPayroll.GB1.Trim() != "")
                {
                    R["GB1"] = R["GB1"].ToString().Trim() + "(" + sdesc1 + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    R["GB2"] = R["GB2"].ToString().Trim() + "(" + sdesc2 + ")";
                }



            }
            return true;
		}


	}
}
