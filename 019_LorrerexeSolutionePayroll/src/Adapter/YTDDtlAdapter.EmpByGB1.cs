/*
 * Builds an employee list for a payroll period range into a named table of the connection's
 * DataSet, grouped by one or two caller-chosen P_HTRX columns, and then adds detail to each row.
 * OpenEmpTableByGB1 validates the group column names with IsSqlName, escapes literal values with
 * SqlText and SqlTextList, and narrows the query with filters read from the session's
 * EPayrollToken and LoginToken. After the main table loads, each row runs three more queries into
 * the scratch tables HiredTemp, TerminationTemp and BankTemp on the same connection. Those tables
 * are reloaded for every row, so their contents only matter inside that iteration. Finally the GB1
 * and GB2 values are rewritten as the value followed by a description in parentheses.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// <c>YTDDtlAdapter</c> Data access layer in class Payroll Profile.
    /// </summary>
    public partial class YTDDtlAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil, and null stays null.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only non-empty strings of letters, digits and underscores, because the value is
        /// pasted unquoted after P_HTRX. as a column name; COST_CENTER passes, while a name with a
        /// space or a dot fails.
        /// </summary>
        private static bool IsSqlName(string sValue)
        {
            if (string.IsNullOrEmpty(sValue)) return false;
            foreach (char c in sValue)
            {
                if (!char.IsLetterOrDigit(c) && c != '_') return false;
            }
            return true;
        }

        /// <summary>
        /// Treats the input as items already joined by the ',' separator, escapes each item and
        /// rejoins them, so the result fits inside an IN ('...') list; for example A','B'C splits
        /// into A and B'C and comes back as A','B''C.
        /// </summary>
        private static string SqlTextList(string sValue)
        {
            if (sValue == null) return null;
            string[] aParts = sValue.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < aParts.Length; i++)
            {
                aParts[i] = SqlText(aParts[i]);
            }
            return string.Join("','", aParts);
        }

        /// <summary>
        /// Returns false with ErrMsg set when a group column name is rejected or the main query
        /// fails; otherwise the table named sTableName holds the distinct rows plus four added text
        /// columns.
        /// </summary>
        public bool OpenEmpTableByGB1(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // GB1 is required: a null, blank or rejected name stops the method before any SQL
            // runs.
            string sGB1Column = itemPayroll.GB1 == null ? null : itemPayroll.GB1.Trim();
            if (!IsSqlName(sGB1Column))
            {
                ErrMsg = "Invalid group by field.";
                return false;
            }

            // GB2 is optional, and a null or blank value leaves the GB2 column out of the select.
            string sGB2Column = itemPayroll.GB2 == null ? "" : itemPayroll.GB2.Trim();
            if (sGB2Column != "" && !IsSqlName(sGB2Column))
            {
                ErrMsg = "Invalid group by field.";
                return false;
            }

            // The period range comes from itemPayroll, but the EMPSERV join uses the login
            // session's period, so the two can differ; the left outer join keeps P_HTRX rows that
            // have no EMPSERV match.
            string sSQL = "select distinct EMPLOYEE.EMP_NO,EMP_NAME,P_HTRX." + sGB1Column +
                         " as GB1" + (sGB2Column != "" ? ",P_HTRX." + sGB2Column + " as GB2" : "") +
                         ",NEW_SALARY from EMPLOYEE,P_HTRX left outer join EMPSERV on P_HTRX.EMPCODE=EMPSERV.EMP_NO and EMPSERV.PERIOD='" +
                         SqlText(((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) +
                         "' where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + SqlText(itemPayroll.Period) + "' and '" + SqlText(itemPayroll.Period2) + "'";
            
            // The explicit IS NULL keeps rows with no TRIAL_RUN value, which the <> test alone
            // would drop under SQL null comparison.
            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // A blank company code or ALL applies no company filter.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode !="ALL") sSQL = sSQL + " and P_HTRX.COMPANY='" + SqlText(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            // UQUERY and XQuery are appended verbatim after the last condition, so each must begin
            // with its own connector such as and.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQL += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // With flag Y, the added condition keeps only employees whose EMP_NO is blank.
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            // With flag Q, employees matched by WQuery are excluded; WQuery follows EMP_NO<>''
            // directly, so it also needs its own leading connector.
            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in " +
                        "(select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";

            }
            
            
            bool bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                string GroupByCode = "";
                string GroupByCode2 = "";

                // Maps the GB1 column name to the code used by the description lookups; any other
                // name leaves the code empty, no description is fetched, and the row later shows
                // empty parentheses, for example D01().
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    GroupByCode = "DEP";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
                {
                    GroupByCode = "CST";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    GroupByCode = "CAT";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                {
                    GroupByCode = "CPY";
                }


                // The same mapping applies to GB2; a blank GB2 leaves its code empty.
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
                {
                    GroupByCode2 = "DEP";
                }
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
                {
                    GroupByCode2 = "CST";
                }
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
                {
                    GroupByCode2 = "CAT";
                }
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
                {
                    GroupByCode2 = "CPY";
                }


                string GroupByDesc = "";
                string GroupByDesc2 = "";

                // The four added columns are text and start null; each is filled only when its
                // condition below holds.
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(System.String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(System.String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(System.String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(System.String));

               

                for (int i = 0; (i < DbConn.dbDataSet.Tables[sTableName].Rows.Count); i = (i + 1))
                {
                    DataRow drCurrent = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                    string sEMPNO = drCurrent["EMP_NO"].ToString().Trim();
                    // Hire and termination dates are tested against the login period's bounds from
                    // GetBeginDate and GetEndDate, not against itemPayroll's range.
                    string sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                    string sSQl = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + SqlText(sEMPNO) + "' and HIRED_DATE between '"
                         + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                    // Whether a date is written depends on the row count of HiredTemp rather than
                    // on bRes.
                    bRes = DbConn.OpenTable(sSQl, bWithTrans, "HiredTemp");

                    if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                    {
                        DataRow drHired = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];

                        // A non-blank date is parsed and printed as day/month/year, so the fifth
                        // of March shows 05/03 before the year.
                        if (drHired["HIRED_DATE"].ToString().Trim() != "")
                            drCurrent["HIRE_DATE"] = "Hired Date : " + System.Convert.ToDateTime(drHired["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy"); 
                    }

                    string sSQl1 = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + SqlText(sEMPNO) + "' and TERMINATION_DATE between '"
                         + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                    bRes = DbConn.OpenTable(sSQl1, bWithTrans, "TerminationTemp");
                    
                    if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                    {
                        DataRow drTermination = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];

                        if (drTermination["TERMINATION_DATE"].ToString().Trim() != "")
                            drCurrent["TERMINATION_DATE"] = "Terminated Date : " + System.Convert.ToDateTime(drTermination["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                    }

                    //Begin added 14 06 2023 as we need bank id and account no 
                    string sSql2 = "select EMP_NO,PERIOD,BANK_ID,BANK_AC_NO from BANKTRX where EMP_NO = '" + SqlText(sEMPNO) + "' and PERIOD = '" + SqlText(itemPayroll.CurrentPeriod) + "' and CYCLE in('" + SqlTextList(itemPayroll.Cycle) + "') and BANK_ID not in('CASH','CHEQ') ORDER BY TRXID DESC ";
                    // BANK_ID values CASH and CHEQ are excluded and rows come newest TRXID first,
                    // so row 0 below is the latest transfer for that employee, period and cycle
                    // list.
                    bRes = DbConn.OpenTable(sSql2, bWithTrans, "BankTemp");
                    
                    if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                    {
                        DataRow drBank = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];

                        if (drBank["BANK_ID"].ToString().Trim() != "" && drBank["BANK_AC_NO"].ToString().Trim() != "")
                        {
                            // Bank details are written only for employees who already got a hire
                            // or termination date above; all others keep null bank columns.
                            if (drCurrent["TERMINATION_DATE"].ToString().Trim() != "" || drCurrent["HIRE_DATE"].ToString().Trim() != "")
                            {
                                drCurrent["BANKID"] = "Bank : " + drBank["BANK_ID"].ToString().Trim();
                                drCurrent["BANKACCOUNT"] = "A/C : " + drBank["BANK_AC_NO"].ToString().Trim();
                            }
                        }
                    }
                    //End added 14 06 2023 as we need bank id and account no 

                    if (GroupByCode == "DEP" || GroupByCode == "CST" || GroupByCode == "CAT")
                    {
                        // DEP, CST and CAT go through GetDescription with the code as its last
                        // argument, while CPY uses GetCompanyName instead.
                        GroupByDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drCurrent["GB1"].ToString().Trim(), GroupByCode);
                    }
                    if (GroupByCode == "CPY")
                    {
                        GroupByDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drCurrent["GB1"].ToString().Trim());
                    }

                    if (GroupByCode2 == "DEP" || GroupByCode2 == "CST" || GroupByCode2 == "CAT")
                    {
                        GroupByDesc2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drCurrent["GB2"].ToString().Trim(), GroupByCode2);
                    }

                    if (GroupByCode2 == "CPY")
                    {
                        GroupByDesc2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drCurrent["GB2"].ToString().Trim());
                    }


                    // Replaces the raw group value with value(description); for example a GB1
                    // value of D01 with the description Sales becomes D01(Sales).
                    if (itemPayroll.GB1.Trim() != "")
                    {
                        drCurrent["GB1"] = drCurrent["GB1"].ToString().Trim() + "(" + GroupByDesc + ")";
                    }

                    if (itemPayroll.GB2.Trim() != "")
                    {
                        drCurrent["GB2"] = drCurrent["GB2"].ToString().Trim() + "(" + GroupByDesc2 + ")";
                    }

                }

                return true;
            }
        
        }
    }
}
