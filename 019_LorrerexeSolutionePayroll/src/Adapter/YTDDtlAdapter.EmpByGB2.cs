/*
 * Loads one row per employee with payroll history between two periods into a named table of the
 * connection's DataSet, then decorates each row for a year-to-date listing grouped by two columns.
 * OpenEmpTableByGB2 first checks both grouping column names with IsPlainColumnName, builds the
 * main query from the profile item and the session tokens, and opens it. It then adds four string
 * columns and, row by row, runs further lookups for the hire date, the termination date and the
 * bank account, and appends a description to each grouping value. QuoteCycleList prepares the
 * cycle filter used by the bank lookup.
 */
#region References
using System;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.WebUtil;
using System.Web;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class YTDDtlAdapter
    {
        /// <summary>
        /// Returns false with ErrMsg set if a grouping name is rejected or the main query fails,
        /// and true otherwise. Both GB1 and GB2 must be non-empty plain names, because they are
        /// concatenated into the SQL as column names.
        /// </summary>
        public Boolean OpenEmpTableByGB2(ref DbConnect DbConn, Boolean bWithTrans, PayrollProfileItem itemPayroll, String sTableName)
        {
            if (!IsPlainColumnName(itemPayroll.GB1) || !IsPlainColumnName(itemPayroll.GB2))
            {
                ErrMsg = "Invalid grouping field.";
                return false;
            }

            //Get P_HTRX's EMPCODEs     
            String sSQLStatement = @"select distinct EMPLOYEE.EMP_NO,EMP_NAME,P_HTRX." + itemPayroll.GB1.Trim() + " as GB1, P_HTRX." + itemPayroll.GB2.Trim() + " as GB2, NEW_SALARY from EMPLOYEE,P_HTRX left outer join EMPSERV on P_HTRX.EMPCODE=EMPSERV.EMP_NO and EMPSERV.PERIOD='" + (((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period ?? "").Replace("'", "''") + "' where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + (itemPayroll.Period ?? "").Replace("'", "''") + "' and '" + (itemPayroll.Period2 ?? "").Replace("'", "''") + "'";
            // Rows flagged 'T' in TRIAL_RUN are left out, and NULL flags are kept.
            sSQLStatement = sSQLStatement + @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            // A company code of "" or "ALL" means no company filter.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sSQLStatement = sSQLStatement + " and P_HTRX.COMPANY='" + (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode ?? "").Replace("'", "''") + "' ";
            // UQUERY and XQuery are appended as raw SQL fragments, so each must begin with its own
            // connector such as " and ...".
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") sSQLStatement += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQLStatement += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // This adds a condition on an empty employee number, which restricts the result to
                // employees whose number is empty.
                sSQLStatement = sSQLStatement + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // WQuery is spliced into the subquery after EMP_NO<>'', so employees it matches
                // are excluded from the list.
                sSQLStatement = sSQLStatement + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
                // do nothing just show
            }
            bool bResult = DbConn.OpenTable(sSQLStatement, bWithTrans, sTableName);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            //Get [GB1] Description
            String sMidGB1 = "";
            String sMidGB2 = "";
            // retrieve description
            if (itemPayroll.GB1.Trim() != "")
            {
                // Only these four column names get a description code. For any other grouping
                // column, sMidGB1 stays "" and the value later gets empty brackets, e.g. "G1()".
                if (itemPayroll.GB1.Trim() == "DEPARTMENT") { sMidGB1 = "DEP"; }
                if (itemPayroll.GB1.Trim() == "COSTCENTER") { sMidGB1 = "CST"; }
                if (itemPayroll.GB1.Trim() == "CATEGORY") { sMidGB1 = "CAT"; }
                if (itemPayroll.GB1.Trim() == "COMPANY") { sMidGB1 = "CPY"; }
            }
            if (itemPayroll.GB2.Trim() != "")
            {
                if (itemPayroll.GB2.Trim() == "DEPARTMENT") { sMidGB2 = "DEP"; }
                if (itemPayroll.GB2.Trim() == "COSTCENTER") { sMidGB2 = "CST"; }
                if (itemPayroll.GB2.Trim() == "CATEGORY") { sMidGB2 = "CAT"; }
                if (itemPayroll.GB2.Trim() == "COMPANY") { sMidGB2 = "CPY"; }
            }            

            string sGB1Desc;
            string sGB2Desc;
            sGB1Desc = "";
            sGB2Desc = "";
            // The added columns start as DBNull in every row. DBNull.ToString() gives "", so the
            // emptiness checks further down treat unset values as blank.
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(string));
            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow rowRecord = DbConn.dbDataSet.Tables[sTableName].Rows[i];

                // assign all the Hired / Terminate Date
                string sEmpNo = rowRecord["EMP_NO"].ToString().Trim();
                // Hire and termination dates are shown only when they fall inside the begin/end
                // dates derived from the session period, not from the profile's period range.
                string sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                String sSQL = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + sEmpNo.Replace("'", "''") + "' and HIRED_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "HiredTemp");
                if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                {
                    DataRow rowHired = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                    if (rowHired["HIRED_DATE"].ToString().Trim() != "")
                        rowRecord["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(rowHired["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                sSQL = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + sEmpNo.Replace("'", "''") + "' and TERMINATION_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "TerminationTemp");
                if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                {
                    DataRow rowTermination = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];
                    if (rowTermination["TERMINATION_DATE"].ToString().Trim() != "")
                        rowRecord["TERMINATION_DATE"] = "Terminated Date : " + Convert.ToDateTime(rowTermination["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                //Get Bank and bank account
                String sSQLBank = "select EMP_NO,PERIOD,BANK_ID,BANK_AC_NO from BANKTRX where EMP_NO = '" + sEmpNo.Replace("'", "''") + "' and PERIOD = '" + (itemPayroll.CurrentPeriod ?? "").Replace("'", "''") + "' and CYCLE in('" + QuoteCycleList(itemPayroll.Cycle) + "') and BANK_ID not in('CASH','CHEQ') ORDER BY TRXID DESC ";
                bResult = DbConn.OpenTable(sSQLBank, bWithTrans, "BankTemp");
                if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                {
                    DataRow rowBank = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                    if (rowBank["BANK_ID"].ToString().Trim() != "" && rowBank["BANK_AC_NO"].ToString().Trim() != "")
                    {
                        // Bank details are filled in only for employees hired or terminated in the
                        // period. Everyone else keeps blank bank columns even if a bank record
                        // exists.
                        if (rowRecord["TERMINATION_DATE"].ToString().Trim() != "" || rowRecord["HIRE_DATE"].ToString().Trim() != "")
                        {
                            rowRecord["BANKID"] = "Bank : " + rowBank["BANK_ID"].ToString().Trim();
                            rowRecord["BANKACCOUNT"] = "A/C : " + rowBank["BANK_AC_NO"].ToString().Trim();
                        }
                    }
                }

                // DEP, CST and CAT go through GetDescription with the code as its kind, and CPY
                // uses GetCompanyName instead.
                if (sMidGB1 == "DEP" || sMidGB1 == "CST" || sMidGB1 == "CAT")
                {
                    sGB1Desc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, rowRecord["GB1"].ToString().Trim(), sMidGB1);
                }
                if (sMidGB1 == "CPY")
                {
                    sGB1Desc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, rowRecord["GB1"].ToString().Trim());
                }
                if (sMidGB2 == "DEP" || sMidGB2 == "CST" || sMidGB2 == "CAT")
                {
                    sGB2Desc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, rowRecord["GB2"].ToString().Trim(), sMidGB2);
                }
                if (sMidGB2 == "CPY")
                {
                    sGB2Desc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, rowRecord["GB2"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    // This overwrites the grouping value in place. For example, GB1 DEPARTMENT
                    // with value "D01 " becomes "D01(" plus the description plus ")".
                    rowRecord["GB1"] = rowRecord["GB1"].ToString().Trim() + "(" + sGB1Desc + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    rowRecord["GB2"] = rowRecord["GB2"].ToString().Trim() + "(" + sGB2Desc + ")";
                }
            }


            return true;
        }

        /// <summary>
        /// This accepts only letters, digits and underscores after trimming. A null, empty or blank
        /// name is rejected, as is any name containing a space, dot or quote.
        /// </summary>
        private static bool IsPlainColumnName(string sName)
        {
            if (sName == null || sName.Trim() == "") return false;
            foreach (char c in sName.Trim())
            {
                if (!char.IsLetterOrDigit(c) && c != '_') return false;
            }
            return true;
        }

        /// <summary>
        /// The input is taken as cycles already separated by "','", and the caller supplies the
        /// outer quotes. For example, "A','O'X" splits into "A" and "O'X", the quote in the second
        /// is doubled, and the result "A','O''X" is wrapped to give IN('A','O''X'). A null cycle
        /// gives "" and so IN('').
        /// </summary>
        private static string QuoteCycleList(string sCycle)
        {
            string[] arrCycles = (sCycle ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < arrCycles.Length; i++)
            {
                arrCycles[i] = arrCycles[i].Replace("'", "''");
            }
            return String.Join("','", arrCycles);
        }
    }
}
