/*
 * Builds per-group employee headcount tables and year-to-date report datasets for payroll reports.
 * OpenEmpCountbyGB1 runs five grouped count queries against EMPLOYEE and EMPSERV, loads each
 * result into a named table in DbConn.dbDataSet, and merges the counts into one in-memory table
 * keyed by the group value text. It then adds descriptions to the group values and attaches that
 * table to the same DataSet under the caller's name. Filters come from the session's EPayrollToken
 * (hide-wage mode, company code) and from the item's employee number range. GetYTD runs a fixed
 * chain of stored procedures, reusing one parameter dictionary that is narrowed between calls, so
 * the order of its steps matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;

using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null value returns null, and string concatenation then renders
        /// it as empty text.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Accepts only non-empty strings made of letters, digits and underscores. GB1 is spliced
        /// into the SQL unquoted as a column name, so this check is what keeps that fragment a bare
        /// identifier. char.IsLetterOrDigit also accepts non-ASCII letters.
        /// </summary>
        private static bool IsPlainName(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            foreach (char c in value)
                if (!char.IsLetterOrDigit(c) && c != '_') return false;
            return true;
        }

        /// <summary>
        /// Returns false when GB1 fails the name check or when any of the five queries fails to
        /// open. In either case no result table is added. On success the merged table, named
        /// sTableName, is added to DbConn.dbDataSet for the caller to read.
        /// </summary>
        public bool OpenEmpCountbyGB1(ref DbConnect DbConn, bool bWithTrans, 
            PayrollProfileItem itemPayroll, string sTableName)
        {
            int counter = 0;
            // Every count column is an int that defaults to 0. A row first created by one query
            // therefore holds zero in the other columns. This is what lets the later int.Parse
            // additions work on rows that a different query created.
            DataTable tblemp = new DataTable(sTableName);
            tblemp.Columns.Add("ACTIVE", typeof(int));
            tblemp.Columns.Add("NEW", typeof(int));
            tblemp.Columns.Add("RESIGN", typeof(int));
            tblemp.Columns.Add("LASTPAY", typeof(int));
            tblemp.Columns.Add("NEWRESIGN", typeof(int));
            tblemp.Columns.Add("GB1", typeof(string));
            tblemp.Columns["ACTIVE"].DefaultValue = 0;
            tblemp.Columns["NEW"].DefaultValue = 0;
            tblemp.Columns["RESIGN"].DefaultValue = 0;
            tblemp.Columns["LASTPAY"].DefaultValue = 0;
            tblemp.Columns["NEWRESIGN"].DefaultValue = 0;


            string sTabel = "";
            // The check runs before any SQL is built, so a rejected GB1 leaves the DataSet
            // untouched.
            if (!IsPlainName(itemPayroll.GB1)) return false;
            // The value COSTCENTER maps to the EMPSERV column COST_CENTRE. Any other value is used
            // directly as the EMPSERV column name and reported under the alias GB1.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B." + itemPayroll.GB1 + " as GB1 from EMPLOYEE,EMPSERV B ";
            // First query, new hires: the EMPSERV row is taken for CurrentPeriod, and HIRED_DATE
            // must fall between the begin and end dates returned for CurrentPeriod. Its counts
            // fill the NEW column.
            sTabel = sTabel + "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + SqlText(itemPayroll.CurrentPeriod) + "'  and EMPLOYEE.HIRED_DATE is not null and EMPLOYEE.HIRED_DATE between '" + GetBeginDate(itemPayroll.CurrentPeriod) + "' and '" + GetEndDate(itemPayroll.CurrentPeriod) + "' ";
            // sHideWage and WQuery are instance fields and are overwritten on every call. If no
            // EPayrollToken is in the session, the cast yields null and the member access throws.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;


            
            // In mode Y, the EMP_NO='' condition matches only blank employee numbers. In mode Q,
            // the WQuery text is appended straight after EMP_NO<>'', so it must start with its own
            // connector such as and. Mode N, and any other value, adds no condition.
            if (sHideWage == "Y")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            // An empty company code or ALL means no company filter. The COMPANYCODE column is left
            // unqualified, so the database resolves which joined table it comes from.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sTabel = sTabel + " and COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            // An empty bound leaves that side of the employee range open. These clauses start with
            // "and" and no leading space, so they rely on every earlier fragment ending in a
            // space.
            if (itemPayroll.EmpNoFrom != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO>='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO<='" + SqlText(itemPayroll.EmpNoTo) + "' ";

            // The GROUP BY repeats the selected column, so each result row is one distinct group
            // value with its employee count.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel += "group by B.COST_CENTRE";
            else sTabel = sTabel + "group by B." + itemPayroll.GB1;


            // The result lands in DbConn.dbDataSet under the table name EMP1, which the loop below
            // reads back.
            bool isOpen = MultiCurrencyHelper.OpenTable(DbConn, sTabel, bWithTrans, "EMP1");
            if (!isOpen) return false;
            counter = 0;
            // The merged table is still empty, and a grouped result has no duplicate group values,
            // so each row is added without a lookup. The count text is converted to the int NEW
            // column when it is assigned.
            while (counter < DbConn.dbDataSet.Tables["EMP1"].Rows.Count)
            {
                DataRow adr = DbConn.dbDataSet.Tables["EMP1"].Rows[counter];
                DataRow nadr = tblemp.NewRow();
                nadr["NEW"] = adr["mycount"].ToString();
                nadr["GB1"] = adr["GB1"].ToString();
                tblemp.Rows.Add(nadr);
                counter = counter + 1;
            }
            // Second query, active headcount. The left outer join keeps employees that have no
            // EMPSERV row for CurrentPeriod, and their group value comes back null. The date test
            // uses Period instead: hired before its begin date, and either not terminated or
            // terminated after its end date.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE left outer join EMPSERV B ";
            else sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B." + itemPayroll.GB1 + " as GB1 from EMPLOYEE left outer join EMPSERV B ";
            sTabel = sTabel + "on EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + SqlText(itemPayroll.CurrentPeriod) + "' ";
            sTabel = sTabel + "where EMPLOYEE. HIRED_DATE<'" + GetBeginDate(itemPayroll.Period) + "' and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE>'" + GetEndDate(itemPayroll.Period) + "') ";
            
            if (sHideWage == "Y")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sTabel = sTabel + " and COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO>='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO<='" + SqlText(itemPayroll.EmpNoTo) + "' ";
            if (itemPayroll.GB1 == "COSTCENTER") sTabel += "group by B.COST_CENTRE";
            else sTabel = sTabel + "group by B." + itemPayroll.GB1;

            isOpen = MultiCurrencyHelper.OpenTable(DbConn, sTabel, bWithTrans, "EMP");
            if (!isOpen) return false;
            counter = 0;

            while (counter < DbConn.dbDataSet.Tables["EMP"].Rows.Count)
            {
                DataRow adr = DbConn.dbDataSet.Tables["EMP"].Rows[counter];
                // Rows are matched on the trimmed group text through a DataTable.Select filter. A
                // null group value becomes an empty string through DBNull.ToString, so such
                // employees merge under an empty key.
                DataRow[] dr = tblemp.Select("GB1='" + adr["GB1"].ToString().Trim() + "'");
                // A group not yet seen gets a new row with only ACTIVE set; the other counts stay
                // at their default of 0.
                if (dr.Length == 0)
                {
                    DataRow nadr = tblemp.NewRow();
                    nadr["ACTIVE"] = adr["mycount"].ToString();
                    nadr["GB1"] = adr["GB1"].ToString();
                    tblemp.Rows.Add(nadr);
                }
                else
                {
                    // Adds to whatever the row already holds. For example, NEW=2 and ACTIVE=0 for
                    // D01, plus a result count of 5, gives ACTIVE=5.
                    foreach (DataRow add in dr)
                        add["ACTIVE"] = int.Parse(add["ACTIVE"].ToString().Trim()) + int.Parse(adr["mycount"].ToString().Trim());
                }
                counter = counter + 1;
            }
            // Third query, last payments: the EMPSERV row is taken for Period, and
            // LAST_PAYMENT_DATE must fall within the CurrentPeriod date range. Counts are merged
            // into LASTPAY the same way as ACTIVE.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B." + itemPayroll.GB1 + " as GB1 from EMPLOYEE,EMPSERV B ";
            sTabel = sTabel + "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + SqlText(itemPayroll.Period) + "'  and EMPLOYEE.LAST_PAYMENT_DATE is not null and EMPLOYEE.LAST_PAYMENT_DATE between '" + GetBeginDate(itemPayroll.CurrentPeriod) + "' and '" + GetEndDate(itemPayroll.CurrentPeriod) + "' ";
           
            if (sHideWage == "Y")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sTabel = sTabel + "and COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO>='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO<='" + SqlText(itemPayroll.EmpNoTo) + "' ";
            if (itemPayroll.GB1 == "COSTCENTER") sTabel += "group by B.COST_CENTRE";
            else sTabel = sTabel + "group by B." + itemPayroll.GB1;
            isOpen = MultiCurrencyHelper.OpenTable(DbConn, sTabel, bWithTrans, "EMP2");
            if (!isOpen) return false;
            counter = 0;

            // Same merge pattern as for EMP: a new row when the group is unseen, otherwise
            // addition onto LASTPAY.
            while (counter < DbConn.dbDataSet.Tables["EMP2"].Rows.Count)
            {
                DataRow adr = DbConn.dbDataSet.Tables["EMP2"].Rows[counter];
                DataRow[] dr = tblemp.Select("GB1='" + adr["GB1"].ToString().Trim() + "'");
                if (dr.Length == 0)
                {
                    DataRow nadr = tblemp.NewRow();
                    nadr["LASTPAY"] = adr["mycount"].ToString();
                    nadr["GB1"] = adr["GB1"].ToString();
                    tblemp.Rows.Add(nadr);
                }
                else
                {
                    foreach (DataRow add in dr)
                        add["LASTPAY"] = int.Parse(add["LASTPAY"].ToString().Trim()) + int.Parse(adr["mycount"].ToString().Trim());
                }
                counter = counter + 1;
            }
            // Fourth query, terminations: TERMINATION_DATE must fall within the CurrentPeriod date
            // range, with EMPSERV taken for Period. Counts go to RESIGN.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B." + itemPayroll.GB1 + " as GB1 from EMPLOYEE,EMPSERV B ";
            sTabel = sTabel + "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + SqlText(itemPayroll.Period) + "'  and EMPLOYEE.TERMINATION_DATE is not null and EMPLOYEE.TERMINATION_DATE between '" + GetBeginDate(itemPayroll.CurrentPeriod) + "' and '" + GetEndDate(itemPayroll.CurrentPeriod) + "' ";
            
            if (sHideWage == "Y")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sTabel = sTabel + " and COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO>='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO<='" + SqlText(itemPayroll.EmpNoTo) + "' ";
            if (itemPayroll.GB1 == "COSTCENTER") sTabel += "group by B.COST_CENTRE";
            else sTabel = sTabel + "group by B." + itemPayroll.GB1;

            isOpen = MultiCurrencyHelper.OpenTable(DbConn, sTabel, bWithTrans, "EMP3");
            if (!isOpen) return false;
            counter = 0;

            while (counter < DbConn.dbDataSet.Tables["EMP3"].Rows.Count)
            {
                DataRow adr = DbConn.dbDataSet.Tables["EMP3"].Rows[counter];
                DataRow[] dr = tblemp.Select("GB1='" + adr["GB1"].ToString().Trim() + "'");
                if (dr.Length == 0)
                {
                    DataRow nadr = tblemp.NewRow();
                    nadr["RESIGN"] = adr["mycount"].ToString();
                    nadr["GB1"] = adr["GB1"].ToString();
                    tblemp.Rows.Add(nadr);
                }
                else
                {
                    foreach (DataRow add in dr)
                        add["RESIGN"] = int.Parse(add["RESIGN"].ToString().Trim()) + int.Parse(adr["mycount"].ToString().Trim());
                }
                counter = counter + 1;
            }
            // Fifth query: employees both hired and terminated within the same CurrentPeriod date
            // range are counted into NEWRESIGN. Such employees also meet the hire and termination
            // conditions tested earlier.
            if (itemPayroll.GB1 == "COSTCENTER") sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else sTabel = "select count(EMPLOYEE.EMP_NO)mycount,B." + itemPayroll.GB1 + " as GB1 from EMPLOYEE,EMPSERV B ";
            sTabel = sTabel + "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + SqlText(itemPayroll.Period) + "' and EMPLOYEE.HIRED_DATE is not null and EMPLOYEE.HIRED_DATE between '" + GetBeginDate(itemPayroll.CurrentPeriod) + "' and '" + GetEndDate(itemPayroll.CurrentPeriod) + "' and EMPLOYEE.TERMINATION_DATE is not null and EMPLOYEE.TERMINATION_DATE between '" + GetBeginDate(itemPayroll.CurrentPeriod) + "' and '" + GetEndDate(itemPayroll.CurrentPeriod) + "' ";

            
            if (sHideWage == "Y")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sTabel = sTabel + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sTabel = sTabel + " and COMPANYCODE='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO>='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sTabel = sTabel + "and EMPLOYEE.EMP_NO<='" + SqlText(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER") sTabel += "group by B.COST_CENTRE";
            else sTabel = sTabel + "group by B." + itemPayroll.GB1;

            isOpen = MultiCurrencyHelper.OpenTable(DbConn, sTabel, bWithTrans, "EMP4");
            if (!isOpen) return false;
            counter = 0;

            // Merging into NEWRESIGN completes the table; after this loop every group seen by any
            // query has exactly one row.
            while (counter < DbConn.dbDataSet.Tables["EMP4"].Rows.Count)
            {
                DataRow adr = DbConn.dbDataSet.Tables["EMP4"].Rows[counter];
                DataRow[] dr = tblemp.Select("GB1='" + adr["GB1"].ToString().Trim() + "'");
                if (dr.Length == 0)
                {
                    DataRow nadr = tblemp.NewRow();
                    nadr["NEWRESIGN"] = adr["mycount"].ToString();
                    nadr["GB1"] = adr["GB1"].ToString();
                    tblemp.Rows.Add(nadr);
                }
                else
                {
                    foreach (DataRow add in dr)
                        add["NEWRESIGN"] = int.Parse(add["NEWRESIGN"].ToString().Trim()) + int.Parse(adr["mycount"].ToString().Trim());
                }
                counter = counter + 1;
            }
            // Only the four listed GB1 values set a category code. Any other value leaves cat
            // empty and falls through to the company-name lookup below.
            string cat = "";
            string desc = "";

            if (itemPayroll.GB1 == "DEPARTMENT") cat = "DEP";
            if (itemPayroll.GB1 == "COSTCENTER") cat = "CST";
            if (itemPayroll.GB1 == "CATEGORY") cat = "CAT";
            if (itemPayroll.GB1 == "COMPANY") cat = "CMP";

            // Each group key is rewritten as the trimmed key followed by its description in
            // parentheses, so D01 with the description Finance becomes D01(Finance). An empty
            // description leaves the key exactly as it was stored.
            for (int a = 0; a < tblemp.Rows.Count; a++)
            {
                DataRow adr = tblemp.Rows[a];
                if (cat == "DEP" || cat == "CST" || cat == "CAT")
                    desc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, adr["GB1"].ToString().Trim(), cat);
                else
                    desc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, adr["GB1"].ToString().Trim());
                if (desc != "") adr["GB1"] = adr["GB1"].ToString().Trim() + "(" + desc + ")";

            }
            // The table is attached only after all queries and lookups succeed, so callers find it
            // in the shared DataSet under sTableName.
            DbConn.dbDataSet.Tables.Add(tblemp);
            return true;
        }
        /// <summary>
        /// Truncates toward zero by dropping the text after the decimal point, so 12.75 gives 12
        /// and -3.9 gives -3. A value whose text has no point is returned unchanged.
        /// </summary>
        public decimal MathRound(decimal d)
        {
            string[] mmyy = d.ToString().Split('.');
            if (mmyy.Length == 1) return d;
            return decimal.Parse(mmyy[0]);
        }
        /// <summary>
        /// Lowercasing first matters because ToTitleCase treats all-capital words as acronyms and
        /// leaves them alone. With it, JOHN SMITH becomes John Smith under the current thread
        /// culture.
        /// </summary>
        private string TitleCase(string txt)
        {
            return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(txt.ToLower());
        }

        /// <summary>
        /// Builds a query for non-zero bank transaction amounts per employee, each paired with the
        /// EMPSERV group column for the same period. It covers every period from Period through
        /// Period2 inclusive and the cycles returned by dbo.GetCycle.
        /// </summary>
        private string Query1(
        PayrollProfileItem itemPayroll)
        {
            string svar = string.Empty;

              // The Decrypt expression appears twice, so both the selected amount and the non-zero
              // filter work on the decrypted value when IsEncrypt is set. The amount is cast to
              // DECIMAL(18,2).
              svar = "select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE, EMPSERV." + itemPayroll.GB1 + " as GB1,CAST(" + eSolution.ePayroll.BO.Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + " AS DECIMAL(18,2)) TRAN_AMT,BANKTRX.BANK_ID from EMPLOYEE,BANKTRX,EMPSERV where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD and " + eSolution.ePayroll.BO.Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + " <> 0 and EMPSERV.PERIOD BETWEEN '" + SqlText(itemPayroll.Period) + "' AND '" + SqlText(itemPayroll.Period2) + "' and CYCLE in (SELECT * FROM dbo.GetCycle('" + SqlText(itemPayroll.Cycle) + "')) ";
              return svar;
        }

        /// <summary>
        /// Runs the YTD stored procedures in a fixed order, each filling the named table in
        /// DbConn's DataSet. It stops with false at the first failure, and tables filled by earlier
        /// calls stay in the DataSet. The employee count always goes to a table named EMPCOUNT.
        /// </summary>
        public bool GetYTD(ref DbConnect DbConn, ReportUtility reportUtil,
            Query query, string TRXTABLE, string SUMTABLE, string ADTABLE, string COMTOTAL, string ADTOTAL)
        {
            // Every key carries DbConn.ParamSyntax as a prefix, so the removals and reassignments
            // below must build keys the same way. MultiCurrency is sent as T only when the session
            // mode is MULTI, and as F otherwise.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax+"LOGINPERIOD",WebUtil.LoginSession.Period},
                {DbConn.ParamSyntax+"PERIODFROM",reportUtil.PeriodFrom},
                {DbConn.ParamSyntax+"PERIODTO" , reportUtil.PeriodTo},
                {DbConn.ParamSyntax+"EMPLOYEEFROM" , reportUtil.EmpFrom},
                {DbConn.ParamSyntax+"EMPLOYEETO" , reportUtil.EmpTo},
                {DbConn.ParamSyntax+"Cycle" , reportUtil.Cycle},
                {DbConn.ParamSyntax+"DATETYPE" , 103},
                {DbConn.ParamSyntax+"CAT1" , reportUtil.CAT1},
                {DbConn.ParamSyntax+"CAT2" , reportUtil.CAT2},
                {DbConn.ParamSyntax+"GB1" , reportUtil.GroupBy1},
                {DbConn.ParamSyntax+"GB2" , reportUtil.GroupBy2},
                {DbConn.ParamSyntax+"ORDERBY" , reportUtil.OrderBy},
                {DbConn.ParamSyntax+"HIDEWAGE" , query.WQuery},
                {DbConn.ParamSyntax+"XQUERY" , query.XQuery},
                {DbConn.ParamSyntax+"UQUERY" , query.UQuery},
                {DbConn.ParamSyntax+"Country" , EPayrollSession.Country},
                {DbConn.ParamSyntax+"IsEncrypt" , EPayrollSession.IsEncrypt},
                {DbConn.ParamSyntax+"IncludePayItem" , reportUtil.IsNonPayItem},
                {DbConn.ParamSyntax+"MultiCurrency", EPayrollSession.sMultiCurrency=="MULTI"?"T":"F"}
            };
            // YTD_Transaction is the only call that receives the full set, including Country and
            // both group-by values.
            bool isOpen = DbConn.ExecuteStoredProcedure("YTD_Transaction", TRXTABLE, param);
            if (!isOpen) return false;

            // The dictionary is shared and changed in place, so both the following calls receive
            // it without Country and with an empty GB2. Moving these lines would change what those
            // procedures see.
            param.Remove(DbConn.ParamSyntax + "Country");
            param[DbConn.ParamSyntax + "GB2"] = "";

            isOpen = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", SUMTABLE, param);
            if (!isOpen) return false;

            isOpen = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", ADTABLE, param);
            if (!isOpen) return false;

            // With GB1 and GB2 both blank, the same two procedures run again with no grouping
            // values, and their output goes to COMTOTAL and ADTOTAL.
            param[DbConn.ParamSyntax + "GB1"] = "";
            param[DbConn.ParamSyntax + "GB2"] = "";

            isOpen = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", COMTOTAL, param);
            if (!isOpen) return false;

            isOpen = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", ADTOTAL, param);
            if (!isOpen) return false;

            // YTD_Count receives neither IncludePayItem nor MultiCurrency. Dictionary.Remove on a
            // missing key simply returns false, so these lines cannot throw.
            param.Remove(DbConn.ParamSyntax + "IncludePayItem");
            param.Remove(DbConn.ParamSyntax + "MultiCurrency");

            isOpen = DbConn.ExecuteStoredProcedure("YTD_Count", "EMPCOUNT", param);
            if (!isOpen) return false;

            return true; ;
        }
    }

}
