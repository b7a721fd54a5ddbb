/*
 * Builds report tables of payroll earnings, deductions and totals, grouped by up to two employee
 * columns that the payroll profile names, for a range of pay periods. OpenTrxTableByGB2 runs
 * several SQL queries through DbConn; each result is loaded into a named table of DbConn.dbDataSet
 * and then reshaped into a new table that is added to the same dataset under a caller-supplied
 * name. The employee-grouped transaction rows ("GB2Temp") feed three outputs: a per-employee
 * detail table, a per-GB1 totals table and the group-by description lookups. Later queries fill
 * per-GB1 and company-wide allowance/deduction tables and a single-row company total. Every query
 * takes its company, hidden-wage and extra filters from the EPayrollToken kept in the web session.
 * QuoteColumn and CycleList prepare the column names and cycle values that are spliced into the
 * SQL.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class YTDDtlAdapter
    {
        //--------------------------------------------------------------------------------
        public bool OpenTrxTableByGB2(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable)
        {
            //Employee Earning and Deduction By GB1 & GB2
            string sSql = "select EMPCODE,SUM(HOUR)HOUR,P_HTRX.PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,SUM(AMT_ER)AMT_ER,TRANSTYPE ";
            // GB1 and GB2 are column names taken from the profile, so they are bracket-quoted.
            // They are aliased to GB1 and GB2 so that later code can read them without knowing the
            // real column names. When a profile value is blank, the column is left out of the
            // select list entirely.
            if (itemPayroll.GB1.Trim() != "") sSql = sSql + ",P_HTRX." + QuoteColumn(itemPayroll.GB1) + " as GB1 ";
            if (itemPayroll.GB2.Trim() != "") sSql = sSql + ",P_HTRX." + QuoteColumn(itemPayroll.GB2) + " as GB2 ";

            // EMPLOYEE is comma-joined to P_HTRX, and ALLOWNCE is left-joined on pay code for the
            // year given by the first four characters of Period. Period must therefore be at least
            // four characters long, or Substring throws. BETWEEN makes the period range inclusive,
            // compared as text.
            sSql = sSql + "from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "' where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + itemPayroll.Period.Replace("'", "''") + "' and '" + itemPayroll.Period2.Replace("'", "''") + "' ";

            // Filters rows on the TRIAL_RUN flag of P_HTRX. The same text is appended to each of
            // the later transaction queries in this method.
            sSql += " AND P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ";

            // sHideWage and WQuery are stored in fields here, and the later queries in this method
            // read those same field values. The session must hold an EPayrollToken; otherwise the
            // cast yields null and reading the property throws.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // In "Y" mode, rows are restricted to employees whose EMP_NO equals the empty
                // string.
                sSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // In "Q" mode, employees selected by the WQuery fragment are excluded. WQuery is
                // appended raw after a complete predicate, so it must be empty or begin with a
                // connector such as "and" for the SQL to parse.
                sSql = sSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            // The employee range bounds are each optional and inclusive, and they are compared as
            // strings. For example, "E100" to "E200" keeps "E150" but also "E1999".
            if (itemPayroll.EmpNoFrom != "")
            {
                sSql = sSql + "and P_HTRX.EMPCODE >= '" + itemPayroll.EmpNoFrom.Replace("'", "''") + "' ";
            }
            if (itemPayroll.EmpNoTo != "")
            {
                sSql = sSql + "and P_HTRX.EMPCODE <= '" + itemPayroll.EmpNoTo.Replace("'", "''") + "' ";
            }
            // CycleList escapes each value, and the surrounding quotes close the IN list. For
            // example, a Cycle of "M','W" becomes in ('M','W').
            sSql = sSql + "and P_HTRX.CYCLE in ('" + CycleList(itemPayroll.Cycle) + "')";
            // The company filter applies unless the session company code is empty or "ALL". The
            // session token is looked up again for every property read.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sSql = sSql + "and P_HTRX.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            // UQUERY, XQuery and QueryParamTRX are raw SQL fragments from the session, added in
            // this order. Each must begin with its own connector such as " and ".
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") sSql = sSql + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSql = sSql + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sSql = sSql + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // The group-by list must match every non-aggregated column in the select list, which
            // includes the GB1 and GB2 aliases added above. Because DESC is grouped, allowance
            // codes with different descriptions stay as separate rows.
            sSql = sSql + " group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,P_HTRX." + QuoteColumn(itemPayroll.GB1) + ",P_HTRX." + QuoteColumn(itemPayroll.GB2);

            // OpenTable loads the result into a table named "GB2Temp" inside DbConn.dbDataSet.
            // Every later pass over transactions reads that table by name.
            bool isPass = DbConn.OpenTable(sSql, bWithTrans, "GB2Temp");
            if (!isPass)
            {
                // On failure, the connection's message is copied to ErrMsg so the caller can show
                // it, and nothing is added to the dataset.
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Layout of the per-employee detail table. EARNING/AMOUNT1 and DEDUCTION/AMOUNT2 are
            // paired on the same row so the two lists print side by side. ID holds the sort key
            // used to order earnings within an employee.
            DataTable dtbTemp = new DataTable(sTableName);

            dtbTemp.Rows.Clear();
            dtbTemp.Columns.Add("EMPCODE", typeof(string));
            dtbTemp.Columns.Add("PERIOD", typeof(string));
            dtbTemp.Columns.Add("DAY", typeof(string));
            dtbTemp.Columns.Add("HOURS", typeof(string));
            dtbTemp.Columns.Add("EARNING", typeof(string));
            dtbTemp.Columns.Add("AMOUNT1", typeof(decimal));
            dtbTemp.Columns.Add("DEDUCTION", typeof(string));
            dtbTemp.Columns.Add("AMOUNT2", typeof(decimal));
            dtbTemp.Columns.Add("NETPAY", typeof(decimal));
            dtbTemp.Columns.Add("DEPARTMENT", typeof(string));
            dtbTemp.Columns.Add("COSTCENTER", typeof(string));
            dtbTemp.Columns.Add("CATEGORY", typeof(string));
            dtbTemp.Columns.Add("COMPANY", typeof(string));
            dtbTemp.Columns.Add("GB1", typeof(string));
            dtbTemp.Columns.Add("GB2", typeof(string));
            dtbTemp.Columns.Add("ID", typeof(int));

            DataTable dtbTotal = new DataTable();
            // Clone copies the schema and the table name sTableName, but no rows. The empty table
            // created on the previous line is simply replaced. dtbTemp collects unsorted earnings,
            // while dtbTotal receives them in sorted order and then the deductions.
            dtbTotal = dtbTemp.Clone();
            dtbTotal.Rows.Clear();

            // Reused for every new row below. Just after this, an empty GB2Temp result ends the
            // method with false, and this method does not set ErrMsg in that case.
            DataRow drwTemp = null;

            //employee
            if (DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count == 0) return false;

            //Normal Payroll Items
            if (DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count > 0)
            {
                // Define Sorting : 0)Basic  1)Allow 2)Gross 3)CPF Wage 4)Employer CPF 5)SDF 6)CPF Ordinary 7)CPF Additional 8)Actual Additional 9)OT 10)NPL 11)MSO 12)FWL
                int SORT_BASIC = 0, SORT_ALLOW = 1, SORT_GROSS_WAGES = 2, SORT_CPF_WAGES = 3, SORT_EMPLOYER_CPF = 4,
                    SORT_SDF = 5, SORT_CPF_ORDINARY = 6, SORT_CPF_ADDITIONAL = 7, SORT_ACTUAL_ADDITIONAL = 8, SORT_OT = 9, SORT_NPL = 10, SORT_MSO = 11, SORT_FWL = 12;

                // First pass: each grouped transaction row produces at most one earning row in
                // dtbTemp. Negative amounts are left for the deduction pass further down.
                for (int k = 0; k < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; k++)
                {
                    DataRow drwF = DbConn.dbDataSet.Tables["GB2Temp"].Rows[k];
                    // A fresh item for each row means that Earning, Sort and AmtEE never carry
                    // over from the previous transaction.
                    PayrollProfileItem itemPayroll2 = new PayrollProfileItem();

                    // For allowance rows that have a description, the description is used as the
                    // display code; otherwise PAYCODE is used. For example, TRANSTYPE "ALLOW",
                    // PAYCODE "A01", DESC "Transport" gives "Transport", while a "WAGES" row keeps
                    // its PAYCODE.
                    string strEmpCode = drwF["EMPCODE"].ToString().Trim();
                    string strTransType = drwF["TRANSTYPE"].ToString().Trim();
                    string strPaycode = (drwF["DESC"].ToString().Trim() == "" || strTransType != "ALLOW") ? drwF["PAYCODE"].ToString().Trim() : drwF["DESC"].ToString().Trim();
                    string sHour = ((drwF["HOUR"].ToString().Trim() == "") ? "" : drwF["HOUR"].ToString().Trim());
                    // Empty aggregates, as when SUM returns NULL, are read as 0. decimal.Parse
                    // throws on any other non-numeric text.
                    decimal decEE = (drwF["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drwF["AMT_EE"].ToString().Trim());
                    decimal decER = (drwF["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drwF["AMT_ER"].ToString().Trim());
                    // When GB1 or GB2 is not set in the profile, the column was not selected, so
                    // it is not read from the row and an empty group value is used instead.
                    string strGB1 = itemPayroll.GB1.Trim() == "" ? "" : drwF["GB1"].ToString().Trim();
                    string strGB2 = itemPayroll.GB2.Trim() == "" ? "" : drwF["GB2"].ToString().Trim();

                    // These codes are left out of the detail listing. A code counts as a shift
                    // code by prefix only when it is longer than five characters, so "SHIFT_A" is
                    // excluded by prefix, while a bare "SHIFT" is excluded only if its TRANSTYPE
                    // is also "SHIFT".
                    if ((strPaycode == "VOLCPF" || strPaycode == "HOURLY_RATE" || strPaycode == "NPL_AMT" || strPaycode == "ABSENT_AMT"
                        || strPaycode == "BASICNVC" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION" || strPaycode == "TOTAL_CPF"
                        || strPaycode == "LATENESS_AMT" || strPaycode == "ANLV_YTD" || strPaycode == "TOTAL_NPL" || strPaycode == "DAILY_RATE"
                        || strPaycode == "OTAMT" || strPaycode == "BANKAMT" || strPaycode == "CASHAMT" || strPaycode == "CHEQAMT"
                        || strPaycode == "SHIFTAMT" || strPaycode == "SICKLV_YTD" || strPaycode == "ANLV_YTD"
                        || (strPaycode.Length > 5 && strPaycode.Substring(0, 5) == "SHIFT") || strTransType == "SHIFT"))//exclude from details
                    { }
                    else // INCLUDE IN DETAILS
                    {
                        // INSERT EARNINGS
                        // INSERT CODE : 
                        // OT: OT, OT1, OT2 etc. 
                        // NPL: NPL, NPL_DAY_LVE
                        // ABSENT_DAY
                        // OT_AL
                        // NPL_MEDICAL
                        // SHIFT
                        // RESTDAY
                        // LATENESS
                        // ANNUAL_DAY
                        // SICK_DAY
                        // GROSS_WAGE
                        // CPF_WAGE
                        // ALLOW CATEGORY = 'A'

                        if (strPaycode != "BASIC" && strPaycode != "SDF" && strPaycode != "CPFEMP" && strPaycode != "NETT_WAGE"
                            && strPaycode != "FWL" && strPaycode != "MSO" && decEE != 0) // IF non BASIC , CPFEMP, NETT_WAGE, SDF, FWL, MSO
                        {
                            // Only positive employee amounts become earnings here. Negative ones
                            // are picked up as deductions in the second pass, which is why this
                            // branch ignores them.
                            if (decEE > 0)
                            {
                                itemPayroll2.AmtEE = decEE;
                                // SET Earning DESCRIPTION and SORT
                                if (strPaycode == "GROSS_WAGE")
                                {
                                    // The earning label and the ID sort key are chosen together,
                                    // and rows are later ordered by EMPCODE, then ID, so the label
                                    // decides the row's position. For example, GROSS_WAGE gets key
                                    // 2 and prints after Basic (0) and the allowances (1).
                                    itemPayroll2.Earning = "Gross Salary";
                                    itemPayroll2.Descr = itemPayroll2.Earning;
                                    itemPayroll2.Sort = SORT_GROSS_WAGES;
                                }
                                else if (strPaycode == "CPF_WAGE")
                                {
                                    itemPayroll2.Earning = "CPF Wage";
                                    itemPayroll2.Descr = itemPayroll2.Earning;
                                    itemPayroll2.Sort = SORT_CPF_WAGES;
                                }
                                else if (strPaycode.Length > 2 && strPaycode.Substring(0, 2) == "OT")
                                {
                                    // A code starting with "OT" must be longer than two characters
                                    // to be sorted as overtime. "OT1" gets key 9, while a bare
                                    // "OT" falls to the allowance branch with key 1.
                                    itemPayroll2.Earning = strPaycode;
                                    itemPayroll2.Descr = itemPayroll2.Earning;
                                    itemPayroll2.Sort = SORT_OT;
                                }
                                else if (strPaycode.Length > 3 && strPaycode.Substring(0, 3) == "NPL")
                                {
                                    // The same length test applies to NPL codes: "NPL_DAY_LVE"
                                    // gets key 10, while a bare "NPL" is treated as an allowance.
                                    itemPayroll2.Earning = strPaycode;
                                    itemPayroll2.Descr = itemPayroll2.Earning;
                                    itemPayroll2.Sort = SORT_NPL;
                                }
                                else
                                {
                                    // Any other positive code is shown as an allowance, with
                                    // underscores turned into spaces; for example, "ANNUAL_DAY"
                                    // becomes "ANNUAL DAY".
                                    itemPayroll2.Earning = strPaycode.Replace("_", " ");
                                    itemPayroll2.Descr = itemPayroll2.Earning;
                                    itemPayroll2.Sort = SORT_ALLOW;
                                }

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                // Hours are copied as text for generic earnings only. The
                                // fixed-code rows below take Hour from the fresh item instead.
                                drwTemp["HOURS"] = sHour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }

                        // INSERT SPECIFIC EARNING & DEDUCTION TYPE
                        if (strPaycode == "BASIC")
                        {
                            // BASIC is listed whenever its employee amount is non-zero, so a
                            // negative basic also appears as an earning, under key 0.
                            if (decEE != 0)
                            {
                                itemPayroll2.Earning = "Basic Salary";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = decEE;
                                itemPayroll2.Sort = SORT_BASIC;

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                drwTemp["HOURS"] = sHour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }
                        if (strPaycode == "SDF")
                        {
                            // SDF is an employer-side amount, so decER is shown in the earning
                            // column even though the item field it goes through is AmtEE.
                            if (decER != 0)
                            {
                                itemPayroll2.Earning = strPaycode;
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = decER;
                                itemPayroll2.Sort = SORT_SDF;

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                drwTemp["HOURS"] = itemPayroll2.Hour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }
                        if (strPaycode == "MSO")
                        {
                            // MSO and FWL use the employee amount and list any non-zero value,
                            // including negative ones, as earnings with keys 11 and 12.
                            if (decEE != 0)
                            {
                                itemPayroll2.Earning = strPaycode;
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = decEE;
                                itemPayroll2.Sort = SORT_MSO;

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                drwTemp["HOURS"] = itemPayroll2.Hour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }
                        if (strPaycode == "FWL")
                        {
                            if (decEE != 0)
                            {
                                itemPayroll2.Earning = strPaycode;
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = decEE;
                                itemPayroll2.Sort = SORT_FWL;

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                drwTemp["HOURS"] = itemPayroll2.Hour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }

                        if (strPaycode == "CPFEMP")
                        {
                            // For CPFEMP, the employer share (decER) is listed here as an earning.
                            // The employee share (decEE) is added later as a deduction labelled
                            // "Employee CPF".
                            if (decER != 0)
                            {
                                itemPayroll2.Earning = "Employer CPF";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = decER;
                                itemPayroll2.Sort = SORT_EMPLOYER_CPF;

                                // INSERT EARNING
                                drwTemp = dtbTemp.NewRow();
                                drwTemp["EMPCODE"] = strEmpCode;
                                drwTemp["HOURS"] = itemPayroll2.Hour;
                                drwTemp["EARNING"] = itemPayroll2.Earning;
                                drwTemp["AMOUNT1"] = itemPayroll2.AmtEE;
                                drwTemp["GB1"] = strGB1;
                                drwTemp["GB2"] = strGB2;
                                drwTemp["ID"] = itemPayroll2.Sort;
                                dtbTemp.Rows.Add(drwTemp);
                            }
                        }
                    }
                }

                //YTD CPF (ELECT YTD RECORD)
                sSql = "select EMP_CODE,sum(CPFOWWAGE)CPFOWWAGE,sum(CPFAWWAGE)CPFAWWAGE,sum(ACTUAL_AW_PAID)ACTUAL_AW_PAID,";

                // The YTD query reads group columns from EMPSERV. A profile value of COSTCENTER
                // maps to that table's COST_CENTRE column; any other value is used as the column
                // name directly.
                if (itemPayroll.GB1 == "COSTCENTER") sSql = sSql + "COST_CENTRE as GB1,";
                else sSql = sSql + QuoteColumn(itemPayroll.GB1) + " as GB1,";
                if (itemPayroll.GB2 == "COSTCENTER") sSql = sSql + "COST_CENTRE as GB2 ";
                else sSql = sSql + QuoteColumn(itemPayroll.GB2) + " as GB2 ";
                // YTDEMPL and EMPSERV are matched on both period and employee, so each period row
                // takes the group values that were in force in that period.
                sSql = sSql + "from YTDEMPL,EMPSERV where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD between '" + itemPayroll.Period.Replace("'", "''") + "' and '" + itemPayroll.Period2.Replace("'", "''") + "' and YTDEMPL.CYCLE in ('" + CycleList(itemPayroll.Cycle) + "') ";

                if (itemPayroll.EmpNoFrom != "")
                {
                    sSql = sSql + "and YTDEMPL.EMP_CODE >= '" + itemPayroll.EmpNoFrom.Replace("'", "''") + "' ";
                }
                if (itemPayroll.EmpNoTo != "")
                {
                    sSql = sSql + "and YTDEMPL.EMP_CODE <= '" + itemPayroll.EmpNoTo.Replace("'", "''") + "' ";
                }
                // Only the company filter from the session is applied here. The hidden-wage and
                // raw session fragments are not added to this query.
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sSql = sSql + "and EMPSERV.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

                // The group-by has to repeat the same COSTCENTER mapping as the select list, or
                // the query would group by a column that is not selected.
                sSql += "group by EMP_CODE,";
                if (itemPayroll.GB1 == "COSTCENTER") sSql += "COST_CENTRE,";
                else sSql = sSql + QuoteColumn(itemPayroll.GB1) + ",";
                if (itemPayroll.GB2 == "COSTCENTER") sSql += "COST_CENTRE";
                else sSql += QuoteColumn(itemPayroll.GB2);

                isPass = DbConn.OpenTable(sSql, bWithTrans, "YTD");
                // A failed YTD query returns false without copying DbConn.ErrMsg into ErrMsg.
                if (!isPass) return false;

                for (int j = 0; j < DbConn.dbDataSet.Tables["YTD"].Rows.Count; j++)
                {
                    // Each YTD row can add up to three earning rows: ordinary wages (key 6),
                    // additional wages (key 7) and actual additional paid (key 8). A value is
                    // skipped when its text is empty or exactly "0".
                    DataRow drwTemp2 = DbConn.dbDataSet.Tables["YTD"].Rows[j];

                    // INSERT CPF : CPF ORDINARY, CPF ADDITIONAL, ACTUAL ANNUAL PAID

                    if (drwTemp2["CPFOWWAGE"].ToString().Trim() != "" && drwTemp2["CPFOWWAGE"].ToString() != "0")
                    {
                        // INSERT EARNING
                        drwTemp = dtbTemp.NewRow();
                        drwTemp["EMPCODE"] = drwTemp2["EMP_CODE"].ToString().Trim();
                        drwTemp["EARNING"] = "CPF Ordinary Wages";
                        drwTemp["AMOUNT1"] = decimal.Parse(drwTemp2["CPFOWWAGE"].ToString().Trim());
                        drwTemp["GB1"] = drwTemp2["GB1"].ToString().Trim();
                        drwTemp["GB2"] = drwTemp2["GB2"].ToString().Trim();
                        drwTemp["ID"] = SORT_CPF_ORDINARY;
                        dtbTemp.Rows.Add(drwTemp);
                    }

                    // The zero test compares text, so a stored value that prints as "0.00" is not
                    // treated as zero and produces a zero row.
                    if (drwTemp2["CPFAWWAGE"].ToString().Trim() != "" && drwTemp2["CPFAWWAGE"].ToString() != "0")
                    {
                        // INSERT EARNING
                        drwTemp = dtbTemp.NewRow();
                        drwTemp["EMPCODE"] = drwTemp2["EMP_CODE"].ToString().Trim();
                        drwTemp["EARNING"] = "CPF Additional Wages";
                        drwTemp["AMOUNT1"] = decimal.Parse(drwTemp2["CPFAWWAGE"].ToString().Trim());
                        drwTemp["GB1"] = drwTemp2["GB1"].ToString().Trim();
                        drwTemp["GB2"] = drwTemp2["GB2"].ToString().Trim();
                        drwTemp["ID"] = SORT_CPF_ADDITIONAL;
                        dtbTemp.Rows.Add(drwTemp);
                    }

                    if (drwTemp2["ACTUAL_AW_PAID"].ToString().Trim() != "" && drwTemp2["ACTUAL_AW_PAID"].ToString() != "0")
                    {
                        // INSERT EARNING
                        drwTemp = dtbTemp.NewRow();
                        drwTemp["EMPCODE"] = drwTemp2["EMP_CODE"].ToString().Trim();
                        drwTemp["EARNING"] = "Additional Earned Wages";
                        drwTemp["AMOUNT1"] = decimal.Parse(drwTemp2["ACTUAL_AW_PAID"].ToString().Trim());
                        drwTemp["GB1"] = drwTemp2["GB1"].ToString().Trim();
                        drwTemp["GB2"] = drwTemp2["GB2"].ToString().Trim();
                        drwTemp["ID"] = SORT_ACTUAL_ADDITIONAL;
                        dtbTemp.Rows.Add(drwTemp);
                    }

                }

                // sort temp datatable; strSortExpression = "EMPCODE,ID"
                DataRow[] drrTempSort = dtbTemp.Select("", "EMPCODE,ID");
                // insert sorted rows into total datatable
                foreach (DataRow drrTemp in drrTempSort)
                    dtbTotal.ImportRow(drrTemp);

                //Earning Deduction Type
                for (int j = 0; j < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; j++)
                {
                    // Second pass over the same transactions, after sorting, to place deductions,
                    // net pay and employee CPF beside the earning rows of the matching employee
                    // and group.
                    DataRow drwTemp2 = DbConn.dbDataSet.Tables["GB2Temp"].Rows[j];
                    PayrollProfileItem itemPayroll2 = new PayrollProfileItem();

                    string strEmpCode = drwTemp2["EMPCODE"].ToString().Trim();
                    string strTransType = drwTemp2["TRANSTYPE"].ToString().Trim();
                    string strPaycode = (drwTemp2["DESC"].ToString().Trim() == "" || strTransType != "ALLOW") ? drwTemp2["PAYCODE"].ToString().Trim() : drwTemp2["DESC"].ToString().Trim();
                    decimal decEE = (drwTemp2["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_EE"].ToString().Trim());
                    decimal decER = (drwTemp2["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_ER"].ToString().Trim());
                    // Unlike the first pass, GB1 and GB2 are read with no profile check, so this
                    // pass relies on both group columns being present in GB2Temp.
                    string strGB1 = drwTemp2["GB1"].ToString().Trim();
                    string strGB2 = drwTemp2["GB2"].ToString().Trim();

                    if ((strPaycode == "VOLCPF" || strPaycode == "HOURLY_RATE" || strPaycode == "NPL_AMT" || strPaycode == "ABSENT_AMT"
                        || strPaycode == "BASICNVC" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION" || strPaycode == "TOTAL_CPF"
                        || strPaycode == "LATENESS_AMT" || strPaycode == "ANLV_YTD" || strPaycode == "TOTAL_NPL" || strPaycode == "DAILY_RATE"
                        || strPaycode == "OTAMT" || strPaycode == "BANKAMT" || strPaycode == "CASHAMT" || strPaycode == "CHEQAMT"
                        || strPaycode == "SHIFTAMT" || strPaycode == "SICKLV_YTD" || strPaycode == "ANLV_YTD"
                        || (strPaycode.Length > 5 && strPaycode.Substring(0, 5) == "SHIFT") || strTransType == "SHIFT"))//EXCLUDE FROM DETAILS
                    { }
                    else
                    {
                        if (strPaycode != "BASIC" && strPaycode != "SDF" && strPaycode != "CPFEMP" && strPaycode != "NETT_WAGE"
                            && strPaycode != "FWL" && strPaycode != "MSO")
                        {
                            // INSERT DEDUCTION

                            if (decEE < 0)
                            {
                                // A negative amount goes into the first row of the same employee
                                // and group whose deduction slot is empty, or is added to a row
                                // that already holds the same deduction name. If neither is found,
                                // a deduction-only row is appended. For example, with rows Basic
                                // and Transport, Loan −50 fills Basic's slot, Loan −20 makes it
                                // −70, and Meal −10 fills Transport's slot.
                                int int_Match = 0;

                                //if the deduction column is empty -> insert in this column
                                //if the deduction description is found in the deduction column -> append the amount
                                //if not found -> insert new deduction row

                                DataRow[] drrTemp2 = dtbTotal.Select("EMPCODE='" + strEmpCode + "' and GB1='" + drwTemp2["GB1"].ToString() + "' and GB2='" + drwTemp2["GB2"].ToString() + "'");

                                // Rows are visited in the order Select returns them, and filling
                                // stops at the first empty slot. A name already placed in an
                                // earlier row is therefore matched before an empty slot further
                                // down.
                                foreach (DataRow dr2 in drrTemp2)
                                {
                                    if (dr2["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dr2["DEDUCTION"] = strPaycode;
                                        dr2["AMOUNT2"] = decEE;
                                        int_Match = 1;
                                        break;
                                    }
                                    else if (dr2["DEDUCTION"].ToString().Trim() == strPaycode)
                                    {
                                        dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decEE;
                                        int_Match = 1;
                                        break;
                                    }
                                }
                                // These appended rows carry no earning and no ID, so they are not
                                // part of the EMPCODE/ID sort done earlier.
                                if (int_Match == 0)
                                {
                                    drwTemp = dtbTotal.NewRow();
                                    drwTemp["EMPCODE"] = strEmpCode;
                                    drwTemp["DEDUCTION"] = strPaycode;
                                    drwTemp["AMOUNT2"] = decEE;
                                    drwTemp["GB1"] = strGB1;
                                    drwTemp["GB2"] = strGB2;
                                    dtbTotal.Rows.Add(drwTemp);
                                }
                            }
                        }

                        if (strPaycode == "NETT_WAGE")
                        {
                            // INSERT NET PAY
                            DataRow[] drrTemp2 = dtbTotal.Select("EMPCODE='" + strEmpCode + "' and GB1='" + drwTemp2["GB1"].ToString() + "' and GB2='" + drwTemp2["GB2"].ToString() + "'");

                            // Net pay is written into the first row of the employee and group
                            // whose NETPAY is still unset, which is normally the top row. If that
                            // employee and group have no rows at all, the amount is dropped.
                            foreach (DataRow dr2 in drrTemp2)
                            {
                                if (dr2["NETPAY"].ToString().Trim() == "")
                                {
                                    dr2["NETPAY"] = decEE;
                                    break;
                                }
                            }
                        }

                        if (strPaycode == "CPFEMP")
                        {
                            //INSERT EMPLOYEE CPF
                            if (decEE != 0)
                            {
                                // Employee CPF only takes an empty deduction slot. It is never
                                // added to an existing amount, so each grouped CPFEMP row with a
                                // non-zero employee share produces its own entry.
                                DataRow[] drrTemp2 = dtbTotal.Select("EMPCODE='" + strEmpCode + "' and GB1='" + drwTemp2["GB1"].ToString() + "' and GB2='" + drwTemp2["GB2"].ToString() + "'");
                                int int_Match = 0;

                                foreach (DataRow dr2 in drrTemp2)
                                {
                                    if (dr2["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dr2["DEDUCTION"] = "Employee CPF";
                                        dr2["AMOUNT2"] = decEE;
                                        int_Match = 1;
                                        break;
                                    }
                                }
                                if (int_Match == 0)
                                {
                                    drwTemp = dtbTotal.NewRow();
                                    drwTemp["EMPCODE"] = strEmpCode;
                                    drwTemp["DEDUCTION"] = "Employee CPF";
                                    drwTemp["AMOUNT2"] = decEE;
                                    drwTemp["GB1"] = strGB1;
                                    drwTemp["GB2"] = strGB2;
                                    dtbTotal.Rows.Add(drwTemp);
                                }
                            }
                        }
                    }
                }
            }

            // ADD TABLE TO DATASET
            DbConn.dbDataSet.Tables.Add(dtbTotal);

            // GB1 and GB2 are mapped to the lookup code that the description adapter expects:
            // DEPARTMENT gives DEP, COSTCENTER gives CST, CATEGORY gives CAT and COMPANY gives
            // CPY. Any other value leaves the code empty, and no lookup is made.
            string strDescrGB1 = "";
            string strDescrGB2 = "";

            // GB1
            strDescrGB1 = "";
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                strDescrGB1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                strDescrGB1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                strDescrGB1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                strDescrGB1 = "CPY";
            }

            // GB2
            strDescrGB2 = "";
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                strDescrGB2 = "DEP";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
            {
                strDescrGB2 = "CST";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                strDescrGB2 = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                strDescrGB2 = "CPY";
            }

            string strGBDescr1 = "", strGBDescr2 = "";
            // Each detail row's group values are rewritten as "code(description)", for example
            // "D01(Sales)", with one lookup per row.
            for (int jj = 0; jj < dtbTotal.Rows.Count; jj++)
            {
                DataRow rowTemp = dtbTotal.Rows[jj];

                // strGBDescr1 and strGBDescr2 are declared outside the loop. When no lookup code
                // applies they stay empty, and a set group prints as "X()".
                if (strDescrGB1 == "DEP" || strDescrGB1 == "CST" || strDescrGB1 == "CAT")
                {
                    strGBDescr1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, rowTemp["GB1"].ToString().Trim(), strDescrGB1);
                }
                if (strDescrGB1 == "CPY")
                {
                    strGBDescr1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, rowTemp["GB1"].ToString().Trim());
                }

                if (strDescrGB2 == "DEP" || strDescrGB2 == "CST" || strDescrGB2 == "CAT")
                {
                    strGBDescr2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, rowTemp["GB2"].ToString().Trim(), strDescrGB2);
                }
                if (strDescrGB2 == "CPY")
                {
                    strGBDescr2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, rowTemp["GB2"].ToString().Trim());
                }
                // The suffix is added only when the profile names that group column; otherwise the
                // empty value is left as it is.
                if (itemPayroll.GB1.Trim() != "") rowTemp["GB1"] = rowTemp["GB1"].ToString().Trim() + "(" + strGBDescr1 + ")";
                if (itemPayroll.GB2.Trim() != "") rowTemp["GB2"] = rowTemp["GB2"].ToString().Trim() + "(" + strGBDescr2 + ")";
            }

            // Totals table with one row per GB1 value. The decimal columns default to 0, so unused
            // columns on a new row read as 0 rather than DBNull.
            dtbTemp = new DataTable(sTotalTableName);
            dtbTemp.Columns.Add("Basic", typeof(decimal)); dtbTemp.Columns["Basic"].DefaultValue = 0;
            dtbTemp.Columns.Add("NPL", typeof(decimal)); dtbTemp.Columns["NPL"].DefaultValue = 0;
            dtbTemp.Columns.Add("OT", typeof(decimal)); dtbTemp.Columns["OT"].DefaultValue = 0;
            dtbTemp.Columns.Add("Shift", typeof(decimal)); dtbTemp.Columns["Shift"].DefaultValue = 0;
            dtbTemp.Columns.Add("RestDay", typeof(decimal)); dtbTemp.Columns["RestDay"].DefaultValue = 0;
            dtbTemp.Columns.Add("Bonus", typeof(decimal)); dtbTemp.Columns["Bonus"].DefaultValue = 0;
            dtbTemp.Columns.Add("Allowances", typeof(decimal)); dtbTemp.Columns["Allowances"].DefaultValue = 0;
            dtbTemp.Columns.Add("GrossWages", typeof(decimal)); dtbTemp.Columns["GrossWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("Deductions", typeof(decimal)); dtbTemp.Columns["Deductions"].DefaultValue = 0;
            dtbTemp.Columns.Add("EeCPF", typeof(decimal)); dtbTemp.Columns["EeCPF"].DefaultValue = 0;
            dtbTemp.Columns.Add("NettWages", typeof(decimal)); dtbTemp.Columns["NettWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("CPFWages", typeof(decimal)); dtbTemp.Columns["CPFWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("ErCPF", typeof(decimal)); dtbTemp.Columns["ErCPF"].DefaultValue = 0;
            dtbTemp.Columns.Add("FWL", typeof(decimal)); dtbTemp.Columns["FWL"].DefaultValue = 0;
            dtbTemp.Columns.Add("SDF", typeof(decimal)); dtbTemp.Columns["SDF"].DefaultValue = 0;
            dtbTemp.Columns.Add("MSO", typeof(decimal)); dtbTemp.Columns["MSO"].DefaultValue = 0;
            dtbTemp.Columns.Add("GB1", typeof(string));
            dtbTemp.Rows.Clear();

            // GB1 is the primary key so that Rows.Find can locate the running row for a group in
            // the accumulation loop.
            DataColumn[] PK = new DataColumn[1];
            PK[0] = dtbTemp.Columns["GB1"];
            dtbTemp.PrimaryKey = PK;

            // GB2Temp is grouped by both group columns, so several of its rows can share one GB1.
            // This loop adds them into a single row per GB1.
            for (int k = 0; k < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; k++)
            {
                DataRow drwTemp2 = DbConn.dbDataSet.Tables["GB2Temp"].Rows[k];

                // This pass classifies by the raw PAYCODE, not the description that the detail
                // pass used.
                string strPaycode = drwTemp2["PAYCODE"].ToString().Trim();
                string strTransType = drwTemp2["TRANSTYPE"].ToString().Trim();
                decimal decEE = (drwTemp2["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_EE"].ToString().Trim());
                decimal decER = (drwTemp2["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_ER"].ToString().Trim());

                string strGB1 = drwTemp2["GB1"].ToString().Trim();
                object[] DateKeys = new object[1];
                DateKeys[0] = drwTemp2["GB1"].ToString().Trim();
                // Find takes the key values in primary-key order; here that is only the trimmed
                // GB1. Rows are stored with the trimmed value, so lookups match.
                DataRow drwTemp3 = dtbTemp.Rows.Find(DateKeys);
                if (drwTemp3 != null) //found
                {
                    // Basic
                    if (strTransType == "WAGES" && strPaycode == "BASIC")
                    {
                        // Because of the 0 default, an existing cell prints as "0" rather than "",
                        // so the parse-and-add branch runs. For example, Basic 0 plus 3000 from
                        // one GB2 group gives 3000, and another group's 2000 then makes 5000. Only
                        // an empty cell is reset to 0.
                        drwTemp3["Basic"] = (drwTemp3["Basic"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["Basic"].ToString().Trim()) + decEE;
                    }

                    // NPL
                    else if (strTransType == "NPL_DAY")
                    {
                        drwTemp3["NPL"] = (drwTemp3["NPL"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["NPL"].ToString().Trim()) + decEE;
                    }
                    // OT
                    else if (strTransType == "OVERTIME")
                    {
                        drwTemp3["OT"] = (drwTemp3["OT"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["OT"].ToString().Trim()) + decEE;
                    }
                    // SHIFT
                    else if (strTransType == "SHIFT")
                    {
                        drwTemp3["Shift"] = (drwTemp3["Shift"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["Shift"].ToString().Trim()) + decEE;
                    }
                    // RESTDAY
                    else if (strTransType == "RESTDAY")
                    {
                        drwTemp3["RestDay"] = (drwTemp3["RestDay"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["RestDay"].ToString().Trim()) + decEE;
                    }
                    // BONUS permanent
                    else if (strTransType == "ALLOW" && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() == "BONU")
                    {
                        // The if/else chain means only the first matching branch counts. Bonus is
                        // tested before the deduction branch, so a negative "BONUS" amount lowers
                        // Bonus rather than adding to Deductions. The prefix test ignores case.
                        drwTemp3["Bonus"] = (drwTemp3["Bonus"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["Bonus"].ToString().Trim()) + decEE;
                    }
                    // ALLOWANCE permanent
                    else if (strTransType == "ALLOW" && decEE > 0 && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() != "BONU")
                    {
                        // An allowance needs a positive amount and a code of at least four
                        // characters. A positive "ALLOW" code such as "TPT" therefore matches
                        // neither this branch nor the deduction branch, and is not counted.
                        drwTemp3["Allowances"] = (drwTemp3["Allowances"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["Allowances"].ToString().Trim()) + decEE;
                    }
                    // GROSS WAGES
                    else if (strTransType == "WAGES" && strPaycode == "GROSS_WAGE")
                    {
                        drwTemp3["GrossWages"] = (drwTemp3["GrossWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["GrossWages"].ToString().Trim()) + decEE;
                    }
                    // DEDUCTION
                    else if (strTransType == "ALLOW" && decEE < 0)
                    {
                        // Any negative allowance that is not a bonus code is added to Deductions,
                        // whatever its length.
                        drwTemp3["Deductions"] = (drwTemp3["Deductions"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["Deductions"].ToString().Trim()) + decEE;
                    }
                    // CPFs
                    else if (strTransType == "WAGES" && strPaycode == "CPFEMP")
                    {
                        drwTemp3["EeCPF"] = (drwTemp3["EeCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["EeCPF"].ToString().Trim()) + decEE;
                        // A single CPFEMP row feeds two columns: the employee share to EeCPF and
                        // the employer share to ErCPF.
                        drwTemp3["ErCPF"] = (drwTemp3["ErCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["ErCPF"].ToString().Trim()) + decER;
                    }
                    // NETT WAGES
                    else if (strTransType == "WAGES" && strPaycode == "NETT_WAGE")
                    {
                        drwTemp3["NettWages"] = (drwTemp3["NettWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["NettWages"].ToString().Trim()) + decEE;
                    }
                    // CPF WAGES
                    else if (strTransType == "WAGES" && strPaycode == "CPF_WAGE")
                    {
                        drwTemp3["CPFWages"] = (drwTemp3["CPFWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["CPFWages"].ToString().Trim()) + decEE;
                    }
                    // FWL
                    else if (strTransType == "WAGES" && strPaycode == "FWL")
                    {
                        drwTemp3["FWL"] = (drwTemp3["FWL"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["FWL"].ToString().Trim()) + decEE;
                    }
                    // SDF
                    else if (strTransType == "WAGES" && strPaycode == "SDF")
                    {
                        // SDF is added from the employer amount, just as in the detail table.
                        drwTemp3["SDF"] = (drwTemp3["SDF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["SDF"].ToString().Trim()) + decER;
                    }
                    // MSO
                    else if (strTransType == "WAGES" && strPaycode == "MSO")
                    {
                        drwTemp3["MSO"] = (drwTemp3["MSO"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp3["MSO"].ToString().Trim()) + decEE;
                    }
                }
                else
                {
                    // The first row seen for a GB1 creates its totals row. This branch repeats the
                    // classification above, but assigns the amount instead of adding it.
                    drwTemp3 = dtbTemp.NewRow();

                    // Basic
                    if (strTransType == "WAGES" && strPaycode == "BASIC")
                    {
                        drwTemp3["Basic"] = decEE;
                    }
                    // NPL
                    else if (strTransType == "NPL_DAY")
                    {
                        drwTemp3["NPL"] = decEE;
                    }
                    // OT
                    else if (strTransType == "OVERTIME")
                    {
                        drwTemp3["OT"] = decEE;
                    }
                    // SHIFT
                    else if (strTransType == "SHIFT")
                    {
                        drwTemp3["Shift"] = decEE;
                    }
                    // RESTDAY
                    else if (strTransType == "RESTDAY")
                    {
                        drwTemp3["RestDay"] = decEE;
                    }
                    // BONUS
                    else if (strTransType == "ALLOW" && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() == "BONU")
                    {
                        drwTemp3["Bonus"] = decEE;
                    }
                    // ALLOWANCE
                    else if (strTransType == "ALLOW" && decEE > 0 && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() != "BONU")
                    {
                        drwTemp3["Allowances"] = decEE;
                    }
                    // GROSS WAGES
                    else if (strTransType == "WAGES" && strPaycode == "GROSS_WAGE")
                    {
                        drwTemp3["GrossWages"] = decEE;
                    }
                    // DEDUCTION
                    else if (strTransType == "ALLOW" && decEE < 0)
                    {
                        drwTemp3["Deductions"] = decEE;
                    }
                    // CPFs
                    else if (strTransType == "WAGES" && strPaycode == "CPFEMP")
                    {
                        drwTemp3["EeCPF"] = decEE;
                        drwTemp3["ErCPF"] = decER;
                    }
                    // NETT WAGES
                    else if (strTransType == "WAGES" && strPaycode == "NETT_WAGE")
                    {
                        drwTemp3["NettWages"] = decEE;
                    }
                    // CPF WAGES
                    else if (strTransType == "WAGES" && strPaycode == "CPF_WAGE")
                    {
                        drwTemp3["CPFWages"] = decEE;
                    }
                    // FWL
                    else if (strTransType == "WAGES" && strPaycode == "FWL")
                    {
                        drwTemp3["FWL"] = decEE;
                    }
                    // SDF
                    else if (strTransType == "WAGES" && strPaycode == "SDF")
                    {
                        drwTemp3["SDF"] = decER;
                    }
                    // MSO
                    else if (strTransType == "WAGES" && strPaycode == "MSO")
                    {
                        drwTemp3["MSO"] = decEE;
                    }

                    // Group By
                    drwTemp3["GB1"] = strGB1;

                    // The row must be added to the table before the next lookup; otherwise Find
                    // would miss it and a second row with the same key would be created.
                    dtbTemp.Rows.Add(drwTemp3);
                }
            }
            // GB1
            strDescrGB1 = "";
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                strDescrGB1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                strDescrGB1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                strDescrGB1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                strDescrGB1 = "CPY";
            }
            // The totals table shows only GB1, so only its description is looked up and added as a
            // suffix. The lookup code is worked out again from the profile, and the result matches
            // the one computed earlier.
            for (int i = 0; i < dtbTemp.Rows.Count; i++)
            {
                drwTemp = dtbTemp.Rows[i];

                if (strDescrGB1 == "DEP" || strDescrGB1 == "CST" || strDescrGB1 == "CAT")
                {
                    strGBDescr1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drwTemp["GB1"].ToString().Trim(), strDescrGB1);
                }
                if (strDescrGB1 == "CPY")
                {
                    strGBDescr1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drwTemp["GB1"].ToString().Trim());
                }

                if (itemPayroll.GB1.Trim() != "") drwTemp["GB1"] = drwTemp["GB1"].ToString().Trim() + "(" + strGBDescr1 + ")";
            }

            // Adding a table whose name already exists in the dataset throws, so each output name
            // must be distinct from the others and from the query table names.
            DbConn.dbDataSet.Tables.Add(dtbTemp);

            //ALLOWANCES / DEDUCTIONS
            string strSql = "select SUM(AMT_EE)AMT_EE,B.[DESC],IS_FUND,P_HTRX.";
            // Only GB1 is selected here, so the allowance/deduction breakdown is at GB1 level.
            strSql = strSql + QuoteColumn(itemPayroll.GB1) + " as GB1 ";
            // Unlike the detail query, ALLOWNCE is inner-joined, so only transactions whose pay
            // code has an allowance definition are included.
            strSql = strSql + "from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + itemPayroll.Period.Replace("'", "''") + "' and '" + itemPayroll.Period2.Replace("'", "''") + "' ";

            strSql += " AND P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ";

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") strSql = strSql + " and P_HTRX.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (sHideWage == "Y")
            {
                strSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                strSql = strSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }


            if (itemPayroll.EmpNoFrom.Trim() != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE >= '" + itemPayroll.EmpNoFrom.Replace("'", "''") + "' ";
            }
            if (itemPayroll.EmpNoTo.Trim() != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE <= '" + itemPayroll.EmpNoTo.Replace("'", "''") + "' ";
            }
            // The allowance definition is limited to the year taken from the start of Period,
            // which again needs a Period of at least four characters.
            strSql = strSql + "and P_HTRX.CYCLE in ('" + CycleList(itemPayroll.Cycle) + "') and TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "'";
            strSql = strSql + " group by [DESC],IS_FUND," + QuoteColumn(itemPayroll.GB1);

            // The output table is built before the result is checked. On failure it is discarded,
            // and ErrMsg gets the connection's message.
            isPass = DbConn.OpenTable(strSql, bWithTrans, "GB2ADTemp");

            dtbTemp = new DataTable(sADTableName);
            dtbTemp.Clear();
            dtbTemp.Columns.Add("GB1", typeof(string));
            dtbTemp.Columns.Add("Allowance", typeof(string));
            dtbTemp.Columns.Add("Amount1", typeof(decimal));
            dtbTemp.Columns.Add("IsFund1", typeof(string));
            dtbTemp.Columns.Add("Deduction", typeof(string));
            dtbTemp.Columns.Add("Amount2", typeof(decimal));
            dtbTemp.Columns.Add("IsFund2", typeof(string));
            dtbTemp.Rows.Clear();

            if (!isPass)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // intMatch records whether the current transaction found a row to merge into. It is
            // reset after each use so that one row's match does not carry into the next.
            int ii, intMatch;
            intMatch = 0;

            // First pass over the allowance/deduction rows: positive sums become allowance
            // entries. All allowances are placed before any deduction, so deductions can fill free
            // slots on those rows later.
            for (ii = 0; ii < DbConn.dbDataSet.Tables["GB2ADTemp"].Rows.Count; ii++)
            {
                DataRow drwF = DbConn.dbDataSet.Tables["GB2ADTemp"].Rows[ii];

                //if normal allowance
                if (decimal.Parse(drwF["AMT_EE"].ToString()) > 0)
                {
                    // Quotes in the group value are doubled so that it can sit inside the Select
                    // filter string.
                    DataRow[] drrTemp = dtbTemp.Select("GB1='" + drwF["GB1"].ToString().Trim().Replace("'", "''") + "'");
                    // The first allowance of a group creates that group's row, with its
                    // description and IS_FUND flag.
                    if (drrTemp.Length == 0)//not in the datatable
                    {
                        DataRow drwTemp2 = dtbTemp.NewRow();
                        drwTemp2["GB1"] = drwF["GB1"].ToString().Trim();
                        drwTemp2["Allowance"] = drwF["DESC"].ToString().Trim(); ;
                        drwTemp2["Amount1"] = drwF["AMT_EE"].ToString().Trim();
                        drwTemp2["IsFund1"] = drwF["IS_FUND"].ToString().Trim();
                        dtbTemp.Rows.Add(drwTemp2);
                    }
                    else
                    {
                        foreach (DataRow drwTemp2 in drrTemp)
                        {
                            // A matching description adds to that row's Amount1. A row whose
                            // Allowance text is empty, which happens when DESC is blank, gets
                            // Amount1 replaced rather than added to.
                            if (drwTemp2["Allowance"].ToString().Trim() == drwF["DESC"].ToString().Trim())
                            {
                                drwTemp2["Amount1"] = decimal.Parse(drwTemp2["Amount1"].ToString().Trim()) + decimal.Parse(drwF["AMT_EE"].ToString());
                                intMatch = 1;
                                break;
                            }
                            else if (drwTemp2["Allowance"].ToString().Trim() == "")
                            {
                                drwTemp2["Amount1"] = drwF["AMT_EE"].ToString();
                                intMatch = 1;
                                break;
                            }
                        }
                        // If no row in the group matched, another allowance row is appended for
                        // the same GB1.
                        if (intMatch == 0)
                        {
                            DataRow drwTemp3 = dtbTemp.NewRow();
                            drwTemp3["GB1"] = drwF["GB1"].ToString().Trim();
                            drwTemp3["Allowance"] = drwF["DESC"].ToString().Trim(); ;
                            drwTemp3["Amount1"] = drwF["AMT_EE"].ToString().Trim();
                            drwTemp3["IsFund1"] = drwF["IS_FUND"].ToString().Trim();
                            dtbTemp.Rows.Add(drwTemp3);
                        }
                        intMatch = 0;
                    }
                }
            }

            intMatch = 0;

            // Second pass: negative sums are placed in the deduction columns of the same GB1's
            // rows.
            for (ii = 0; ii < DbConn.dbDataSet.Tables["GB2ADTemp"].Rows.Count; ii++)
            {
                DataRow drwF = DbConn.dbDataSet.Tables["GB2ADTemp"].Rows[ii];

                //if deduction
                if (decimal.Parse(drwF["AMT_EE"].ToString()) < 0)
                {
                    // For example, with group D01 holding Transport 200 and Meal 50, Loan −100
                    // fills the Transport row's slot, Union −5 fills the Meal row's slot, and Fine
                    // −10 becomes a new row with only a deduction.
                    DataRow[] drrTemp = dtbTemp.Select("GB1='" + drwF["GB1"].ToString().Trim().Replace("'", "''") + "'");
                    if (drrTemp.Length == 0)
                    {
                        DataRow drwTemp2 = dtbTemp.NewRow();
                        drwTemp2["GB1"] = drwF["GB1"].ToString().Trim();
                        drwTemp2["Deduction"] = drwF["DESC"].ToString().Trim();
                        drwTemp2["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                        drwTemp2["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                        dtbTemp.Rows.Add(drwTemp2);
                    }
                    else
                    {
                        foreach (DataRow drwTemp2 in drrTemp)
                        {
                            // An empty slot is checked before a name match, but slots fill from
                            // the top, so a row that already holds the same name comes before any
                            // empty one.
                            if (drwTemp2["Deduction"].ToString().Trim() == "")
                            {
                                drwTemp2["Deduction"] = drwF["DESC"].ToString().Trim();
                                drwTemp2["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                                drwTemp2["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                                intMatch = 1;
                                break;
                            }
                            if (drwTemp2["Deduction"].ToString().Trim() == drwF["DESC"].ToString().Trim())
                            {
                                drwTemp2["Amount2"] = decimal.Parse(drwTemp2["Amount2"].ToString()) + decimal.Parse(drwF["AMT_EE"].ToString().Trim());
                                intMatch = 1;
                                break;
                            }
                        }

                        // When the group has rows but none has a free slot or the same name, a
                        // deduction-only row is added.
                        if (intMatch == 0)
                        {
                            DataRow drwTemp3 = dtbTemp.NewRow();
                            drwTemp3["GB1"] = drwF["GB1"].ToString().Trim();
                            drwTemp3["Deduction"] = drwF["DESC"].ToString().Trim();
                            drwTemp3["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                            drwTemp3["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                            dtbTemp.Rows.Add(drwTemp3);
                        }
                        intMatch = 0;
                    }
                }

                // GB1
                strDescrGB1 = "";
                // The lookup code depends only on the profile, so recomputing it on every row
                // gives the same value. When the query returns no rows, the code set earlier for
                // the totals table is still in place and is equal to it.
                strDescrGB2 = "";
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    strDescrGB1 = "DEP";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
                {
                    strDescrGB1 = "CST";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    strDescrGB1 = "CAT";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                {
                    strDescrGB1 = "CPY";
                }
            }


            // Each row's GB1 is rewritten as "code(description)", using the same lookups as the
            // other tables.
            for (int jj = 0; jj < dtbTemp.Rows.Count; jj++)
            {
                DataRow rowTemp = dtbTemp.Rows[jj];

                if (strDescrGB1 == "DEP" || strDescrGB1 == "CST" || strDescrGB1 == "CAT")
                {
                    strGBDescr1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, rowTemp["GB1"].ToString().Trim(), strDescrGB1);
                }
                if (strDescrGB1 == "CPY")
                {
                    strGBDescr1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, rowTemp["GB1"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "") rowTemp["GB1"] = rowTemp["GB1"].ToString().Trim() + "(" + strGBDescr1 + ")";
            }

            // The per-GB1 allowance/deduction table is now complete and is added under
            // sADTableName.
            DbConn.dbDataSet.Tables.Add(dtbTemp);


            //Get Details for Company Total
            strSql = "select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,PAYCODE,AMT_EE,AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY from P_HTRX,EMPLOYEE where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + itemPayroll.Period.Replace("'", "''") + "' and '" + itemPayroll.Period2.Replace("'", "''") + "' ";

            // The company-total query returns individual transactions, not sums, and they are
            // added up in code below.
            strSql += " AND P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ";

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") strSql = strSql + " and P_HTRX.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (itemPayroll.EmpNoFrom.Trim() != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE >= '" + itemPayroll.EmpNoFrom.Replace("'", "''") + "' ";
            }
            if (itemPayroll.EmpNoTo.Trim() != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE <= '" + itemPayroll.EmpNoTo.Replace("'", "''") + "' ";
            }
            strSql = strSql + "and P_HTRX.CYCLE in ('" + CycleList(itemPayroll.Cycle) + "')";

            if (sHideWage == "Y")
            {
                strSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                strSql = strSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            // If this query fails, the method returns false after earlier output tables have
            // already been added to the dataset.
            isPass = DbConn.OpenTable(strSql, bWithTrans, "CompanyTotal");
            if (!isPass)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Company totals use the same columns as the per-GB1 totals, plus SDFR (a rounded copy
            // of SDF) and NegativeWage, and have no group column.
            dtbTemp = new DataTable(sCampanyTotalTable);
            dtbTemp.Columns.Add("Basic", typeof(decimal)); dtbTemp.Columns["Basic"].DefaultValue = 0;
            dtbTemp.Columns.Add("NPL", typeof(decimal)); dtbTemp.Columns["NPL"].DefaultValue = 0;
            dtbTemp.Columns.Add("OT", typeof(decimal)); dtbTemp.Columns["OT"].DefaultValue = 0;
            dtbTemp.Columns.Add("Shift", typeof(decimal)); dtbTemp.Columns["Shift"].DefaultValue = 0;
            dtbTemp.Columns.Add("RestDay", typeof(decimal)); dtbTemp.Columns["RestDay"].DefaultValue = 0;
            dtbTemp.Columns.Add("Bonus", typeof(decimal)); dtbTemp.Columns["Bonus"].DefaultValue = 0;
            dtbTemp.Columns.Add("Allowances", typeof(decimal)); dtbTemp.Columns["Allowances"].DefaultValue = 0;
            dtbTemp.Columns.Add("GrossWages", typeof(decimal)); dtbTemp.Columns["GrossWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("Deductions", typeof(decimal)); dtbTemp.Columns["Deductions"].DefaultValue = 0;
            dtbTemp.Columns.Add("EeCPF", typeof(decimal)); dtbTemp.Columns["EeCPF"].DefaultValue = 0;
            dtbTemp.Columns.Add("NettWages", typeof(decimal)); dtbTemp.Columns["NettWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("CPFWages", typeof(decimal)); dtbTemp.Columns["CPFWages"].DefaultValue = 0;
            dtbTemp.Columns.Add("ErCPF", typeof(decimal)); dtbTemp.Columns["ErCPF"].DefaultValue = 0;
            dtbTemp.Columns.Add("FWL", typeof(decimal)); dtbTemp.Columns["FWL"].DefaultValue = 0;
            dtbTemp.Columns.Add("SDF", typeof(decimal)); dtbTemp.Columns["SDF"].DefaultValue = 0;
            dtbTemp.Columns.Add("SDFR", typeof(decimal)); dtbTemp.Columns["SDFR"].DefaultValue = 0;

            dtbTemp.Columns.Add("MSO", typeof(decimal)); dtbTemp.Columns["MSO"].DefaultValue = 0;
            dtbTemp.Columns.Add("NegativeWage", typeof(decimal)); dtbTemp.Columns["NegativeWage"].DefaultValue = 0;

            dtbTemp.Rows.Clear();

            // A single row collects every transaction and is added to the table only after the
            // loop.
            drwTemp = dtbTemp.NewRow();

            for (int k = 0; k < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; k++)
            {
                DataRow drwTemp2 = DbConn.dbDataSet.Tables["CompanyTotal"].Rows[k];

                // The classification matches the per-GB1 totals: first matching branch wins, and
                // each existing value is parsed and increased.
                string strPaycode = drwTemp2["PAYCODE"].ToString().Trim();
                string strTransType = drwTemp2["TRANSTYPE"].ToString().Trim();
                decimal decEE = (drwTemp2["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_EE"].ToString().Trim());
                decimal decER = (drwTemp2["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp2["AMT_ER"].ToString().Trim());

                // Basic
                if (strTransType == "WAGES" && strPaycode == "BASIC")
                {
                    drwTemp["Basic"] = (drwTemp["Basic"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["Basic"].ToString().Trim()) + decEE;
                }
                // NPL
                else if (strTransType == "NPL_DAY")
                {
                    drwTemp["NPL"] = (drwTemp["NPL"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["NPL"].ToString().Trim()) + decEE;
                }
                // OT
                else if (strTransType == "OVERTIME")
                {
                    drwTemp["OT"] = (drwTemp["OT"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["OT"].ToString().Trim()) + decEE;
                }
                // SHIFT
                else if (strTransType == "SHIFT")
                {
                    drwTemp["Shift"] = (drwTemp["Shift"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["Shift"].ToString().Trim()) + decEE;
                }
                // RESTDAY
                else if (strTransType == "RESTDAY")
                {
                    drwTemp["RestDay"] = (drwTemp["RestDay"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["RestDay"].ToString().Trim()) + decEE;
                }
                // BONUS
                else if (strTransType == "ALLOW" && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() == "BONU")
                {
                    drwTemp["Bonus"] = (drwTemp["Bonus"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["Bonus"].ToString().Trim()) + decEE;
                }
                // ALLOWANCE
                else if (strTransType == "ALLOW" && decEE > 0 && strPaycode.Length >= 4 && strPaycode.Substring(0, 4).ToUpper() != "BONU")
                {
                    drwTemp["Allowances"] = (drwTemp["Allowances"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["Allowances"].ToString().Trim()) + decEE;
                }
                // GROSS WAGES
                else if (strTransType == "WAGES" && strPaycode == "GROSS_WAGE")
                {
                    drwTemp["GrossWages"] = (drwTemp["GrossWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["GrossWages"].ToString().Trim()) + decEE;
                }
                // DEDUCTION
                else if (strTransType == "ALLOW" && decEE < 0)
                {
                    drwTemp["Deductions"] = (drwTemp["Deductions"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["Deductions"].ToString().Trim()) + decEE;
                }
                // CPFs
                else if (strTransType == "WAGES" && strPaycode == "CPFEMP")
                {
                    drwTemp["EeCPF"] = (drwTemp["EeCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["EeCPF"].ToString().Trim()) + decEE;
                    drwTemp["ErCPF"] = (drwTemp["ErCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["ErCPF"].ToString().Trim()) + decER;
                }
                // NETT WAGES
                else if (strTransType == "WAGES" && strPaycode == "NETT_WAGE")
                {
                    // Negative net wages are also added up separately, so NettWages holds the full
                    // sum and NegativeWage only its negative part. For example, net wages of 2000
                    // and −150 give NettWages 1850 and NegativeWage −150.
                    drwTemp["NettWages"] = (drwTemp["NettWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["NettWages"].ToString().Trim()) + decEE;
                    if (decEE < 0)
                        drwTemp["NegativeWage"] = (drwTemp["NegativeWage"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["NegativeWage"].ToString().Trim()) + decEE;
                }
                // CPF WAGES
                else if (strTransType == "WAGES" && strPaycode == "CPF_WAGE")
                {
                    drwTemp["CPFWages"] = (drwTemp["CPFWages"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["CPFWages"].ToString().Trim()) + decEE;
                }
                // FWL
                else if (strTransType == "WAGES" && strPaycode == "FWL")
                {
                    drwTemp["FWL"] = (drwTemp["FWL"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["FWL"].ToString().Trim()) + decEE;
                }
                // SDF
                else if (strTransType == "WAGES" && strPaycode == "SDF")
                {
                    // SDF and SDFR both add up the employer amount.
                    drwTemp["SDF"] = (drwTemp["SDF"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["SDF"].ToString().Trim()) + decER;
                    drwTemp["SDFR"] = (drwTemp["SDFR"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["SDFR"].ToString().Trim()) + decER;
                }
                // MSO
                else if (strTransType == "WAGES" && strPaycode == "MSO")
                {
                    drwTemp["MSO"] = (drwTemp["MSO"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["MSO"].ToString().Trim()) + decEE;
                }

                else if (strTransType == "WAGES" && strPaycode == "NETT_WAGE" && decEE < 0)
                {
                    drwTemp["NegativeWage"] = (drwTemp["NegativeWage"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["NegativeWage"].ToString().Trim()) + decEE;
                }

            }

            // Only SDFR goes through MathRound, once the loop has finished, so rounding is applied
            // to the summed total rather than to each transaction. SDF keeps the exact sum.
            drwTemp["SDFR"] = MathRound((drwTemp["SDFR"].ToString().Trim() == "") ? 0 : decimal.Parse(drwTemp["SDFR"].ToString().Trim()));

            dtbTemp.Rows.Add(drwTemp);

            DbConn.dbDataSet.Tables.Add(dtbTemp);

            //ALLOWANCES / DEDUCTIONS
            strSql = "select P_HTRX.PAYCODE,AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + itemPayroll.Period.Replace("'", "''") + "' and '" + itemPayroll.Period2.Replace("'", "''") + "' and P_HTRX.CYCLE in ('" + CycleList(itemPayroll.Cycle) + "') ";

            // This company-wide allowance/deduction query is not grouped, so repeated descriptions
            // are merged in code below.
            strSql += " AND P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ";

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") strSql = strSql + "and P_HTRX.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strSql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (sHideWage == "Y")
            {
                strSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                strSql = strSql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (itemPayroll.EmpNoFrom != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE >= '" + itemPayroll.EmpNoFrom.Replace("'", "''") + "' ";
            }
            if (itemPayroll.EmpNoTo != "")
            {
                strSql = strSql + "and P_HTRX.EMPCODE <= '" + itemPayroll.EmpNoTo.Replace("'", "''") + "' ";
            }
            // Allowance definitions are limited to the year taken from the start of Period, as in
            // the grouped query.
            strSql = strSql + "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "'";

            // The table has no group column. Allowances and deductions are paired on rows the same
            // way as in the per-GB1 table.
            dtbTemp = new DataTable(sADTotalTable);
            dtbTemp.Columns.Add("Allowance", typeof(string));
            dtbTemp.Columns.Add("Amount1", typeof(decimal));
            dtbTemp.Columns.Add("IsFund1", typeof(string));
            dtbTemp.Columns.Add("Deduction", typeof(string));
            dtbTemp.Columns.Add("Amount2", typeof(decimal));
            dtbTemp.Columns.Add("IsFund2", typeof(string));
            dtbTemp.Rows.Clear();

            // The table is added to the dataset before it is filled. The dataset holds the same
            // object, so rows added below appear there too, and the table stays in the dataset
            // even if the query that follows fails.
            DbConn.dbDataSet.Tables.Add(dtbTemp);

            // OpenTable fills "ADTotalTemp" in the dataset, and the next two passes read it.
            isPass = DbConn.OpenTable(strSql, bWithTrans, "ADTotalTemp");
            if (!isPass)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // When the query returns no rows, the added table stays empty and the method still
                // returns true.
                if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
                {
                    //IF NORMAL ALLOWANCE
                    for (ii = 0; ii < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; ii++)
                    {
                        // First pass: positive amounts are merged by description. For example,
                        // Transport 100 and Transport 150 produce a single row of 250.
                        DataRow drwF = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[ii];

                        //if normal allowance
                        if (decimal.Parse(drwF["AMT_EE"].ToString()) > 0)
                        {
                            // The description's quotes are doubled for the Select filter. A hit
                            // means that the allowance row already exists and only its amount
                            // changes.
                            DataRow[] drrTemp = dtbTemp.Select("Allowance='" + drwF["DESC"].ToString().Trim().Replace("'", "''") + "'");
                            if (drrTemp.Length == 0)//NOT IN DATATABLE
                            {
                                DataRow drwTemp2 = dtbTemp.NewRow();
                                drwTemp2["Allowance"] = drwF["DESC"].ToString().Trim(); ;
                                drwTemp2["Amount1"] = drwF["AMT_EE"].ToString().Trim();
                                drwTemp2["IsFund1"] = drwF["IS_FUND"].ToString().Trim();
                                dtbTemp.Rows.Add(drwTemp2);
                            }
                            else
                            {
                                foreach (DataRow drwTemp2 in drrTemp)
                                {
                                    if (drwTemp2["Allowance"].ToString().Trim() == drwF["DESC"].ToString().Trim())
                                    {
                                        drwTemp2["Amount1"] = decimal.Parse(drwTemp2["Amount1"].ToString().Trim()) + decimal.Parse(drwF["AMT_EE"].ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //IF DEDUCTION
                    string ST_DEDUCT = "0";
                    // Second pass: negative amounts go into the deduction columns. ST_DEDUCT marks
                    // whether a free slot was found and is reset to "0" after each placement.
                    for (ii = 0; ii < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; ii++)
                    {
                        DataRow drwF = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[ii];

                        //if deduction
                        if (decimal.Parse(drwF["AMT_EE"].ToString()) < 0)
                        {

                            // If the description already appears as a deduction, its amount is
                            // added to that row. Otherwise the deduction takes the first free slot
                            // in the table, or a new row.
                            DataRow[] drrTemp = dtbTemp.Select("Deduction='" + drwF["DESC"].ToString().Trim().Replace("'", "''") + "'");
                            if (drrTemp.Length == 0)
                            {

                                // With no allowances at all, the table is empty, so the first
                                // deduction creates its own row.
                                if (dtbTemp.Rows.Count == 0)
                                {
                                    DataRow drwTemp2 = dtbTemp.NewRow();
                                    drwTemp2["Deduction"] = drwF["DESC"].ToString().Trim();
                                    drwTemp2["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                                    drwTemp2["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                                    dtbTemp.Rows.Add(drwTemp2);
                                }
                                else
                                {
                                    // All rows of the table are scanned in order, and the first
                                    // row with an empty deduction slot takes the new description,
                                    // amount and IS_FUND flag.
                                    foreach (DataRow drwTemp2 in dtbTemp.Rows)
                                    {
                                        if (drwTemp2["Deduction"].ToString().Trim() == "")
                                        {
                                            drwTemp2["Deduction"] = drwF["DESC"].ToString().Trim();
                                            drwTemp2["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                                            drwTemp2["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                                            ST_DEDUCT = "1";
                                            break;
                                        }
                                    }

                                    // No free slot was found, so a deduction-only row is appended.
                                    if (ST_DEDUCT == "0")
                                    {
                                        DataRow drwTemp2 = dtbTemp.NewRow();
                                        drwTemp2["Deduction"] = drwF["DESC"].ToString().Trim();
                                        drwTemp2["Amount2"] = drwF["AMT_EE"].ToString().Trim();
                                        drwTemp2["IsFund2"] = drwF["IS_FUND"].ToString().Trim();
                                        dtbTemp.Rows.Add(drwTemp2);
                                    }

                                    ST_DEDUCT = "0";
                                }
                            }
                            else
                            {
                                // Repeated descriptions add up. For example, Loan −100 and then
                                // Loan −50 leave −150 in one row.
                                foreach (DataRow drwTemp2 in drrTemp)
                                {
                                    if (drwTemp2["Deduction"].ToString().Trim() == drwF["DESC"].ToString().Trim())
                                    {
                                        drwTemp2["Amount2"] = decimal.Parse(drwTemp2["Amount2"].ToString().Trim()) + decimal.Parse(drwF["AMT_EE"].ToString());
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // On success, the dataset holds the query tables plus the five output tables named by
            // the caller.
            return true;
        }

        /// <summary>
        /// Turns a profile value into a bracket-quoted SQL Server identifier. For example,
        /// "DEPARTMENT" becomes "[DEPARTMENT]", and "A]B" becomes "[A]]B]" because closing brackets
        /// are doubled.
        /// </summary>
        private static string QuoteColumn(string sColumn)
        {
            string sName = (sColumn ?? "").Trim();
            // Null or blank input gives an empty string, so callers that splice the result in
            // directly get no column name.
            if (sName == "") return sName;
            return "[" + sName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Escapes a list of cycle values that the caller joins with "','" and places inside quotes
        /// in an IN clause. Null or empty input is returned unchanged.
        /// </summary>
        private static string CycleList(string sCycle)
        {
            if (string.IsNullOrEmpty(sCycle)) return sCycle;
            // The input is split on the "','" separator, so each piece is escaped on its own
            // without turning the separators into doubled quotes.
            string[] arrCycle = sCycle.Split(new string[] { "','" }, StringSplitOptions.None);
            // A quote inside a value is doubled. For example, "M','A'B" becomes the values "M" and
            // "A''B", joined back as "M','A''B".
            for (int i = 0; i < arrCycle.Length; i++) arrCycle[i] = arrCycle[i].Replace("'", "''");
            return string.Join("','", arrCycle);
        }
    }
}
