/*
 * Builds a flat table of payroll history for a pivot report, with one row per employee per pay
 * item carrying organisation columns, a sortable PAYCODE label and an AMOUNT. OpenTemplateTable1
 * runs one UNION query over P_HTRX, EMPSERV and EMPLOYEE into the connection's "Temp" table. It
 * walks Temp row by row, turning each transaction into one or more rows of a local working table,
 * then folds in wage totals read from YTDEMPL. Literals taken from the history item pass through
 * ToSqlLiteral or ToSqlInList before they are spliced into SQL text, while filter fragments from
 * the session token are appended as given. The finished rows are copied, sorted by PAYCODE, into a
 * new table named by the caller and added to the connection's DataSet, so the caller reads the
 * result from DbConn rather than from the return value.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class PivotTablesAdapter
    {   
        /// <summary>
        /// Prepares a value for use inside a single-quoted SQL literal by doubling each apostrophe,
        /// so O'Neil becomes O''Neil. Doubling is also the escape rule of DataTable.Select filter
        /// expressions, which is why the same helper is reused for the in-memory filters further
        /// down.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            // Null yields an empty string, which the callers wrap as '' in the query text.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a cycle list that arrives already joined with the ',' separator, for use between
        /// the (' and ') that the caller adds. It splits on that three-character separator, escapes
        /// each part and rejoins, so the separators themselves stay unescaped. Example: M1','M'2
        /// splits into M1 and M'2, becomes M1','M''2, and the caller produces IN ('M1','M''2').
        /// Null returns an empty string, which gives IN ('').
        /// </summary>
        private static string ToSqlInList(string value)
        {
            if (value == null) return "";
            // StringSplitOptions.None keeps empty parts, so an empty entry between two separators
            // still yields its own '' item in the IN list.
            string[] parts = value.Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = ToSqlLiteral(parts[i]);
            // Rejoining with the same separator restores the original shape, so a list with no
            // apostrophes comes back unchanged.
            return string.Join("','", parts);
        }

        /// <summary>
        /// Fills a new DataTable named sTableName inside DbConn.dbDataSet with report rows for the
        /// periods PeriodFrom to PeriodTo and the cycles in itemPayhistory.Cycle. It needs an HTTP
        /// context whose session holds an EPayrollToken, because several filters are read from it.
        /// It returns false early only when the pay code group table or a per-code group lookup
        /// comes back null with ErrMsg set. Otherwise it returns whether the main transaction query
        /// opened, and exceptions on single rows are swallowed without changing that result.
        /// </summary>
        public bool OpenTemplateTable1(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhistory, string sTableName)
        {

            // py is the first four characters of PeriodFrom and serves as the year for allowance
            // descriptions; a PeriodFrom of 202403 gives 2024. A null or shorter PeriodFrom throws
            // here, before any query runs.
            string py = itemPayhistory.PeriodFrom.Substring(0, 4);
            // First half of the UNION: real transactions with their amount columns, each amount
            // expression produced by Query.Decrypt according to EPayrollSession.IsEncrypt. In
            // MULTI currency mode extra currency columns are selected, and ContractCovExRate falls
            // back to 1 through ISNULL when EXRATE has no rate for the transaction currency,
            // ConvertCurr and period. The whole union is wrapped as derived table A so that the
            // ORDER BY at the end applies to both halves.
            string CQuery = "SELECT * FROM (select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER, P_HTRX.CATEGORY, " + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE " + (EPayrollSession.sMultiCurrency == "MULTI" ? ",P_HTRX.FCURR_CODE 'ContractCur',SCURR_CODE 'TransactCur',EXCHANGE_RATE 'TranContractExRate',\r\n" + "ISNULL((select EX_RATE FROM EXRATE WHERE CURR=P_HTRX.FCURR_CODE and EXCODE='" + ToSqlLiteral(itemPayhistory.ConvertCurr) + "' and PERIOD=P_HTRX.PERIOD),1) 'ContractCovExRate', FAMOUNT_EE ,FAMOUNT_ER\r\n" : "\r\n") + "from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + ToSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + ToSqlLiteral(itemPayhistory.PeriodTo) + "' and Cycle in ('" + ToSqlInList(itemPayhistory.Cycle) + "') ";
            // Trial-run rows flagged T are left out. The IS NULL test is needed because NULL <>
            // 'T' is not true in SQL, so rows with no flag at all would otherwise be dropped too.
            CQuery += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            // Fixed pay codes are excluded from this half only; the second half carries no such
            // filter.
            CQuery += ReportEngine.ExcludeFixedPayCodeFromQuery("P_HTRX", "PAYCODE");

            // Both values come from the EPayrollToken in the web session. If the session holds no
            // token, the cast gives null and reading the property throws NullReferenceException.
            string sHIde = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
            string WQUERY = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).WQUERY;

            // Y restricts the result to employees whose EMP_NO is empty, so no employee with a
            // non-empty number is returned.
            if (sHIde == "Y")
            {
                CQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            // Q removes each employee that meets the condition in WQUERY. That text is appended
            // right after EMP_NO<>'' inside the subquery, so it must begin with a connector such
            // as and for the SQL to parse.
            if (sHIde == "Q")
            {
                CQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            // The ReportEngine.UQuery(), XQuery and QueryParamTRX fragments are appended verbatim,
            // so each must start with its own AND or similar connector to keep the WHERE clause
            // valid.
            CQuery += ReportEngine.UQuery();
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                CQuery += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "")
                CQuery += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX;

            //Dont include the transaction which AMT_EE and AMT_ER is 0
            CQuery += " AND (" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) ";

            // Second half of the UNION repeats the same columns and joins but returns '0' for
            // FREQUENCY, AMT_EE and AMT_ER. Both halves must yield the same number of columns,
            // which is why the MULTI block is repeated here. With the closing filter this half
            // keeps only OT1.0C rows, and it has neither the zero-amount nor the fixed pay code
            // filter. As a result a non-zero OT1.0C transaction yields two Temp rows, one with its
            // amounts and one with zeros.
            CQuery += " UNION ALL select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, '0' FREQUENCY, '0' AMT_EE, '0' AMT_ER, P_HTRX.CATEGORY, " + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE " + (EPayrollSession.sMultiCurrency == "MULTI" ? ",P_HTRX.FCURR_CODE 'ContractCur',SCURR_CODE 'TransactCur',EXCHANGE_RATE 'TranContractExRate',\r\n" + "ISNULL((select EX_RATE FROM EXRATE WHERE CURR=P_HTRX.FCURR_CODE and EXCODE='" + ToSqlLiteral(itemPayhistory.ConvertCurr) + "' and PERIOD=P_HTRX.PERIOD),1) 'ContractCovExRate', FAMOUNT_EE ,FAMOUNT_ER\r\n" : "\r\n") + "from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + ToSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + ToSqlLiteral(itemPayhistory.PeriodTo) + "' and Cycle in ('" + ToSqlInList(itemPayhistory.Cycle) + "') ";
            CQuery += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // The hide filters are applied to this half too, so both halves cover the same
            // employees.
            if (sHIde == "Y")
            {
                CQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHIde == "Q")
            {
                CQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            CQuery += ReportEngine.UQuery();
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                CQuery += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "")
                CQuery += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX;
            // This PAYCODE condition belongs only to the second half's WHERE clause, and the
            // parenthesis closes derived table A. The ORDER BY keeps each employee's rows
            // together, and the head count logic below depends on that.
            CQuery += " AND PAYCODE='OT1.0C' )A ORDER BY A.EMP_NO, A.PAYCODE";



            // If the query fails, ErrMsg takes the connection's message but the method carries on;
            // bChk is the value it finally returns.
            bool bChk = DbConn.OpenTable(CQuery, bWithTrans, "Temp");
            if (!bChk) ErrMsg = DbConn.ErrMsg;
            // These flags record whether each fixed overtime code appears anywhere in Temp, across
            // all employees, and they stay fixed for the whole loop.
            bool bOT1_CExist = true;
            bool bOT15_CExist = true;
            bool bOT2_CExist = true;

            DataRow[] row = null;
            // Select filters the in-memory Temp rows. Because the second UNION half supplies
            // OT1.0C rows even for zero-amount transactions, bOT1_CExist is false only when no
            // OT1.0C transaction matched at all.
            row = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT1.0C'");
            if (row.Length == 0)
                bOT1_CExist = false;
            row = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT1.5C'");
            if (row.Length == 0)
                bOT15_CExist = false;
            row = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT2.0C'");
            if (row.Length == 0)
                bOT2_CExist = false;

            // tblClone is the working table. PAYCODE holds a display label that usually starts
            // with a four-digit number from iSort, and SORT holds the plain description. AMOUNT
            // holds money, a count or hours, depending on the row kind.
            DataTable tblClone = new DataTable();
            tblClone.Columns.Add("DIVISION", System.Type.GetType("System.String"));
            tblClone.Columns.Add("PERIOD", System.Type.GetType("System.String"));
            tblClone.Columns.Add("SECTION", System.Type.GetType("System.String"));
            tblClone.Columns.Add("COMPANY", System.Type.GetType("System.String"));
            tblClone.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            tblClone.Columns.Add("COST_CENTRE", System.Type.GetType("System.String"));
            tblClone.Columns.Add("OCCUPATION", System.Type.GetType("System.String"));
            tblClone.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            tblClone.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            tblClone.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            tblClone.Columns.Add("AMOUNT", System.Type.GetType("System.Double"));
            tblClone.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
            tblClone.Columns.Add("GLCODE", System.Type.GetType("System.String"));
            tblClone.Columns.Add("Allow_Code", System.Type.GetType("System.String"));
            tblClone.Columns.Add("CYCLE", System.Type.GetType("System.String"));
            tblClone.Columns.Add("NATIONAL_CODE", System.Type.GetType("System.String"));
            tblClone.Columns.Add("SORT", System.Type.GetType("System.String"));
           

            // Currency columns are added only in MULTI mode. ContractCur and TransactCur take
            // DataColumn's default string type, and the rest are double. Writes to TransactAmt and
            // calls to AssignMultiCur are guarded by the same MULTI test, so these columns are
            // only touched when they exist.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                tblClone.Columns.Add("ContractCur");
                tblClone.Columns.Add("TransactCur");
                tblClone.Columns.Add("TransactAmt", typeof(double));
                tblClone.Columns.Add("TranContractExRate", typeof(double));
                tblClone.Columns.Add("ContractCovExRate", typeof(double));
                tblClone.Columns.Add("ContractAmt", typeof(double));
                tblClone.Columns.Add("ConvertAmt", typeof(double));
            }


            // rowData is reused for every row built below. iSort keeps its value from one
            // iteration to the next, and sLastEmpCode holds the employee whose head count row was
            // written last.
            DataRow rowData = null;
            int iSort = 0;
            string sLastEmpCode = "";
            string sErrDuringLooping = "";
            
            // The group table is passed to BackPay on every call. A null result with ErrMsg set
            // makes the method return false before the loop starts.
            DataTable tblPayCodeGroup = BackPay_GetGroupExcludeFrom(ref DbConn);

            DataTable tblPPARA_OT = new DataTable();
            // Overtime settings for the current company profile, looked up later by OT_DESC to
            // find further overtime codes that need an hours row.
            DbConn.OpenTable("SELECT * FROM PPARA_OT WHERE PROFILECODE='" + ToSqlLiteral(EPayrollSession.sCompanyProfileCode) + "'", tblPPARA_OT);

            // payroll_custom is set once here and only read afterwards; the token property must
            // equal the string 1 for the label switch to apply.
            string payroll_custom = string.Empty;
            // The TORMENEX flag only changes the label of the OT1.0C hours row.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1")
                payroll_custom = "TORMENEX";

            // This check runs only after the Temp query and the PPARA_OT load. An early false
            // therefore leaves Temp in DbConn.dbDataSet, but no output table is created.
            if (tblPayCodeGroup == null && !string.IsNullOrEmpty(ErrMsg))
            {
                return false;
            }
            else
            {
                // Loop index a is passed to BackPay by reference, so any change BackPay makes to
                // it moves or ends the walk through Temp.
                for (int a = 0; a < DbConn.dbDataSet.Tables["Temp"].Rows.Count; a++)
                {
                    // Any exception inside one Temp row drops the rest of that row's output, for
                    // example a non-numeric FREQUENCY reaching double.Parse. Rows already added to
                    // tblClone stay, and the loop goes on with the next Temp row.
                    try
                    {
                        DataRow tmpyRow = DbConn.dbDataSet.Tables["Temp"].Rows[a];

                        // Trim also removes leading spaces, which the RTRIM in the query leaves;
                        // the exact string comparisons below depend on it.
                        string sAllow_Code4 = tmpyRow["PAYCODE"].ToString().Trim();
                        // BackPay runs before the skip filters, so it sees every Temp row,
                        // including codes that produce no output here.
                        BackPay(ref DbConn, ref a, ref sErrDuringLooping, tmpyRow, ref tblClone, tblPayCodeGroup);

                        // These summary and payment codes produce no rows at all, and they do not
                        // trigger a head count row either.
                        if (sAllow_Code4 == "VOLCPF" || sAllow_Code4 == "HOURLY_RATE" || sAllow_Code4 == "NPL_AMT"
                            || sAllow_Code4 == "ABSENT_AMT" || sAllow_Code4 == "BASICNVC" || sAllow_Code4 == "LATENESS_AMT"
                            || sAllow_Code4 == "ANLV_YTD" || sAllow_Code4 == "TOTAL_NPL" || sAllow_Code4 == "DAILY_RATE"
                            || sAllow_Code4 == "BANKAMT" || sAllow_Code4 == "CASHAMT" || sAllow_Code4 == "CHEQAMT")
                            continue;
                        // Also skips any code longer than five characters that starts with TOTAL
                        // in any letter case, except TOTAL_ALLOWANCE and TOTAL_DEDUCTION. For
                        // example TOTALX is skipped, while the bare code TOTAL is kept because its
                        // length is exactly five.
                        if ((sAllow_Code4.Length > 5 && sAllow_Code4.Substring(0, 5).ToUpper() == "TOTAL"
                            && sAllow_Code4 != "TOTAL_ALLOWANCE" && sAllow_Code4 != "TOTAL_DEDUCTION" && sAllow_Code4 != "OTAMT")
                            )
                            continue;

                        // Because Temp is ordered by EMP_NO, the first kept row of each employee
                        // starts a new block, and one Head Count row with AMOUNT 1 is written for
                        // it. sLastEmpCode is updated only in non-MULTI mode, so MULTI mode
                        // produces no head count rows. This row leaves CYCLE unset.
                        if (tmpyRow["EMP_NO"].ToString().Trim() != sLastEmpCode)
                        {
                            if (EPayrollSession.sMultiCurrency != "MULTI")
                            {
                                sLastEmpCode = tmpyRow["EMP_NO"].ToString().Trim();
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                // The 9995 prefix sorts Head Count after every other numbered
                                // label, including Working Day at 9990.
                                rowData["PAYCODE"] = "9995-Head Count";
                                rowData["SORT"] = "Head Count";
                                rowData["AMOUNT"] = "1";
                                rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                // GetGLCode is called with amount 1 and the pay code of the
                                // transaction that started the employee's block.
                                rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                rowData["Allow_Code"] = "";
                                rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();

                                tblClone.Rows.Add(rowData);
                            }
                        }

                        // CPFEMP rows bypass this block and are split into employee and employer
                        // rows further down.
                        if (sAllow_Code4 != "CPFEMP")
                        {
                            // iSort gives each row kind a numeric band that becomes the PAYCODE
                            // prefix: BASIC 1000, taxable allowances 2000 plus ID, GROSS_WAGE
                            // 3000, non-taxable allowances 4000 plus ID, NETT_WAGE 5500, CPF_WAGE
                            // 6500, SDF 7000, FWL 7500 and codes missing from ALLOWNCE 9000. The
                            // bands keep these groups in order when the final table is sorted by
                            // PAYCODE as text.
                            if (sAllow_Code4 == "BASIC")
                                iSort = 1000;
                            else if (sAllow_Code4 == "GROSS_WAGE")
                                iSort = 3000;
                            else if (sAllow_Code4 == "NETT_WAGE")
                                iSort = 5500;
                            else if (sAllow_Code4 == "CPF_WAGE")
                                iSort = 6500;
                            else if (sAllow_Code4 == "SDF")
                                iSort = 7000;
                            else if (sAllow_Code4 == "FWL")
                                iSort = 7500;
                            else
                            {
                                //Join with Allownce Table as the AW , AV & BON allowce have same prefix and it get special treatment.
                                //It need to treat as taxible or non taxable accordingly.

                                string sPeriodYear = itemPayhistory.PeriodFrom.Substring(0, 4);
                                // One ALLOWNCE lookup runs per kept Temp row, matched on the code
                                // and on the year taken from PeriodFrom. Only the first matching
                                // row is used.
                                string sQuery = "select RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM(IS_TAX) IS_TAX, RTRIM(ID) ID from ALLOWNCE where ALLOW_CODE='" + ToSqlLiteral(sAllow_Code4) + "' and [YEAR]='" + ToSqlLiteral(sPeriodYear) + "'";
                                bool bChkALLOWNCETEMP = DbConn.OpenTable(sQuery, bWithTrans, "ALLOWNCETEMP");
                                if (DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows.Count > 0)
                                {
                                    DataRow tmpRow = DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows[0];
                                    // IS_TAX and ID must parse as integers; otherwise int.Parse
                                    // throws and the catch drops the row. Example: ID 15 with
                                    // IS_TAX 1 gives iSort 2015 and a PAYCODE of 2015-description,
                                    // and with IS_TAX 0 it gives 4015.
                                    if (int.Parse(tmpRow["IS_TAX"].ToString()) >= 1)
                                    {//Taxible Allowance
                                        iSort = int.Parse(tmpRow["ID"].ToString()) + 2000;
                                    }
                                    if (int.Parse(tmpRow["IS_TAX"].ToString()) == 0)
                                    {//Non-taxable Allowance
                                        iSort = int.Parse(tmpRow["ID"].ToString()) + 4000;
                                    }
                                }
                                else
                                {//Unauth Allowance                            
                                    // A code that ALLOWNCE does not list for that year still
                                    // produces a row, with prefix 9000.
                                    iSort = 9000;
                                }

                            }

                            // This is the main money row for the transaction: organisation columns
                            // copied from Temp, PAYCODE built from iSort, a hyphen and the
                            // description, and SORT holding the description alone.
                            rowData = tblClone.NewRow();
                            rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                            rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                            rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                            rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                            rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                            rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                            rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                            rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                            rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                            // The description is looked up with py, the year of PeriodFrom, so a
                            // period range that crosses into a later year still uses the first
                            // year's descriptions.
                            string sDescription = GetAllownceDescription(ref DbConn, sAllow_Code4, py);
                            rowData["PAYCODE"] = iSort.ToString() + "-" + sDescription;
                            rowData["SORT"] = sDescription;
                            rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                            // SDF rows take the employer amount and other codes take the employee
                            // amount. Both are rounded to two places away from zero, so 12.3456
                            // becomes 12.35, then turned into a string and parsed back into a
                            // double.
                            if (sAllow_Code4 == "SDF" || sAllow_Code4 == "FWL")
                            {
                                rowData["AMOUNT"] = double.Parse(Math.Round(Convert.ToDouble(tmpyRow["AMT_ER"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                            }
                            if (sAllow_Code4 != "SDF")
                            {
                                rowData["AMOUNT"] = double.Parse(Math.Round(Convert.ToDouble(tmpyRow["AMT_EE"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                                if (EPayrollSession.sMultiCurrency == "MULTI")
                                    rowData["TransactAmt"] = double.Parse(Math.Round(Convert.ToDouble(tmpyRow["AMT_EE"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                            }
                            // GLCODE is derived from the row's category, its rounded amount and
                            // the pay code; Convert.ToDecimal reads the amount back from its
                            // string form.
                            rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                            rowData["Allow_Code"] = CheckAllowCode(sAllow_Code4);
                            rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                            rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                            if (EPayrollSession.sMultiCurrency == "MULTI")
                                AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                            tblClone.Rows.Add(rowData);

                            // For BASIC in non-MULTI mode three more rows follow. Working Day and
                            // Normal (freq) both carry FREQUENCY, and GrossRate carries
                            // HOURLYRATE. GrossRate and Normal (freq) set no SORT and have no
                            // numeric prefix, so their SORT stays null and they sort after all
                            // numbered labels.
                            if (sAllow_Code4 == "BASIC") //Add New Single Row Only for Basic
                            {
                                //******************* Formula Requirement => MOM
                                if (EPayrollSession.sMultiCurrency != "MULTI")
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "9990-Working Day";
                                    rowData["SORT"] = "Working Day";
                                    // double.Parse throws on an empty or non-numeric FREQUENCY;
                                    // the catch then drops the rest of this Temp row's output.
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);

                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "GrossRate";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["HOURLYRATE"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "GrossRate";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);

                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "Normal (freq)";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "BASIC";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);
                                }
                            }
                            // OT1.5C and OT2.0C each add an hours row whose AMOUNT is FREQUENCY,
                            // with a fixed label and no SORT. Their money row was already added
                            // above.
                            if (sAllow_Code4 == "OT1.5C") //Add New Single Row Only for OT1.5
                            {
                                if (EPayrollSession.sMultiCurrency != "MULTI")
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "OTX1.5 (HR)";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "OT1.5C";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);
                                }
                            }

                            if (sAllow_Code4 == "OT2.0C") //Add New Single Row Only for OT2.0
                            {
                                if (EPayrollSession.sMultiCurrency != "MULTI")
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "OTX2.0 (HR)";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "OT2.0C";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);
                                }
                            }

                           // Other overtime codes listed in the profile's PPARA_OT, matched on
                           // OT_DESC, get an hours row labelled with the code plus (HR). The three
                           // fixed overtime codes are excluded here because each has its own
                           // block.
                           DataRow[] drPPARA_OT = tblPPARA_OT.Select("OT_DESC='" + ToSqlLiteral(sAllow_Code4) + "'");
                            if (drPPARA_OT.Length > 0 && sAllow_Code4 != "OT1.5C" && sAllow_Code4 != "OT2.0C" && sAllow_Code4 != "OT1.0C")
                            {
                                if (EPayrollSession.sMultiCurrency != "MULTI")
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    // Example: an OT_DESC of OT3.0 gives the label OT3.0 (HR) and
                                    // the Allow_Code OT3.0.
                                    rowData["PAYCODE"] = sAllow_Code4 + " (HR)";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = sAllow_Code4;
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);

                                }
                            }

                            // OT1.0C adds two rows: an hours row from FREQUENCY and a BasicRate
                            // row from RATE. For the zero-amount copy that comes from the second
                            // UNION half, FREQUENCY is 0, so its hours row adds nothing.
                            if (sAllow_Code4 == "OT1.0C") //Add New Single Row Only for OT1.0
                            {
                                if (EPayrollSession.sMultiCurrency != "MULTI")
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    // With the TORMENEX customisation the OT1.0C hours row is
                                    // labelled "PH" instead of "OTX1.0 (HR)". Allow_Code stays
                                    // OT1.0C either way.
                                    rowData["PAYCODE"] = payroll_custom == "TORMENEX" ? "PH" : "OTX1.0 (HR)";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["FREQUENCY"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "OT1.0C";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);

                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                    rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                    rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                    rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                    rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "BasicRate";
                                    rowData["AMOUNT"] = double.Parse(tmpyRow["RATE"].ToString());
                                    rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                    rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                    rowData["Allow_Code"] = "BasicRate";
                                    rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                    if (EPayrollSession.sMultiCurrency == "MULTI")
                                        AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                    tblClone.Rows.Add(rowData);
                                }
                            }

                            // If the pay code belongs to a group, one extra row is added under the
                            // group's name with the unrounded AMT_EE. Only the first group row is
                            // used.
                            DataTable tblGross_ER = BackPay_GetByPayCode(ref DbConn, sAllow_Code4);
                            // A null table together with a non-empty ErrMsg ends the whole method
                            // with false, and rows built so far are not copied to any output
                            // table.
                            if (tblGross_ER == null && !string.IsNullOrEmpty(ErrMsg))
                            {
                                ErrMsg = ErrMsg + sErrDuringLooping + ".  " + sAllow_Code4 + ".  " + ErrMsg;
                                return false;
                            }
                            if (tblGross_ER.Rows.Count > 0)
                            {
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                // Both PAYCODE and Allow_Code take the group name, without a
                                // numeric prefix.
                                rowData["PAYCODE"] = tblGross_ER.Rows[0]["GROUP"].ToString();
                                rowData["AMOUNT"] = double.Parse(tmpyRow["AMT_EE"].ToString());
                                rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                                rowData["Allow_Code"] = tblGross_ER.Rows[0]["GROUP"].ToString();
                                rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                                if (EPayrollSession.sMultiCurrency == "MULTI")
                                    AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                                tblClone.Rows.Add(rowData);
                            }
                            // When a fixed overtime code is absent from the whole Temp result, a
                            // zero-amount placeholder row for that code is added, with an empty
                            // GLCODE. The check runs once per kept non-CPFEMP Temp row, so an
                            // employee with five such rows gets five OT2.0C (HR) placeholders when
                            // no OT2.0C exists. Their AMOUNT is 0, so totals are unchanged.
                            if (bOT1_CExist == false && EPayrollSession.sMultiCurrency != "MULTI")
                            {
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                rowData["PAYCODE"] = "OT1.0C (HR)";
                                rowData["AMOUNT"] = 0;
                                rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                rowData["GLCODE"] = "";
                                rowData["Allow_Code"] = "OT1.0C";
                                rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();

                                tblClone.Rows.Add(rowData);
                            }
                            if (bOT15_CExist == false && EPayrollSession.sMultiCurrency != "MULTI")
                            {
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                rowData["PAYCODE"] = "OT1.5C (HR)";
                                rowData["AMOUNT"] = 0;
                                rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                rowData["GLCODE"] = "";
                                rowData["Allow_Code"] = "OT1.5C";
                                rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();

                                tblClone.Rows.Add(rowData);
                            }
                            if (bOT2_CExist == false && EPayrollSession.sMultiCurrency != "MULTI")
                            {
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                                rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                                rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                                rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                                rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                                rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                                rowData["PAYCODE"] = "OT2.0C (HR)";
                                rowData["AMOUNT"] = 0;
                                rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                                rowData["GLCODE"] = "";
                                rowData["Allow_Code"] = "OT2.0C";
                                rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                                rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();

                                tblClone.Rows.Add(rowData);
                            }
                        }

                        // CPFEMP is split into two rows: prefix 5000 with AMT_EE for the employee
                        // share, and prefix 6000 with AMT_ER for the employer share. The employer
                        // row's Allow_Code comes from CheckAllowCode with CPFEMPER. Neither amount
                        // is rounded, unlike the main money row.
                        if (sAllow_Code4 == "CPFEMP")//"CPF Employee"
                        {
                            rowData = tblClone.NewRow();
                            rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                            rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                            rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                            rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                            rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                            rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                            rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                            rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                            rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                            // When EPayrollSession.Country is INDONESIA the labels say JHT instead
                            // of CPF; the prefixes and amounts are the same.
                            rowData["PAYCODE"] = EPayrollSession.Country=="INDONESIA"? "5000-Employee JHT" : "5000-Employee CPF";
                            rowData["SORT"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                            rowData["AMOUNT"] = double.Parse(tmpyRow["AMT_EE"].ToString());
                            rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                            rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                            rowData["Allow_Code"] = CheckAllowCode(sAllow_Code4);
                            rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                            rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                            if (EPayrollSession.sMultiCurrency == "MULTI")
                                AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                            tblClone.Rows.Add(rowData);
                            rowData = tblClone.NewRow();
                            rowData["DIVISION"] = tmpyRow["DIVISION"].ToString();
                            rowData["PERIOD"] = tmpyRow["PERIOD"].ToString();
                            rowData["SECTION"] = tmpyRow["SECTION"].ToString();
                            rowData["OCCUPATION"] = tmpyRow["OCCUPATION"].ToString();
                            rowData["COMPANY"] = tmpyRow["COMPANY"].ToString();
                            rowData["DEPARTMENT"] = tmpyRow["DEPARTMENT"].ToString();
                            rowData["COST_CENTRE"] = tmpyRow["COSTCENTER"].ToString();
                            rowData["EMP_NO"] = tmpyRow["EMP_NO"].ToString();
                            rowData["EMP_NAME"] = tmpyRow["EMP_NAME"].ToString();
                            rowData["PAYCODE"] = EPayrollSession.Country == "INDONESIA" ? "6000-Employer JHT" : "6000-Employer CPF";  
                            rowData["SORT"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                            rowData["AMOUNT"] = double.Parse(tmpyRow["AMT_ER"].ToString());
                            rowData["CATEGORY"] = tmpyRow["CATEGORY"].ToString();
                            rowData["GLCODE"] = GetGLCode(ref DbConn, rowData["CATEGORY"].ToString(), Convert.ToDecimal(rowData["AMOUNT"].ToString()), sAllow_Code4);
                            rowData["Allow_Code"] = CheckAllowCode("CPFEMPER");
                            rowData["CYCLE"] = tmpyRow["CYCLE"].ToString().Trim();
                            rowData["NATIONAL_CODE"] = tmpyRow["NATIONAL_CODE"].ToString();
                            if (EPayrollSession.sMultiCurrency == "MULTI")
                                AssignMultiCur(rowData["SORT"].ToString(), ref rowData, ref tmpyRow);

                            tblClone.Rows.Add(rowData);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The last employee is settled once all of his rows are in tblClone; like the
                // calls in the loop, a failure here is ignored.
                int iLast = DbConn.dbDataSet.Tables["Temp"].Rows.Count;
                // iLast equals Rows.Count, the value a holds once the loop ends, and the last Temp
                // row is passed explicitly alongside it.
                try { if (iLast > 0) BackPay(ref DbConn, ref iLast, ref sErrDuringLooping, DbConn.dbDataSet.Tables["Temp"].Rows[iLast - 1], ref tblClone, tblPayCodeGroup); }
                catch (Exception) { }

                // Second source: YTDEMPL wage totals for the same periods and cycles, joined to
                // EMPSERV by employee and period. EMPLOYEE is an outer join, so name and national
                // code can be null. ISNULL turns missing wages into 0, which keeps the
                // double.Parse calls below from meeting an empty value.
                string sSQLSta = "select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, A.CYCLE, RTRIM(B.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(B.DEPARTMENT) DEPARTMENT, RTRIM(B.COST_CENTRE) COST_CENTRE, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " , 0) CPFOWWAGE, ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " , 0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ",0) ACTUAL_AW_PAID from YTDEMPL A,EMPSERV B left outer join EMPLOYEE on B.EMP_NO=EMPLOYEE.EMP_NO where A.EMP_CODE = B.EMP_NO and A.PERIOD = B.PERIOD and A.PERIOD between '" + ToSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + ToSqlLiteral(itemPayhistory.PeriodTo) + "' ";
                sSQLSta += ReportEngine.UQuery();
                if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                    sSQLSta += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
                // This query uses QueryParamEMP, where the transaction query used QueryParamTRX.
                if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamEMP != "")
                    sSQLSta += ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamEMP;
                if (sHIde == "Y")
                {
                    sSQLSta += " and EMPLOYEE.EMP_NO='' ";
                }
                if (sHIde == "Q")
                {
                    sSQLSta += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
                }
                // The cycle filter goes last, so every fragment appended before it must leave the
                // WHERE clause open for another AND.
                sSQLSta = sSQLSta + " AND A.CYCLE IN ('" + ToSqlInList(itemPayhistory.Cycle) + "') ";
                bool ChkYTDEMPL = DbConn.OpenTable(sSQLSta, bWithTrans, "YTDTEMP");
                if (DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count > 0)
                {
                    // Each YTD row either adds its wages into an existing row for the same
                    // employee or creates a new one. Rows created here set no CATEGORY or GLCODE.
                    for (int a = 0; a < DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count; a++)
                    {
                        DataRow ytd = DbConn.dbDataSet.Tables["YTDTEMP"].Rows[a];
                        DataRow[] drEmpEPF = null;
                        // Ordinary and additional CPF wage rows are built only outside INDONESIA;
                        // the Additional Earned Wage step below runs for every country.
                        if (EPayrollSession.Country != "INDONESIA")
                        {
                            // The lookup matches EMP_NO and the exact PAYCODE text, and when a row
                            // is found its AMOUNT is increased. Example: a found row of 1000 and a
                            // CPFOWWAGE of 250 gives 1250.
                            drEmpEPF = tblClone.Select("EMP_NO='" + ToSqlLiteral(ytd["EMP_NO"].ToString()) + "' and PAYCODE='CPF Ordinary Wage'");
                            if (drEmpEPF.Length > 0)
                            {
                                DataRow newemp = drEmpEPF[0];
                                newemp["AMOUNT"] = double.Parse(newemp["AMOUNT"].ToString()) + double.Parse(ytd["CPFOWWAGE"].ToString());
                            }
                            else
                            {
                                // Without a matching row, a new one is added only when the wage is
                                // non-zero, so an employee with CPFOWWAGE 0 gets no 8000 row.
                                if (double.Parse(ytd["CPFOWWAGE"].ToString()) != 0)
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = ytd["DIVISION"].ToString();
                                    rowData["PERIOD"] = ytd["PERIOD"].ToString();
                                    rowData["SECTION"] = ytd["SECTION"].ToString();
                                    rowData["OCCUPATION"] = ytd["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = ytd["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = ytd["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = ytd["COST_CENTRE"].ToString();
                                    rowData["EMP_NO"] = ytd["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = ytd["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "8000-CPF Ordinary Wage";
                                    rowData["SORT"] = "CPF Ordinary Wage";
                                    rowData["AMOUNT"] = double.Parse(ytd["CPFOWWAGE"].ToString());
                                    rowData["Allow_Code"] = "CPFOW";

                                    rowData["CYCLE"] = ytd["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = ytd["NATIONAL_CODE"].ToString();

                                    tblClone.Rows.Add(rowData);
                                }
                            }

                            // Additional wage follows the same add-or-create rule as ordinary
                            // wage, with prefix 8500 and Allow_Code CPFAW.
                            drEmpEPF = tblClone.Select("EMP_NO='" + ToSqlLiteral(ytd["EMP_NO"].ToString()) + "' and PAYCODE='CPF Additional Wage'");
                            if (drEmpEPF.Length > 0)
                            {
                                DataRow newemp = drEmpEPF[0];
                                newemp["AMOUNT"] = double.Parse(newemp["AMOUNT"].ToString()) + double.Parse(ytd["CPFAWWAGE"].ToString());
                            }
                            else
                            {
                                if (double.Parse(ytd["CPFAWWAGE"].ToString()) != 0)
                                {
                                    rowData = tblClone.NewRow();
                                    rowData["DIVISION"] = ytd["DIVISION"].ToString();
                                    rowData["PERIOD"] = ytd["PERIOD"].ToString();
                                    rowData["SECTION"] = ytd["SECTION"].ToString();
                                    rowData["OCCUPATION"] = ytd["OCCUPATION"].ToString();
                                    rowData["COMPANY"] = ytd["COMPANY"].ToString();
                                    rowData["DEPARTMENT"] = ytd["DEPARTMENT"].ToString();
                                    rowData["COST_CENTRE"] = ytd["COST_CENTRE"].ToString();
                                    rowData["EMP_NO"] = ytd["EMP_NO"].ToString();
                                    rowData["EMP_NAME"] = ytd["EMP_NAME"].ToString();
                                    rowData["PAYCODE"] = "8500-CPF Additional Wage";
                                    rowData["SORT"] = "CPF Additional Wage";
                                    rowData["AMOUNT"] = double.Parse(ytd["CPFAWWAGE"].ToString());
                                    rowData["Allow_Code"] = "CPFAW";

                                    rowData["CYCLE"] = ytd["CYCLE"].ToString().Trim();
                                    rowData["NATIONAL_CODE"] = ytd["NATIONAL_CODE"].ToString();

                                    tblClone.Rows.Add(rowData);
                                }
                            }
                        }

                        // ACTUAL_AW_PAID follows the same add-or-create rule with prefix 9000, the
                        // same prefix used for codes missing from ALLOWNCE.
                        drEmpEPF = tblClone.Select("EMP_NO='" + ToSqlLiteral(ytd["EMP_NO"].ToString()) + "' and PAYCODE='Additional Earned Wage'");
                        if (drEmpEPF.Length > 0)
                        {
                            DataRow newemp = drEmpEPF[0];
                            newemp["AMOUNT"] = double.Parse(newemp["AMOUNT"].ToString()) + double.Parse(ytd["ACTUAL_AW_PAID"].ToString());
                        }
                        else
                        {
                            if (double.Parse(ytd["ACTUAL_AW_PAID"].ToString()) != 0)
                            {
                                rowData = tblClone.NewRow();
                                rowData["DIVISION"] = ytd["DIVISION"].ToString();
                                rowData["PERIOD"] = ytd["PERIOD"].ToString();
                                rowData["SECTION"] = ytd["SECTION"].ToString();
                                rowData["OCCUPATION"] = ytd["OCCUPATION"].ToString();
                                rowData["COMPANY"] = ytd["COMPANY"].ToString();
                                rowData["DEPARTMENT"] = ytd["DEPARTMENT"].ToString();
                                rowData["COST_CENTRE"] = ytd["COST_CENTRE"].ToString();
                                rowData["EMP_NO"] = ytd["EMP_NO"].ToString();
                                rowData["EMP_NAME"] = ytd["EMP_NAME"].ToString();
                                rowData["PAYCODE"] = "9000-Additional Earned Wage";
                                rowData["SORT"] = "Additional Earned Wage";
                                rowData["AMOUNT"] = double.Parse(ytd["ACTUAL_AW_PAID"].ToString());
                                rowData["Allow_Code"] = "CPFAW_EN";

                                rowData["CYCLE"] = ytd["CYCLE"].ToString().Trim();
                                rowData["NATIONAL_CODE"] = ytd["NATIONAL_CODE"].ToString();

                                tblClone.Rows.Add(rowData);
                            }
                        }
                        
                    }
                }

                // Clone copies the columns but no rows, so the output table has the same schema,
                // including the MULTI columns when they exist.
                DataTable tblClone1 = tblClone.Clone();
                // Tables.Add below uses this name as the key; if the DataSet already holds a table
                // named sTableName it throws DuplicateNameException, outside any try block.
                tblClone1.TableName = sTableName;
                tblClone1.Clear();

                DbConn.dbDataSet.Tables.Add(tblClone1);

                // An empty filter selects every row, and the second argument sorts them by PAYCODE
                // as text, so the numeric prefixes set the order across all employees rather than
                // grouping by employee. String order matches numeric order only while each prefix
                // has four digits. ImportRow copies each row's values into the output table.
                DataRow[] drConvert = tblClone.Select("" , "PAYCODE");
                foreach (DataRow drC in drConvert)
                    tblClone1.ImportRow(drC);
                // The return value reports only whether the main Temp query opened; the rows
                // themselves are read through DbConn.dbDataSet.Tables[sTableName].
                return bChk;
            }

        }

    }
}
