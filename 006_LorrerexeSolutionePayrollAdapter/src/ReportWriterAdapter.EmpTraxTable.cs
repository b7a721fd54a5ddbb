/*
 * Builds and runs one SELECT over EMPLOYEE and whichever HR, leave, payroll and bank tables a
 * report-writer profile draws columns from, then folds the rows into the EMPTRAX and GTOTAL tables
 * of the shared DbConn data set. OpenEmpTraxTable reads the chosen columns from ColumnTable and
 * EmpColumnTable and adds a join for each table in use. It appends period, resignation, company,
 * session, user-value and date filters plus grouping and ordering; the class field iTrxFlag picks
 * one of two near-identical builders. Afterwards it fills code descriptions, merges or appends
 * rows into EMPTRAX and writes totals. Three helpers check the numbers, operators and column names
 * spliced into the SQL.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Lorrerex.WebUtil.Display;
using Lorrerex.PayrollScript;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using ObjectLayer;
using DataAccess;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Parameter roles as the body uses them: dtSQL rows give TableName, ColumnName and a
        /// UserSQL value list, and dtDateFromTo rows give TableName, ColumnName, DateFrom and
        /// DateTo. sGroupBy1–4 and sOrderBy1–4 hold either "1ST" to "4TH", meaning ColumnTable rows
        /// 0 to 3, or a TABLE.COLUMN reference. The query result is loaded under sTableName, while
        /// the later merge steps read EMPTABLE, EMPTRAX, ColumnTable and GTOTAL from
        /// DbConn.dbDataSet by name. Returns the load result described at the end of the method.
        /// </summary>
        public bool OpenEmpTraxTable(System.Data.DataTable dtSQL, System.Data.DataTable dtDateFromTo, ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName, string sGroupBy1, string sGroupBy2, string sGroupBy3, string sGroupBy4, string sOrderBy1, string sOrderBy2, string sOrderBy3, string sOrderBy4, string sRptType)
        {

            // ReportType defaults to "T". Only "F" and "T" change how periods are resolved below.
            // "F" combined with leave columns switches the EMPSERV, LEAV_TRX and HIRED_DATE
            // conditions to a period range.
            string sYEFlag = itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.ReportType) ? itemReportWriter.ReportType : "T";
            // PeriodFrom and PeriodTo fall back to the single Period value when they are empty, so
            // a one-period profile gives equal bounds. For example, Period 202403 gives 202403 to
            // 202403.
            string sPeriodFr = itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.PeriodFrom) ? itemReportWriter.PeriodFrom :itemReportWriter.Period;
            string sPeriodT = itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.PeriodTo) ? itemReportWriter.PeriodTo : itemReportWriter.Period;
            string sCycle = itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.Cycle) ? itemReportWriter.Cycle : "";

            // The first four ColumnTable rows define what the codes "1ST" to "4TH" mean in the
            // group-by and order-by parameters: row 0 supplies sColumn1 and sTable1, row 1
            // supplies sColumn2 and sTable2, and so on. A missing row leaves its pair empty, so
            // with only two rows "3RD" resolves to an empty column and table name.
            string sColumn1 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[0]["ColumnName"].ToString().Trim() : "";
            string sColumn2 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 1 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[1]["ColumnName"].ToString().Trim() : "";
            string sColumn3 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 2 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[2]["ColumnName"].ToString().Trim() : "";
            string sColumn4 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 3 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[3]["ColumnName"].ToString().Trim() : "";

            string sTable1 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[0]["TableName"].ToString().Trim() : "";
            string sTable2 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 1 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[1]["TableName"].ToString().Trim() : "";
            string sTable3 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 2 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[2]["TableName"].ToString().Trim() : "";
            string sTable4 = DbConn.dbDataSet.Tables["ColumnTable"] != null && DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 3 ? DbConn.dbDataSet.Tables["ColumnTable"].Rows[3]["TableName"].ToString().Trim() : "";

            // Session values read once here. sHideWages holds the wage-hiding mode; "Y" and "Q"
            // both lead to HideWage below. xQuery wraps the token's WQUERY text in an EMP_NO
            // subselect, or stays empty when WQUERY is blank. xQuery is only passed on to
            // HideWage.
            string sHideWages = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string xQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY)) ? "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY : "";
            // A value of "1" makes the EMP_PROS, EMPLOYMT and TERMINATION joins keep only each
            // employee's latest record up to the period month, instead of every record up to it.
            string prRetrieveLatestRecord = System.Web.HttpContext.Current.Session["ReportWriterRetrieveLatestRecord"] != null && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportWriterRetrieveLatestRecord"].ToString()) ? System.Web.HttpContext.Current.Session["ReportWriterRetrieveLatestRecord"].ToString().Trim() : "";

  
            // Collects extra EMP_PROS conditions built from filter rows. The text is appended
            // after the joins and ahead of the WHERE keyword, not inside WHERE.
            string sEmpProsQuery = "";
            string[] aField = new string[2];
            string sSQL1 = string.Empty;
            // Every column fragment appended to this text ends with a comma. The last comma is cut
            // off before FROM is added, so any new fragment must keep that trailing comma.
            string sSQL = "SELECT DISTINCT ";
            #region "Groupby"
            // Each non-empty group level adds a GBn value column and an empty GRPBYnDESCR column,
            // which is filled per row with a looked-up description after loading. "1ST" to "4TH"
            // take the matching ColumnTable column qualified by its table. Any other value takes
            // the profile's GroupbyN text once SqlColumnReference has accepted it. Example:
            // sGroupBy1 "2ND" with row 1 = EMPSERV.DEPARTMENT_CODE adds "EMPSERV.DEPARTMENT_CODE
            // AS GB1, '' AS GRPBY1DESCR ,".
            if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "1ST")
            {
                // Writing ColumnName changes the caller's profile object. When several levels use
                // ordinal codes, the last level processed decides the final value.
                itemReportWriter.ColumnName = sColumn1;
                sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB1, '' as GRPBY1DESCR ,";
            }
            else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "2ND")
            {
                itemReportWriter.ColumnName = sColumn2;
                sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB1, '' AS GRPBY1DESCR ,";
            }
            else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "3RD")
            {
                itemReportWriter.ColumnName = sColumn3;
                sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB1, '' AS GRPBY1DESCR ,";
            }
            else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "4TH")
            {
                itemReportWriter.ColumnName = sColumn4;
                sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB1, '' AS GRPBY1DESCR ,";
            }
            else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND")
            {
                // The SQL text comes from itemReportWriter.Groupby1, not from sGroupBy1; the
                // parameter only decides that this branch applies.
                sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby1) + " AS GB1, '' AS GRPBY1DESCR ,";
            }

            // Level 2 repeats the level-1 mapping with the GB2 and GRPBY2DESCR aliases. Levels 3
            // and 4 below do the same with their own aliases.
            if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "1ST")
            {
                itemReportWriter.ColumnName = sColumn1;
                sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB2, '' AS GRPBY2DESCR ,";
            }
            else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "2ND")
            {
                itemReportWriter.ColumnName = sColumn2;
                sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB2, '' AS GRPBY2DESCR ,";
            }
            else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "3RD")
            {
                itemReportWriter.ColumnName = sColumn3;
                sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB2, '' AS GRPBY2DESCR ,";
            }
            else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "4TH")
            {
                itemReportWriter.ColumnName = sColumn4;
                sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB2, '' AS GRPBY2DESCR ,";
            }
            else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() != "1ST" && sGroupBy2.Trim() != "2ND")
            {
                sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby2) + " AS GB2, '' AS GRPBY2DESCR ,";
            }

            if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "1ST")
            {
                itemReportWriter.ColumnName = sColumn1;
                sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB3, '' as GRPBY3DESCR ,";
            }
            else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "2ND")
            {
                itemReportWriter.ColumnName = sColumn2;
                sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB3, '' as GRPBY3DESCR ,";
            }
            else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "3RD")
            {
                itemReportWriter.ColumnName = sColumn3;
                sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB3, '' as GRPBY3DESCR ,";
            }
            else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "4TH")
            {
                itemReportWriter.ColumnName = sColumn4;
                sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB3, '' as GRPBY3DESCR ,";
            }
            else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() != "1ST" && sGroupBy3.Trim() != "2ND")
            {
                sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby3) + " AS GB3, '' AS GRPBY3DESCR ,";
            }

            if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "1ST")
            {
                itemReportWriter.ColumnName = sColumn1;
                sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB4, '' as GRPBY4DESCR ,";
            }
            else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "2ND")
            {
                itemReportWriter.ColumnName = sColumn2;
                sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB4, '' as GRPBY4DESCR ,";
            }
            else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "3RD")
            {
                itemReportWriter.ColumnName = sColumn3;
                sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB4, '' as GRPBY4DESCR ,";
            }
            else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "4TH")
            {
                itemReportWriter.ColumnName = sColumn4;
                sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB4, '' as GRPBY4DESCR ,";
            }
            else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() != "1ST" && sGroupBy4.Trim() != "2ND")
            {
                sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby4) + " AS GB4, '' AS GRPBY4DESCR ,";
            }
            #endregion

            // One counter per optional table. The per-column pass increments them. Any counter
            // above zero adds that table's join and, for most detail tables, a WHERE test that can
            // require a matching row.
            int empProject = 0;
            int empEmployment = 0;
            int empProvidentFund = 0;
            int empAllow = 0;
            int empFamily = 0;
            int empAssets = 0;
            int empAccident = 0;
            int empBenefit = 0;
            int empInsuran = 0;
            int empLoans = 0;
            int empMedical = 0;
            int empMedInfo = 0;
            int empMember = 0;
            int empNSMAN = 0;
            int empSkills = 0;
            int empAppr = 0;
            int empActivity = 0;
            int empJobEval = 0;
            int empShare = 0;
            int empVaccination = 0;
            int empHRAttachment = 0;
            int empLeavtrx = 0;
            int empTraining = 0;
            int empEducate = 0;
            int empDisc = 0;
            int empAchieve = 0;
            int empPayItemMy = 0;
            int empTermination = 0;
            int empJobHis = 0;
            int empLeave = 0;
            int empLeavTx = 0;
            int empApproval = 0;
            int empBank = 0;
            // The EmpColumnTable rows read below drive the select list, the join counters and the
            // EMP_PROS filters. Each row carries TableName, ColumnName, ColumnDescr, FieldType,
            // ColumnMFlag, CodeFlag, OperateFlag and FieldValue.
            OpenReportDetailTable(ref DbConn, false, itemReportWriter, "EmpColumnTable");
            // IDX records a row's position among rows that share a column name. Rows without
            // duplicates keep it empty. The suffix-stripping steps in the builders and in the
            // description pass read it back.
            DbConn.dbDataSet.Tables["EmpColumnTable"].Columns.Add("IDX", typeof(int));
            // Makes the aliases of repeated columns distinct. All rows naming the same column,
            // bracketed or not, are fetched in ColumnMFlag then FieldId order. A row whose
            // ColumnMFlag is "0" keeps its name, and the others get their position appended.
            // Example: three SALARY rows with flags 0, 1 and 1 become SALARY (IDX 1), SALARY2 (IDX
            // 2) and SALARY3 (IDX 3). Renamed rows then match only themselves, so revisiting them
            // later in this loop changes nothing.
            foreach (DataRow dr in DbConn.dbDataSet.Tables["EmpColumnTable"].Rows)
            {
                int currentCount = 1;

                // Brackets are stripped before comparing, so SALARY and [SALARY] count as the same
                // column. The filter tests both spellings.
                DataRow[] drEmpNo = DbConn.dbDataSet.Tables["EmpColumnTable"].Select(
                    "COLUMNNAME = '" + dr["COLUMNNAME"].ToString().Trim().Replace("[", "").Replace("]", "") + "' OR COLUMNNAME = '[" + dr["COLUMNNAME"].ToString().Trim().Replace("[", "").Replace("]", "") + "]'", "ColumnMFlag,FieldId");
                if (drEmpNo.Length > 1)
                {
                    foreach (DataRow dr2 in drEmpNo)
                    {
                        bool bBracketsExist = dr2["COLUMNNAME"].ToString().Contains("[");
                        string sColumnNameParse = dr2["COLUMNNAME"].ToString().Replace("[", "").Replace("]", "");
                        // A bracketed name keeps its brackets around the numbered form, for
                        // example [BASIC PAY] becomes [BASIC PAY2].
                        if (dr2["ColumnMFlag"].ToString().Trim() == "0") dr2["COLUMNNAME"] = bBracketsExist ? "[" + sColumnNameParse + "]" : sColumnNameParse ;
                        else dr2["COLUMNNAME"] = bBracketsExist ? "[" + sColumnNameParse + currentCount + "]" : sColumnNameParse + currentCount;
                        dr2["IDX"] = currentCount;
                        currentCount++;
                    }
                }
            }
            #region "Select fields"
            // sPeriodFrom, sPeriodTo and sPeriodTein start as the raw profile values. "F" replaces
            // them with the PeriodStart, PeriodEnd and GetCycleIn results computed from
            // ColumnTable. "T" keeps the raw values, and any other report type also keeps them
            // because neither block runs.
            string sPeriodFrom = sPeriodFr;
            string sPeriodTo = sPeriodT;
            string sPeriodTein = sCycle;
            if (sYEFlag == "F")
            {

                sPeriodFrom = PeriodStart(DbConn.dbDataSet.Tables["ColumnTable"], itemReportWriter.PeriodFrom);
                sPeriodTo = PeriodEnd(DbConn.dbDataSet.Tables["ColumnTable"], itemReportWriter.PeriodTo);
                sPeriodTein = GetCycleIn(DbConn.dbDataSet.Tables["ColumnTable"], itemReportWriter.Cycle);
            }
            if (sYEFlag == "T")
            {
                if (sPeriodFr != "" && sPeriodT != "")
                {
                    sPeriodFrom = sPeriodFr;
                    sPeriodTo = sPeriodT;
                }
                sPeriodTein = sCycle;
            }

            // True when a selected column is the employee key (EMP_CODE, EMPCODE or EMP_NO) of
            // EMPLOYEE or one of the listed core tables. When false, each joined detail table gets
            // an IS NOT NULL test in WHERE, so only employees with a matching detail row are
            // returned.
            bool IsEmpTable = false;
            DataRow[] empDrs = DbConn.dbDataSet.Tables["EmpColumnTable"].Select("COLUMNNAME IN ('EMP_CODE','EMPCODE','EMP_NO') AND TABLENAME IN ('EMPLOYEE','P_HTRX','EMPMISC','EMPLOYMT','EMPSERV','EMP_ALW','EMP_PROS','LEAV_TRX','EMP_PAYITEM_MY','TERMINATION','EMPLEAVE','EMP_LVTX','CFG_APPROVAL_VIEW')");
            if (empDrs.Count() > 0)
            {
                IsEmpTable = true;
            }
            bool IsAllowInc = false;
            // True when the EMP_ALW employee key column is selected; the NOT IN list cannot
            // exclude a row already fixed to TABLENAME 'EMP_ALW'. When set, a matching EMP_ALW row
            // becomes required in WHERE.
            DataRow[] empAllowDrs = DbConn.dbDataSet.Tables["EmpColumnTable"].Select("COLUMNNAME IN ('EMP_CODE','EMPCODE','EMP_NO') AND TABLENAME = 'EMP_ALW'  AND TABLENAME NOT IN ('EMPLOYEE','P_HTRX','EMPMISC','EMPLOYMT','EMPSERV','EMP_PROS','LEAV_TRX','EMP_PAYITEM_MY','TERMINATION','EMPLEAVE','EMP_LVTX','CFG_APPROVAL_VIEW')");
            if (empAllowDrs.Count() > 0)
            {
                IsAllowInc = true;
            }
            bool IsTerminInc = false;
            // The same test for the TERMINATION key. When set, the WHERE clause requires a
            // TERMINATION row.
            DataRow[] empTermDrs = DbConn.dbDataSet.Tables["EmpColumnTable"].Select("COLUMNNAME IN ('EMP_CODE','EMPCODE','EMP_NO') AND TABLENAME ='TERMINATION' AND TABLENAME NOT IN ('EMPLOYEE','P_HTRX','EMPMISC','EMPLOYMT','EMPSERV','EMP_ALW','EMP_PROS','LEAV_TRX','EMP_PAYITEM_MY','EMPLEAVE','EMP_LVTX','CFG_APPROVAL_VIEW')");
            if (empTermDrs.Count() > 0)
            {
                IsTerminInc = true;
            }
            bool IsEmp_LVTXInc = false;
            // The same test for the EMP_LVTX key. When set, the WHERE clause requires an EMP_LVTX
            // row.
            DataRow[] empEmp_LVTXDrs = DbConn.dbDataSet.Tables["EmpColumnTable"].Select("COLUMNNAME IN ('EMP_CODE','EMPCODE','EMP_NO') AND TABLENAME ='EMP_LVTX' AND TABLENAME NOT IN ('EMPLOYEE','P_HTRX','EMPMISC','EMPLOYMT','EMPSERV','EMP_ALW','EMP_PROS','LEAV_TRX','EMP_PAYITEM_MY','TERMINATION','EMPLEAVE','CFG_APPROVAL_VIEW') ");
            if (empEmp_LVTXDrs.Count() > 0)
            {
                IsEmp_LVTXInc = true;
            }
            // iTrxFlag, a class field, chooses between this builder (1) and the one after it (0).
            // With any other value, sSQL keeps only the SELECT DISTINCT and group columns built
            // above.
            if (iTrxFlag == 1)
            {
                int empLICode = 0;
                // Single pass over the selected columns. It counts each row's table for the join
                // decisions and appends the row's select expression under its possibly numbered
                // alias.
                for (int i = 0; i < DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count; i++)
                {
                    DataRow drLoop = DbConn.dbDataSet.Tables["EmpColumnTable"].Rows[i];
                    string strColumnName = drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    bool bBracketsExistForLoop = drLoop["ColumnName"].ToString().Trim().Contains("[");
                    // Recovers the real column from a numbered alias by cutting the suffix added
                    // earlier: one character for IDX 1–9 and two for 10 and above. Example:
                    // SALARY12 with IDX 12 gives SALARY, and [BASIC PAY2] gives [BASIC PAY]. The
                    // alias keeps its suffix, so each duplicate gets its own result column. A row
                    // with a non-zero ColumnMFlag is expected to carry an IDX, that is, to share
                    // its name with another row.
                    if (drLoop["ColumnMFlag"].ToString().Trim() != "0")
                    {
                        int k = Convert.ToInt32(drLoop["IDX"].ToString().Trim());
                        if (k > 9)
                            strColumnName = bBracketsExistForLoop ? "[" + strColumnName.Substring(0, strColumnName.Length - 2) + "]" : strColumnName.Substring(0, strColumnName.Length - 2);
                        else
                            strColumnName = bBracketsExistForLoop ? "[" + strColumnName.Substring(0, strColumnName.Length - 1) + "]" : strColumnName.Substring(0, strColumnName.Length - 1);
                    }
                    else
                        strColumnName = bBracketsExistForLoop ? "[" + strColumnName + "]" : strColumnName;
                    #region "EMP_ALW Table"
                    // The chain counts each row for at most one table. EMPLOYEE rows count only
                    // when their description is one of the four bank fields, which later adds the
                    // EMP_BNK join. EMP_LVTX and EMPENT share one counter because they are joined
                    // together.
                    if (drLoop["TABLENAME"] != null)
                    {
                        if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_ALW")
                        {
                            empAllow++;
                        }
                       
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYMT")
                        {
                            empEmployment++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS")
                        {
                            empProvidentFund++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "FAMILY")
                        {
                            empFamily++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ASSETS")
                        {
                            empAssets++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACCIDENT")
                        {
                            empAccident++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "BENEFIT")
                        {
                            empBenefit++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "INSURAN")
                        {
                            empInsuran++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "LOANS")
                        {
                            empLoans++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEDICAL")
                        {
                            empMedical++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEDINFO")
                        {
                            empMedInfo++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEMBER")
                        {
                            empMember++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "SKILLS")
                        {
                            empSkills++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "APPR")
                        {
                            empAppr++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "NSMAN")
                        {
                            empNSMAN++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACTIVITY")
                        {
                            empActivity++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "JOB_EVAL")
                        {
                            empJobEval++;
                        }
                         else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "PROJECT")
                        {
                            empProject++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "SHARE")
                        {
                            empShare++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "VACCINATION")
                        {
                            empVaccination++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "HR_ATTACHMENT")
                        {
                            empHRAttachment++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX")
                        {
                            empLeavtrx++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "TRAINING")
                        {
                            empTraining++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EDUCATE")
                        {
                            empEducate++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "DISC")
                        {
                            empDisc++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE")
                        {
                            empAchieve++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY")
                        {
                            empPayItemMy++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "TERMINATION")
                        {
                            empTermination++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "JOB_HIS")
                        {
                            empJobHis++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLEAVE")
                        {
                            empLeave++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && (drLoop["TABLENAME"].ToString().Trim() == "EMP_LVTX" || drLoop["TABLENAME"].ToString().Trim() == "EMPENT"))
                        {
                            empLeavTx++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "CFG_APPROVAL_VIEW")
                        {
                            empApproval++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ID" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ACCOUNT NO" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK BRANCH" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME"))
                        {
                            empBank++;
                        }

                    }
                    #endregion

                    // Tracks whether EMP_PASS_CANCEL is already selected. When it is not, and
                    // group levels 1 and 2 are empty, it is added after the list so it never
                    // appears twice.
                    if (drLoop["TABLENAME"] != null && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && drLoop["COLUMNNAME"] != null && drLoop["COLUMNNAME"].ToString().Trim() == "EMP_PASS_CANCEL")
                    {
                        empLICode++;
                    }

                    // Columns not read straight from a joined table become correlated subqueries:
                    // the EMG_ fields read Addresses, COUNTRY reads the default address and
                    // BANKNAME reads BANKMASTER. Because this is the first branch of the chain,
                    // these columns skip the generic table handling further down.
                    if (strColumnName == "EMG_MOBILENUMBER" || strColumnName == "EMG_MOBILENUMBER2"
                        || strColumnName == "EMG_EMAIL" || strColumnName == "EMG_EMAIL2"
                        || strColumnName == "EMG_CONTACTRELATIONSHIP" || strColumnName == "EMG_CONTACTRELATIONSHIP2"
                        || strColumnName == "EMG_EMERGENCYCONTACT" || strColumnName == "EMG_EMERGENCYCONTACT2"
                        || strColumnName == "EMG_OFFICEPHONE" || strColumnName == "EMG_OFFICEPHONE2"
                        || strColumnName == "EMG_PHONENUMBER" || strColumnName == "EMG_PHONENUMBER2"
                        || (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && strColumnName == "COUNTRY")
                        || (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "DEFAULT BANK NAME")
                        || (drLoop["TableName"].ToString().Trim() == "EMPLOYEE" && strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME"))
                    {
                        // The CASE compares the literal column name inside SQL, so names without
                        // the 2 suffix read AddressType '4' and the 2 variants read '5'. Example:
                        // EMG_MOBILENUMBER2 yields CASE WHEN
                        // 'EMG_MOBILENUMBER2'='EMG_MOBILENUMBER' THEN '4' ELSE '5' END, which is
                        // '5'.
                        if (strColumnName == "EMG_MOBILENUMBER" || strColumnName == "EMG_MOBILENUMBER2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(MobileNumber,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_MOBILENUMBER' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                        // Same pattern for e-mail: EMG_EMAIL reads address type 4 and EMG_EMAIL2
                        // reads type 5. The contact, office phone and phone fields below follow it
                        // too.
                        if (strColumnName == "EMG_EMAIL" || strColumnName == "EMG_EMAIL2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(Email,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_EMAIL' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";


                        if (strColumnName == "EMG_CONTACTRELATIONSHIP" || strColumnName == "EMG_CONTACTRELATIONSHIP2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(CONTACTRELATIONSHIP,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_CONTACTRELATIONSHIP' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";


                        if (strColumnName == "EMG_EMERGENCYCONTACT" || strColumnName == "EMG_EMERGENCYCONTACT2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(EMERGENCYCONTACT,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_EMERGENCYCONTACT' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                        if (strColumnName == "EMG_OFFICEPHONE" || strColumnName == "EMG_OFFICEPHONE2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(OFFICEPHONE,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_OFFICEPHONE' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                        if (strColumnName == "EMG_PHONENUMBER" || strColumnName == "EMG_PHONENUMBER2")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(PHONENUMBER,'')
FROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO 
AND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_PHONENUMBER' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                        // TOP 1 with ISDEFAULT='T' keeps the scalar subquery to one row even if an
                        // employee has several default addresses.
                        if (strColumnName == "COUNTRY")
                            sSQL += "(SELECT TOP 1 ISNULL(COUNTRY,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND ISDEFAULT='T' \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                        // 'DEFAULT BANK NAME' looks up the bank named by EMPLOYEE.BANK_ID and
                        // BANK_BRANCH_CODE.
                        if (strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "DEFAULT BANK NAME")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(BANKNAME,'')
FROM BANKMASTER WHERE BANKMASTER.BANK_ID=EMPLOYEE.BANK_ID 
AND BANKMASTER.BANK_BRANCH=EMPLOYEE.BANK_BRANCH_CODE 
) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "],";

                        // 'BANK NAME' uses the EMP_BNK row instead, so it depends on the EMP_BNK
                        // join that the empBank count adds.
                        if (strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME")
                            sSQL +=
                                @"(SELECT DISTINCT ISNULL(BANKNAME,'')
FROM BANKMASTER WHERE BANKMASTER.BANK_ID=EMP_BNK.BANK_ID 
AND BANKMASTER.BANK_BRANCH=EMP_BNK.BANK_BRANCH 
) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "],";

                    }
                    else if (strColumnName == "LAST_PAYMENT_DATE" && drLoop["TableName"].ToString().Trim() == "TERMINATION")
                    {
                        // Style 103 in SQL Server's CONVERT renders the date as dd/mm/yyyy text;
                        // for example 2024-03-31 becomes 31/03/2024. The other DATETIME columns in
                        // this builder use the same style.
                        sSQL += @"Convert(varchar(12),TERMINATION.LAST_PAYMENT_DATE,103) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    #region "EMPLOYEE Table "

                    else if (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ID" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ACCOUNT NO" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK BRANCH"))
                    {
                        // Bank ID, account number and branch labelled on EMPLOYEE are read from
                        // EMP_BNK instead. The matching empBank count makes sure that join is
                        // present.
                        if (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ID")
                            sSQL +=
                                @"EMP_BNK.BANK_ID  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ACCOUNT NO")
                            sSQL +=
                                @"EMP_BNK.BANK_AC_NO  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK BRANCH")
                            sSQL +=
                                @"EMP_BNK.BANK_BRANCH  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    #endregion

                    else if (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" ||
                    drLoop["TABLENAME"].ToString().Trim() == "EMPMISC" ||
                    drLoop["TABLENAME"].ToString().Trim() == "EMPLOYMT" || drLoop["TABLENAME"].ToString().Trim() == "EMPSERV" ||
                     drLoop["TABLENAME"].ToString().Trim() == "EMP_ALW" || drLoop["TABLENAME"].ToString().Trim() == "FAMILY" || drLoop["TABLENAME"].ToString().Trim() == "ASSETS" || drLoop["TABLENAME"].ToString().Trim() == "ACCIDENT" || drLoop["TABLENAME"].ToString().Trim() == "BENEFIT"
                     || drLoop["TABLENAME"].ToString().Trim() == "INSURAN" || drLoop["TABLENAME"].ToString().Trim() == "LOANS" || drLoop["TABLENAME"].ToString().Trim() == "MEDICAL" || drLoop["TABLENAME"].ToString().Trim() == "MEDINFO"
                     || drLoop["TABLENAME"].ToString().Trim() == "MEMBER" || drLoop["TABLENAME"].ToString().Trim() == "NSMAN" || drLoop["TABLENAME"].ToString().Trim() == "SKILLS" || drLoop["TABLENAME"].ToString().Trim() == "APPR"
                     || drLoop["TABLENAME"].ToString().Trim() == "ACTIVITY" || drLoop["TABLENAME"].ToString().Trim() == "JOB_EVAL" || drLoop["TABLENAME"].ToString().Trim() == "SHARE" || drLoop["TABLENAME"].ToString().Trim() == "VACCINATION"
                     || drLoop["TABLENAME"].ToString().Trim() == "HR_ATTACHMENT" || drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" || drLoop["TABLENAME"].ToString().Trim() == "JOB_HIS" || drLoop["TABLENAME"].ToString().Trim() == "EMPLEAVE")
                    {
                        // Generic columns of the core and detail tables. Float, double, decimal,
                        // single, real and varbinary types pass through DecryptColumn with the
                        // table name, and all others pass through DatetimeFormat with their
                        // FIELDTYPE. Spaces in the alias become underscores, so 'BASIC PAY' is
                        // selected as [BASIC_PAY]. The totals step normalises ColumnTable names
                        // the same way to find these columns.
                        if (drLoop["FIELDTYPE"] != null && !string.IsNullOrEmpty(drLoop["FIELDTYPE"].ToString())
                                && (drLoop["FIELDTYPE"] != null && (drLoop["FIELDTYPE"].ToString().ToUpper().Contains("FLOAT") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("DOUBLE")
                                || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("DECIMAL") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("SINGLE") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("VARBINARY")))
                                || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("REAL"))
                            sSQL += DecryptColumn(drLoop["TABLENAME"].ToString().Trim() + ".[" + strColumnName + "]", drLoop["TABLENAME"].ToString().Trim()) + "  [" + drLoop["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL += DatetimeFormat(drLoop["TABLENAME"].ToString().Trim() + ".[" + strColumnName + "]", drLoop["FIELDTYPE"].ToString()) + "  [" + drLoop["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #region "EMP_PROS Table "
                    // EMP_PROS rows with an OperateFlag add conditions to sEmpProsQuery. "B" means
                    // between, with FieldValue holding 'low|high'. Character types are quoted with
                    // single quotes doubled, and other types go through SqlNumber. Example:
                    // OperateFlag B and FieldValue '1000|2000' on a numeric column give " and
                    // EMP_PROS.X between 1000 and 2000". DATETIME rows are handled by the next
                    // block.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" && drLoop["OperateFlag"].ToString().Trim() != ""
                        && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        if (drLoop["OperateFlag"].ToString().Trim() == "B" && ((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || drLoop["FIELDTYPE"].ToString() == "NCHAR"))
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between '" + aField[0].Replace("'", "''") + "' and '" + aField[1].Replace("'", "''") + "' ";
                        }
                        if (drLoop["OperateFlag"].ToString().Trim() == "B" && !((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "NCHAR")))
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between " + SqlNumber(aField[0]) + " and " + SqlNumber(aField[1]);
                        }

                        // Any other operator must pass SqlCompareOperator before use. Example:
                        // '>=' with '1500' on a numeric column gives " and EMP_PROS.X >=1500", and
                        // on a VARCHAR column gives ">='1500' " with the value quoted.
                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && ((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || drLoop["FIELDTYPE"].ToString() == "NCHAR"))
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + "'" + drLoop["FieldValue"].ToString().Trim().Replace("'", "''") + "' ";
                        }
                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && !((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "NCHAR")))
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + SqlNumber(drLoop["FieldValue"].ToString());
                        }

                        // FIELDTYPE 'LIKE' wraps the value in % wildcards for a contains-match,
                        // with quotes doubled.
                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && drLoop["FIELDTYPE"].ToString() == "LIKE")
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " like '%" + drLoop["FieldValue"].ToString().Trim().Replace("'", "''") + "%'";
                        }
                    }

                    // Date filters parse FieldValue with Convert.ToDateTime under the current
                    // culture and emit yyyy-MM-dd literals. "B" splits 'from|to' as above.
                    // Example: '01/01/2024|31/12/2024' in a day-first culture gives between
                    // '2024-01-01' and '2024-12-31'.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" && drLoop["OperateFlag"].ToString().Trim() != ""
                        && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        if (drLoop["OperateFlag"].ToString().Trim() == "B")
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between '" + Convert.ToDateTime(aField[0]).ToString("yyyy-MM-dd") + "' and '" + Convert.ToDateTime(aField[1]).ToString("yyyy-MM-dd") + "' ";
                        }
                        else
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + " '" + Convert.ToDateTime(drLoop["FieldValue"].ToString()).ToString("yyyy-MM-dd") + "' ";
                        }
                    }

                    #endregion

                    #region "LEAV_TRX Table "
                    // LEAV_TRX columns: non-date values are selected as stored, and DATETIME ones
                    // as dd/mm/yyyy text. TRAINING, DISC, ACHIEVE and EMP_PAYITEM_MY below follow
                    // the same two-way split.
                    if (drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "LEAV_TRX." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), LEAV_TRX." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "TRAINING Table "
                    if (drLoop["TABLENAME"].ToString().Trim() == "TRAINING" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "TRAINING." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "TRAINING" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), TRAINING." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "EDUCATE Table "
                    // TEXT columns are converted to varchar(MAX) because SQL Server cannot apply
                    // SELECT DISTINCT to the legacy text type. PROJECT below does the same.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EDUCATE" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        if (drLoop["FIELDTYPE"].ToString().Trim() == "TEXT")
                            sSQL = sSQL + "Convert(varchar(MAX), EDUCATE." + strColumnName + ") [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL = sSQL + "EDUCATE." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";

                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "EDUCATE" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), EDUCATE." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "DISC Table"
                    if (drLoop["TABLENAME"].ToString().Trim() == "DISC" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "DISC." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "DISC" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), DISC." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "ACHIEVE Table"
                    if (drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "ACHIEVE." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), ACHIEVE." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "EMP_PAYITEM_MY Table"
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "EMP_PAYITEM_MY." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), EMP_PAYITEM_MY." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "TERMINATION Table"
                    if (drLoop["TABLENAME"].ToString().Trim() == "TERMINATION" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME"
                        && drLoop["FIELDTYPE"].ToString().Trim() != "DATE")
                    {
                        sSQL = sSQL + "TERMINATION." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // LAST_PAYMENT_DATE is left out here because the branch near the top of the
                    // loop has already formatted it.
                    if (drLoop["TABLENAME"].ToString().Trim() == "TERMINATION" && strColumnName != "LAST_PAYMENT_DATE" && (drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME"
                        || drLoop["FIELDTYPE"].ToString().Trim() == "DATE"))
                    {
                        sSQL = sSQL + "Convert(varchar(12), TERMINATION." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    #endregion

                    #region "EMP_LVTX Table"
                    // EMP_LVTX and EMPENT columns: the FULL column is read from EMPENT. DESC is
                    // read from EMP_LVTX in brackets because DESC is a reserved word in SQL. Other
                    // names are read from EMP_LVTX unbracketed.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_LVTX" || drLoop["TABLENAME"].ToString().Trim() == "EMPENT")
                    {
                        if (drLoop["ColumnName"].ToString().Trim() == "FULL")
                        {
                            sSQL = sSQL + "EMPENT.[" + strColumnName + "]  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        }
                        else if (drLoop["ColumnName"].ToString().Trim() == "DESC")
                        {
                            sSQL = sSQL + "EMP_LVTX.[" + strColumnName + "]  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        }
                        else
                        {
                            sSQL = sSQL + "EMP_LVTX." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        }
                    }

                    #endregion

                    #region "CFG_APPROVAL_VIEW"
                    // The view column is named by the alias text itself with brackets removed,
                    // rather than by strColumnName.
                    if (drLoop["TABLENAME"].ToString().Trim() == "CFG_APPROVAL_VIEW")
                    {
                        sSQL = sSQL + "CFG_APPROVAL_VIEW. [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    #endregion

                    #region "EMP_PROJECT Table"
                    if (drLoop["TABLENAME"].ToString().Trim() == "PROJECT")
                    {
                        if (drLoop["FIELDTYPE"].ToString().Trim() == "TEXT")
                            sSQL = sSQL + "Convert(varchar(MAX), PROJECT." + strColumnName + ") [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL = sSQL + "PROJECT." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    #endregion
                }

                // Drops the trailing comma. If no column was appended, the text is "SELECT
                // DISTINCT", and adding EMP_PASS_CANCEL then yields "SELECT DISTINCT,
                // EMPLOYEE.EMP_PASS_CANCEL ". The check that follows replaces that with a valid
                // list of EMP_NO and EMP_PASS_CANCEL.
                sSQL = sSQL.Substring(0, sSQL.Length - 1);
                if (empLICode == 0 && string.IsNullOrEmpty(sGroupBy1) && string.IsNullOrEmpty(sGroupBy2))
                    sSQL = sSQL + ", EMPLOYEE.EMP_PASS_CANCEL ";
                if (sSQL == "SELECT DISTINCT, EMPLOYEE.EMP_PASS_CANCEL ")
                    sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_PASS_CANCEL ";
                // dLastMonth is the period in yyyyMM form: the login token's Period, or the
                // current month when that is missing. dLastMonthExplicit inserts a dash, so 202403
                // gives 2024-03. That form compares directly with CONVERT(VARCHAR(7), date, 126),
                // which yields the yyyy-mm prefix of an ISO date.
                string dLastMonth = string.Empty;
                string dLastMonthExplicit = string.Empty;

                if (System.Web.HttpContext.Current.Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period))
                {
                    dLastMonth = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                    dLastMonthExplicit = dLastMonth.Substring(0, 4) + "-" + dLastMonth.Substring(4, 2);
                }
                else
                {
                    // The month is zero-padded so the string stays six characters; March 2024
                    // gives 202403. The Substring calls rely on that length.
                    dLastMonth = DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0');
                    dLastMonthExplicit = dLastMonth.Substring(0, 4) + "-" + dLastMonth.Substring(4, 2);
                }

                // An IncludeResign list other than exactly "CM" joins EMPSERV with LEFT OUTER,
                // keeping employees without a service row for the period. An empty list or "CM"
                // uses INNER and drops them. For report type "F" with leave columns, the join
                // spans sPeriodFrom to sPeriodTo, for example 202401 to 202403; otherwise it
                // matches dLastMonth only.
                if (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.IncludeResign) && itemReportWriter.IncludeResign != "CM")
                {
                    if (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0))
                    {
                        sSQL += " FROM EMPLOYEE LEFT OUTER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD >='" + sPeriodFrom + "' AND EMPSERV.PERIOD <='" + sPeriodTo + "' \r\n LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    }
                    else
                    {
                        sSQL += " FROM EMPLOYEE LEFT OUTER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + dLastMonth + "' LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    }
                }
                else
                {
                    if (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0))
                    {
                        sSQL += " FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD >='" + sPeriodFrom + "' AND EMPSERV.PERIOD <='" + sPeriodTo + "' \r\n LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    }
                    else
                    {
                        sSQL += " FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + dLastMonth + "' LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    }
                }


                // With the latest-record flag, the subquery keeps the single CAREERID with the
                // newest PAY_EFFECTIVE_DATE on or before the period month, with ties going to the
                // highest CAREERID. Otherwise every career record effective by then is joined, so
                // an employee can appear once per record. Example: records effective 2023-11 and
                // 2024-02 with period 2024-03 give one row with the flag and two without it.
                if (empProvidentFund > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_PROS ON EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO AND EMP_PROS.CAREERID IN (SELECT TOP 1 EMP_PROS.CAREERID FROM EMP_PROS WHERE CONVERT(VARCHAR(7), EMP_PROS.PAY_EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO ORDER BY EMP_PROS.PAY_EFFECTIVE_DATE DESC, EMP_PROS.CAREERID DESC) ";
                    else
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_PROS ON EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO AND EMP_PROS.CAREERID IN (SELECT EMP_PROS.CAREERID FROM EMP_PROS WHERE CONVERT(VARCHAR(7), EMP_PROS.PAY_EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO) ";
                }
                // Detail tables are joined LEFT OUTER on the employee key, whose column name
                // varies by table (EMP_CODE, EMP_NO or EMPCODE). The IS NOT NULL part of each ON
                // clause only filters the detail side. Requiring a match is done in WHERE when
                // IsEmpTable is false.
                if (empFamily > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN FAMILY ON EMPLOYEE.EMP_NO=FAMILY.EMP_CODE  AND FAMILY.EMP_CODE IS NOT NULL ";
                }
                if (empAssets > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ASSETS ON EMPLOYEE.EMP_NO=ASSETS.EMP_CODE AND ASSETS.EMP_CODE IS NOT NULL ";
                }
                if (empAccident > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACCIDENT ON EMPLOYEE.EMP_NO=ACCIDENT.EMP_CODE AND ACCIDENT.EMP_CODE IS NOT NULL ";
                }
                if (empBenefit > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN BENEFIT ON EMPLOYEE.EMP_NO=BENEFIT.EMP_CODE AND BENEFIT.EMP_CODE IS NOT NULL ";
                }
                if (empInsuran > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN INSURAN ON EMPLOYEE.EMP_NO=INSURAN.EMP_CODE AND INSURAN.EMP_CODE IS NOT NULL ";
                }
                if (empLoans > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN LOANS ON EMPLOYEE.EMP_NO=LOANS.EMP_NO AND LOANS.EMP_NO IS NOT NULL ";
                }
                if (empMedical > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEDICAL ON EMPLOYEE.EMP_NO=MEDICAL.EMPCODE AND MEDICAL.EMPCODE IS NOT NULL ";
                }
                if (empMedInfo > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEDINFO ON EMPLOYEE.EMP_NO=MEDINFO.EMP_NO AND MEDINFO.EMP_NO IS NOT NULL ";
                }
                if (empMember > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEMBER ON EMPLOYEE.EMP_NO=MEMBER.EMP_NO AND MEMBER.EMP_NO IS NOT NULL ";
                }
                if (empSkills > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN SKILLS ON EMPLOYEE.EMP_NO=SKILLS.EMP_CODE AND SKILLS.EMP_CODE IS NOT NULL ";
                }
                if (empAppr > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN APPR ON EMPLOYEE.EMP_NO=APPR.EMP_CODE AND APPR.EMP_CODE IS NOT NULL ";
                }
                if (empNSMAN > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN NSMAN ON EMPLOYEE.EMP_NO=NSMAN.EMP_CODE AND NSMAN.EMP_CODE IS NOT NULL ";
                }
                if (empActivity > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACTIVITY ON EMPLOYEE.EMP_NO=ACTIVITY.EMP_CODE AND ACTIVITY.EMP_CODE IS NOT NULL ";
                }
                // EMP_ALW has no IS NOT NULL test in its join. A match is required only when
                // IsAllowInc is set.
                if (empAllow > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_ALW ON EMPLOYEE.EMP_NO=EMP_ALW.EMP_NO  ";
                }
                if (empJobEval > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN JOB_EVAL ON EMPLOYEE.EMP_NO=JOB_EVAL.EMP_CODE AND JOB_EVAL.EMP_CODE IS NOT NULL ";
                }
                if (empProject > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN PROJECT ON EMPLOYEE.EMP_NO=PROJECT.EMP_CODE AND PROJECT.EMP_CODE IS NOT NULL ";
                }
                if (empShare > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN SHARE ON EMPLOYEE.EMP_NO=SHARE.EMP_CODE AND SHARE.EMP_CODE IS NOT NULL ";
                }
                if (empVaccination > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN VACCINATION ON EMPLOYEE.EMP_NO=VACCINATION.EMP_NO AND VACCINATION.EMP_NO IS NOT NULL ";
                }
                if (empHRAttachment > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN HR_ATTACHMENT ON EMPLOYEE.EMP_NO=HR_ATTACHMENT.EMP_NO AND HR_ATTACHMENT.EMP_NO IS NOT NULL ";
                }
                // EMPLOYMT uses the same latest-record rule as EMP_PROS, ordering by
                // EFFECTIVE_DATE and then ID, and comparing the yyyy-MM form of EFFECTIVE_DATE.
                if (empEmployment > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN EMPLOYMT ON EMPLOYEE.EMP_NO=EMPLOYMT.EMP_NO AND EMPLOYMT.ID IN (SELECT TOP 1 EMPLOYMT.ID FROM EMPLOYMT WHERE CONVERT(VARCHAR(7), EMPLOYMT.EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO ORDER BY EMPLOYMT.EFFECTIVE_DATE DESC, EMPLOYMT.ID DESC) ";
                    else
                        sSQL = sSQL + "LEFT OUTER JOIN EMPLOYMT ON EMPLOYEE.EMP_NO=EMPLOYMT.EMP_NO AND EMPLOYMT.ID IN (SELECT EMPLOYMT.ID FROM EMPLOYMT WHERE CONVERT(VARCHAR(7), EMPLOYMT.EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO) ";
                }

                // LEAV_TRX is an INNER JOIN, so selecting any leave-transaction column limits the
                // report to employees with leave rows. When ColumnTable carries a date range for
                // LEAV_TRX.DATE or EMPLEAVE START_DATE/END_DATE, type "T" drops the period test
                // and leaves narrowing to the date filters appended later. Without such a range,
                // "T" matches dLastMonth. Type "F" always uses the period range.
                if (empLeavtrx > 0)
                {
                    DataRow[] dr = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX' AND (ColumnName='DATE') AND DateFrom IS NOT NULL and DateTo IS NOT NULL");
                    DataRow[] drEmpLeave = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='EMPLEAVE' AND (ColumnName='START_DATE' OR ColumnName='END_DATE') AND DateFrom IS NOT NULL AND DateTo IS NOT NULL");
                    if (dr.Count() > 0 || drEmpLeave.Count() > 0)
                    {
                        sSQL += (sYEFlag == "T") ? "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE " :
                          "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO=LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD >= '" + sPeriodFrom + "' AND LEAV_TRX.PERIOD <= '" + sPeriodTo + "' ";
                    }
                    else
                    {
                        sSQL += (sYEFlag == "T") ? "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD = '" + dLastMonth + "' " :
                            "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO=LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD >= '" + sPeriodFrom + "' AND LEAV_TRX.PERIOD <= '" + sPeriodTo + "' ";
                    }
                }
                if (empTraining > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN TRAINING ON EMPLOYEE.EMP_NO=TRAINING.EMP_CODE AND TRAINING.EMP_CODE IS NOT NULL ";
                }
                if (empEducate > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EDUCATE ON EMPLOYEE.EMP_NO=EDUCATE.EMP_CODE AND EDUCATE.EMP_CODE IS NOT NULL ";
                }
                if (empDisc > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN DISC ON EMPLOYEE.EMP_NO=DISC.EMP_CODE AND DISC.EMP_CODE IS NOT NULL  ";
                }
                if (empAchieve > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACHIEVE ON EMPLOYEE.EMP_NO=ACHIEVE.EMP_CODE AND ACHIEVE.EMP_CODE IS NOT NULL ";
                }
                if (empPayItemMy > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO=EMP_PAYITEM_MY.EMP_NO ";
                }

                if (empTermination > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN TERMINATION ON EMPLOYEE.EMP_NO=TERMINATION.EMP_NO AND TERMINATION.ID IN (SELECT TOP 1 TERMINATION.ID FROM TERMINATION WHERE CONVERT(VARCHAR(7), TERMINATION.TERMINATION_DATE, 126) <= '" + dLastMonthExplicit + "' AND TERMINATION.EMP_NO=EMPLOYEE.EMP_NO ORDER BY TERMINATION.TERMINATION_DATE DESC, TERMINATION.ID DESC) ";
                    else

                        sSQL = sSQL + "LEFT OUTER JOIN TERMINATION ON EMPLOYEE.EMP_NO=TERMINATION.EMP_NO AND TERMINATION.ID IN (SELECT TERMINATION.ID FROM TERMINATION WHERE CONVERT(VARCHAR(7), TERMINATION.TERMINATION_DATE, 126) <= '" + dLastMonthExplicit + "' AND TERMINATION.EMP_NO=EMPLOYEE.EMP_NO) ";

                }
                if (empJobHis > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN JOB_HIS ON EMPLOYEE.EMP_NO=JOB_HIS.EMP_CODE AND JOB_HIS.EMP_CODE IS NOT NULL ";
                }

                // EMP_LVTX is matched on the year of dLastMonth and on the DESC value that
                // GetMonthAndYearForDESC builds from it. EMPENT then joins on employee, leave code
                // and FIN_PERIOD. When LEAV_TRX columns are also selected, the leave codes must
                // match as well, which is why this join comes after the LEAV_TRX join it refers
                // to.
                if (empLeavTx > 0)
                {
                    if (empLeavtrx > 0)
                    {
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_LVTX ON EMPLOYEE.EMP_NO=EMP_LVTX.EMPCODE and EMP_LVTX.[YEAR]='" + dLastMonth.Substring(0, 4) + "'and EMP_LVTX.[DESC]='" + GetMonthAndYearForDESC(dLastMonth) + "'and EMP_LVTX.LEAVE_CODE=LEAV_TRX.LEAVE_CODE LEFT OUTER JOIN EMPENT ON EMP_LVTX.EMPCODE = EMPENT.EMPCODE AND EMP_LVTX.LEAVE_CODE = EMPENT.LEAVE_CODE and EMP_LVTX.FIN_PERIOD=EMPENT.FIN_PERIOD ";
                    }
                    else
                    {
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_LVTX ON EMPLOYEE.EMP_NO=EMP_LVTX.EMPCODE and EMP_LVTX.[YEAR]='" + dLastMonth.Substring(0, 4) + "'and EMP_LVTX.[DESC]='" + GetMonthAndYearForDESC(dLastMonth) + "'LEFT OUTER JOIN EMPENT ON EMP_LVTX.EMPCODE = EMPENT.EMPCODE AND EMP_LVTX.LEAVE_CODE = EMPENT.LEAVE_CODE and EMP_LVTX.FIN_PERIOD=EMPENT.FIN_PERIOD ";
                    }
                }
                // EMPLEAVE is also INNER. With a date range on either leave table, only the
                // employee key joins it. Otherwise "T" matches the year and month of dLastMonth,
                // with the month parsed to drop its leading zero, so 202403 gives YEAR '2024' and
                // MONTH '3'. "F" matches START_DATE between GetBeginDate and GetEndDate of the
                // range and cycle.
                if (empLeave > 0)
                {
                    DataRow[] dr = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='EMPLEAVE' AND (ColumnName='START_DATE' OR ColumnName='END_DATE') AND DateFrom IS NOT NULL and DateTo IS NOT NULL");
                    DataRow[] drEmpLeavTrx = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX' AND (ColumnName='DATE') AND DateFrom IS NOT NULL AND DateTo IS NOT NULL");
                    if (dr.Count() > 0 || drEmpLeavTrx.Count() > 0)
                    {
                         sSQL += (sYEFlag == "T") ? "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE " : 
                             "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE \r\n";
                    }
                    else
                        sSQL += (sYEFlag == "T") ? "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE AND EMPLEAVE.[YEAR]='" + dLastMonth.Substring(0, 4) + "'  AND EMPLEAVE.[MONTH]='" + int.Parse(dLastMonth.Substring(dLastMonth.Length - 2)) + "' " :
                             "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE AND EMPLEAVE.START_DATE BETWEEN '" + GetBeginDate(sPeriodFrom, sPeriodTein) + "' AND '" + GetEndDate(sPeriodTo, sPeriodTein) + "' \r\n";
                }
                // The approval view is joined only on EMP_NO, without a match requirement.
                if (empApproval > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN CFG_APPROVAL_VIEW ON EMPLOYEE.EMP_NO=CFG_APPROVAL_VIEW.EMP_NO ";
                }

                // Only bank rows with a positive PERCENT_ share are joined, so an employee with
                // several such rows can produce several result rows.
                if (empBank > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_BNK ON EMPLOYEE.EMP_NO=EMP_BNK.EMP_NO AND EMP_BNK.[PERCENT_]>0 ";
                }
                
                // The EMP_PROS conditions, each beginning with " and", are placed after the last
                // join text and before WHERE.
                if (sEmpProsQuery.Trim() != "")
                    sSQL = sSQL + sEmpProsQuery;

                // Base condition so every following fragment can start with AND. It also drops
                // rows whose EMP_NO is blank.
                sSQL = sSQL + " WHERE EMPLOYEE.EMP_NO <> '' ";
                // When no core employee key is selected, each joined detail table must have a
                // matching row. When IsEmpTable is true, these LEFT joins keep employees that have
                // none.
                if (empAssets > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ASSETS.EMP_CODE IS NOT NULL ";
                }
                if (empAccident > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACCIDENT.EMP_CODE IS NOT NULL ";
                }
                if (empBenefit > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND BENEFIT.EMP_CODE IS NOT NULL ";
                }
                if (empDisc > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND DISC.EMP_CODE IS NOT NULL ";
                }
                if (empEducate > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND EDUCATE.EMP_CODE IS NOT NULL ";
                }
                if (empFamily > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND FAMILY.EMP_CODE IS NOT NULL ";
                }
                if (empJobHis > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND JOB_HIS.EMP_CODE IS NOT NULL ";
                }
                if (empLoans > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND LOANS.EMP_NO IS NOT NULL ";
                }
                if (empMedical > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEDICAL.EMPCODE IS NOT NULL ";
                }
                if (empMedInfo > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEDINFO.EMP_NO IS NOT NULL ";
                }
                if (empMember > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEMBER.EMP_NO IS NOT NULL ";
                }
                if (empSkills > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND SKILLS.EMP_CODE IS NOT NULL ";
                }
                if (empAppr > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND APPR.EMP_CODE IS NOT NULL ";
                }
                if (empNSMAN > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND NSMAN.EMP_CODE IS NOT NULL ";
                }
                if (empAchieve > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACHIEVE.EMP_CODE IS NOT NULL ";
                }
                if (empInsuran > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND INSURAN.EMP_CODE IS NOT NULL ";
                }
                if (empTraining > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND TRAINING.EMP_CODE IS NOT NULL ";
                }
                if (empActivity > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACTIVITY.EMP_CODE IS NOT NULL ";
                }
                if (empJobEval > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND JOB_EVAL.EMP_CODE IS NOT NULL ";
                }
                if (empProject > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND PROJECT.EMP_CODE IS NOT NULL ";
                }
                if (empShare > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND SHARE.EMP_CODE IS NOT NULL ";
                }
                if (empVaccination > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND VACCINATION.EMP_NO IS NOT NULL ";
                }
                if (empHRAttachment > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND HR_ATTACHMENT.EMP_NO IS NOT NULL ";
                }

                // EMP_ALW, TERMINATION and EMP_LVTX require a match only when their own employee
                // key column is selected. The single & evaluates both bool operands but gives the
                // same result as &&.
                if (empAllow > 0 & IsAllowInc)
                {
                    sSQL = sSQL + " AND EMP_ALW.EMP_NO IS NOT NULL";
                }

                if (empTermination > 0 & IsTerminInc)
                {
                    sSQL = sSQL + " AND TERMINATION.EMP_NO IS NOT NULL";
                }

                if (empLeavTx > 0 & IsEmp_LVTXInc)
                {
                    sSQL = sSQL + " AND EMP_LVTX.EMPCODE IS NOT NULL";
                }
                // With both leave tables joined, their rows are paired by ID, so each leave record
                // appears once instead of once per combination.
                if (empLeave > 0 && empLeavtrx > 0)
                    sSQL += " AND EMPLEAVE.ID = LEAV_TRX.ID ";

                // IncludeResign is a comma list of codes. Each code adds one alternative, joined
                // with OR inside one parenthesis. All codes keep employees with no
                // LAST_PAYMENT_DATE, the 1900-01-01 placeholder, or a date after the login
                // period's end. CM also keeps those last paid within the login period, CY within
                // the login Year, and PM from GetPreviousBeginDate of the period to its end. PY
                // keeps null, placeholder or dates before today. Without codes, only the
                // active-employee test is added.
                string[] strCMRequire = (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.IncludeResign)) ? itemReportWriter.IncludeResign.Split(',') : null;
                if (strCMRequire != null)
                {
                    sSQL = sSQL + " AND (";
                    int iTemp = 0;

                    foreach (string strCMValue in strCMRequire)
                    {
                        // The separator goes before every code after the first, so "CM,CY" gives
                        // AND ( (…CM…) OR (…CY…) ).
                        if (iTemp > 0)
                            sSQL += " OR ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "CM")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + this.GetBeginDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "'  AND '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "CY")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + "-1-1'  AND '" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + "-12-31')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "PM")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + GetPreviousBeginDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "'  AND '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "PY")
                            sSQL = sSQL + " (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' Or EMPLOYEE.LAST_PAYMENT_DATE<'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "') ";

                        iTemp++;
                    }
                    sSQL = sSQL + ") ";
                }
                else
                    sSQL = sSQL + " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') ";


                // Company restriction from the session. An empty code or "ALL" leaves all
                // companies in, and quotes in the code are doubled.
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sSQL = sSQL + " and EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

                // Appends whatever condition text EMSGlobal.UserQuery() returns, then the session
                // XQuery text, both as raw SQL.
                sSQL += EMSGlobal.UserQuery();

                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    sSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;




                // HideWage receives sSQL1, sSQL and xQuery by reference and may rewrite the query.
                // "Y" and "Q" make the same call here. The two modes differ only in the totals
                // step, where "Y" blanks the numeric totals.
                if (sHideWages == "Y")
                {
                    HideWage(ref sSQL1, ref sSQL, ref xQuery);

                }
                if (sHideWages == "Q")
                {
                    HideWage(ref sSQL1, ref sSQL, ref xQuery);
                }


                // Each dtSQL row with a UserSQL value adds an IN list on its table and column.
                // Quotes are doubled before commas are turned into "','", so the list quotes added
                // here are not doubled. Example: UserSQL "A01,B'02" gives T.C in ('A01','B''02').
                // The column name is not bracketed in this builder.
                if (dtSQL.Rows.Count != 0)
                {
                    string strUserSQL = "";
                    string strUserSQLAll = "";
                    for (int i = 0; i < dtSQL.Rows.Count; i++)
                    {
                        
                        if (!string.IsNullOrEmpty(dtSQL.Rows[i]["UserSQL"].ToString()))
                        {
                            strUserSQLAll = dtSQL.Rows[i]["UserSQL"].ToString();
                            if (strUserSQLAll.ToString().Contains(","))
                                strUserSQL = dtSQL.Rows[i]["TableName"].ToString() + "." + dtSQL.Rows[i]["ColumnName"].ToString() + " in ('" + dtSQL.Rows[i]["UserSQL"].ToString().Replace("'", "''").Replace(",", "','") + "')";
                            else
                                strUserSQL = dtSQL.Rows[i]["TableName"].ToString() + "." + dtSQL.Rows[i]["ColumnName"].ToString() + " in ('" + dtSQL.Rows[i]["UserSQL"].ToString().Replace("'", "''") + "')";

                            sSQL = sSQL + " AND " + strUserSQL;
                        }
                    }
                }

                // Each dtDateFromTo row with both dates adds "(Table.Column between 'from' and
                // 'to') OR". The last two characters are then cut to drop the final OR, and the
                // set is added as one AND group. A row matching any single range therefore passes;
                // two rows give AND ( (A between …) OR (B between …)).
                if (dtDateFromTo.Rows.Count != 0)
                {
                    string strUserSQLBetween = "";
                    string strUserSQLAllBetween = "";
                    for (int i = 0; i < dtDateFromTo.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(dtDateFromTo.Rows[i]["DateFrom"].ToString())
                            && !string.IsNullOrEmpty(dtDateFromTo.Rows[i]["DateTo"].ToString()))
                        {
                            strUserSQLBetween = " (" + dtDateFromTo.Rows[i]["TableName"].ToString() + "." + dtDateFromTo.Rows[i]["ColumnName"].ToString()
                                  + " between '" + Convert.ToDateTime(dtDateFromTo.Rows[i]["DateFrom"]).ToString("yyyy-MM-dd").Trim()
                                  + "' and '" + Convert.ToDateTime(dtDateFromTo.Rows[i]["DateTo"]).ToString("yyyy-MM-dd").Trim() + "') OR";

                            strUserSQLAllBetween += strUserSQLBetween;
                        }
                    }
                    if (strUserSQLAllBetween != "")
                    {
                        strUserSQLAllBetween = strUserSQLAllBetween.Substring(0, strUserSQLAllBetween.Length - 2);
                        sSQL = sSQL + " AND (" + strUserSQLAllBetween + ")";
                    }
                }

                // Excludes employees hired after the report month by comparing the yyyy-mm prefix
                // of HIRED_DATE. Report type "F" with leave columns uses sPeriodTo, so 202406
                // gives '2024-06'; otherwise the login period is used. The fragment ends in a
                // space, which the ORDER BY text relies on because it is appended without one.
                string strActPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                sSQL += (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0)) ? " AND CONVERT(VARCHAR(7), EMPLOYEE.HIRED_DATE, 126) <= '" + sPeriodTo.Substring(0, 4) + "-" + sPeriodTo.Substring(4, 2) + "' " :
                       " AND CONVERT(VARCHAR(7), EMPLOYEE.HIRED_DATE, 126) <= '" + strActPeriod.Substring(0, 4) + "-" + strActPeriod.Substring(4, 2) + "' ";

                // An order key is either "1ST" to "4TH" or a TABLE.COLUMN reference. References
                // are split on '.', and for the first level only the part after the first dot is
                // used as the sort key. A key without a dot gives a one-element array and is never
                // used through this route.
                string[] strOrderBy1, strOrderBy2, strOrderBy3, strOrderBy4;
                strOrderBy1 = strOrderBy2 = strOrderBy3 = strOrderBy4 = null;
                if (sOrderBy1 != "1ST" && sOrderBy1 != "2ND" && sOrderBy1 != "3RD" && sOrderBy1 != "4TH")
                    strOrderBy1 = sOrderBy1.Split('.');

                if (sOrderBy2 != "1ST" && sOrderBy2 != "2ND" && sOrderBy2 != "3RD" && sOrderBy2 != "4TH")
                    strOrderBy2 = sOrderBy2.Split('.');

                if (sOrderBy3 != "1ST" && sOrderBy3 != "2ND" && sOrderBy3 != "3RD" && sOrderBy3 != "4TH")
                    strOrderBy3 = sOrderBy3.Split('.');

                if (sOrderBy4 != "1ST" && sOrderBy4 != "2ND" && sOrderBy4 != "3RD" && sOrderBy4 != "4TH")
                    strOrderBy4 = sOrderBy4.Split('.');

                // The first usable level leads. A level-1 reference counts only when its column
                // part appears in the query text, which is a plain substring test. Later levels
                // are appended as ", key" when they pass the same test or are ordinal codes.
                // Example: sOrderBy1 'EMPSERV.DEPARTMENT' and sOrderBy2 '2ND' with row 1 column
                // SECTION_CODE give "ORDER BY DEPARTMENT, SECTION_CODE".
                if (sOrderBy1 != "" && sOrderBy1 != "1ST" && sOrderBy1 != "2ND" && sOrderBy1 != "3RD" && sOrderBy1 != "4TH" && (strOrderBy1 != null && strOrderBy1.Length >= 2 && sSQL.Contains(strOrderBy1[1])))
                {
                    sSQL = sSQL + "ORDER BY " + strOrderBy1[1];
                    if (sOrderBy2 != "" && (strOrderBy2 != null && strOrderBy2.Length >= 2 && sSQL.Contains(strOrderBy2[1])))
                        sSQL = sSQL + ", " + strOrderBy2[1];
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && (strOrderBy3 != null && strOrderBy3.Length >= 2 && sSQL.Contains(strOrderBy3[1])))
                        sSQL = sSQL + ", " + strOrderBy3[1];
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && (strOrderBy4 != null && strOrderBy4.Length >= 2 && sSQL.Contains(strOrderBy4[1])))
                        sSQL = sSQL + ", " + strOrderBy4[1];
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "1ST")
                {
                    // With an ordinal first level, the leading key is table-qualified from
                    // ColumnTable. In this branch, later reference levels are tested and appended
                    // whole, for example EMPSERV.SECTION, not just their column part.
                    sSQL = sSQL + "ORDER BY " + sTable1 + "." + sColumn1;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sTable2 + "." + sColumn2;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sTable3 + "." + sColumn3;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sTable4 + "." + sColumn4;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                {
                    // When level 1 yields nothing, level 2 leads if its full text appears in the
                    // query or it is an ordinal code. Levels 3 and 4 follow the same pattern, and
                    // a lone usable level 4 makes up the whole ORDER BY.
                    sSQL = sSQL + "ORDER BY " + sOrderBy2;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "1ST")
                {
                    // Here the ordinal code maps to the bare column name, without its table.
                    sSQL = sSQL + "ORDER BY " + sColumn1;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn2;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn3;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn4;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                {
                    sSQL = sSQL + "ORDER BY " + sOrderBy3;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "1ST")
                {
                    sSQL = sSQL + "ORDER BY " + sTable1 + "." + sColumn1;
                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn2;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn3;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                    sSQL += "ORDER BY " + sOrderBy4;
                else if (sOrderBy4 != "" && sOrderBy4 == "1ST")
                    sSQL = sSQL + "ORDER BY " + sColumn1;
                else if (sOrderBy4 != "" && sOrderBy4 == "2ND")
                    sSQL = sSQL + "ORDER BY " + sColumn2;
                else if (sOrderBy4 != "" && sOrderBy4 == "3RD")
                    sSQL = sSQL + "ORDER BY " + sColumn3;
                else if (sOrderBy4 != "" && sOrderBy4 == "4TH")
                    sSQL = sSQL + "ORDER BY " + sColumn4;
            }
            // The iTrxFlag 0 builder repeats the steps above from a fresh SELECT DISTINCT, with
            // these differences: ROUND for AGE, a NULL mapping for ACCIDENT.ACC_TIME,
            // NVARCHAR(MAX) casts for TEXT columns and DECIMAL(18,2) for LEAV_TRX floats. The
            // TRAINING, EDUCATE, DISC, ACHIEVE and JOB_HIS joins have no IS NOT NULL, user filters
            // use bracketed names, and date ranges are ANDed one by one.
            if (iTrxFlag == 0)
            {
                // Restarts the text, so the group columns built before the iTrxFlag 1 block are
                // rebuilt here with the same mapping.
                sSQL = "SELECT DISTINCT ";
                if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "1ST")
                {
                    itemReportWriter.ColumnName = sColumn1;
                    sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB1, '' as GRPBY1DESCR ,";
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "2ND")
                {
                    itemReportWriter.ColumnName = sColumn2;
                    sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB1, '' AS GRPBY1DESCR ,";
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "3RD")
                {
                    itemReportWriter.ColumnName = sColumn3;
                    sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB1, '' AS GRPBY1DESCR ,";
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "4TH")
                {
                    itemReportWriter.ColumnName = sColumn4;
                    sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB1, '' AS GRPBY1DESCR ,";
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND" && sGroupBy1.Trim() != "3RD" && sGroupBy1.Trim() != "4TH")
                {
                    sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby1) + " AS GB1, '' AS GRPBY1DESCR ,";
                }

                if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "1ST")
                {
                    itemReportWriter.ColumnName = sColumn1;
                    sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB2, '' AS GRPBY2DESCR ,";
                }
                else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "2ND")
                {
                    itemReportWriter.ColumnName = sColumn2;
                    sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB2, '' AS GRPBY2DESCR ,";
                }
                else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "3RD")
                {
                    itemReportWriter.ColumnName = sColumn3;
                    sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB2, '' AS GRPBY2DESCR ,";
                }
                else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() == "4TH")
                {
                    itemReportWriter.ColumnName = sColumn4;
                    sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB2, '' AS GRPBY2DESCR ,";
                }
                else if (sGroupBy2.Trim() != "" && sGroupBy2.Trim() != "1ST" && sGroupBy2.Trim() != "2ND" && sGroupBy2.Trim() != "3RD" && sGroupBy2.Trim() != "4TH")
                {
                    sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby2) + " AS GB2, '' AS GRPBY2DESCR ,";
                }

                if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "1ST")
                {
                    itemReportWriter.ColumnName = sColumn1;
                    sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB3, '' as GRPBY3DESCR ,";
                }
                else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "2ND")
                {
                    itemReportWriter.ColumnName = sColumn2;
                    sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB3, '' as GRPBY3DESCR ,";
                }
                else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "3RD")
                {
                    itemReportWriter.ColumnName = sColumn3;
                    sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB3, '' as GRPBY3DESCR ,";
                }
                else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() == "4TH")
                {
                    itemReportWriter.ColumnName = sColumn4;
                    sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB3, '' as GRPBY3DESCR ,";
                }
                else if (sGroupBy3.Trim() != "" && sGroupBy3.Trim() != "1ST" && sGroupBy3.Trim() != "2ND")
                {
                    sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby3) + " AS GB3, '' AS GRPBY3DESCR ,";
                }

                if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "1ST")
                {
                    itemReportWriter.ColumnName = sColumn1;
                    sSQL = sSQL + sTable1 + "." + sColumn1 + " AS GB4, '' as GRPBY4DESCR ,";
                }
                else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "2ND")
                {
                    itemReportWriter.ColumnName = sColumn2;
                    sSQL = sSQL + sTable2 + "." + sColumn2 + " AS GB4, '' as GRPBY4DESCR ,";
                }
                else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "3RD")
                {
                    itemReportWriter.ColumnName = sColumn3;
                    sSQL = sSQL + sTable3 + "." + sColumn3 + " AS GB4, '' as GRPBY4DESCR ,";
                }
                else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() == "4TH")
                {
                    itemReportWriter.ColumnName = sColumn4;
                    sSQL = sSQL + sTable4 + "." + sColumn4 + " AS GB4, '' as GRPBY4DESCR ,";
                }
                else if (sGroupBy4.Trim() != "" && sGroupBy4.Trim() != "1ST" && sGroupBy4.Trim() != "2ND")
                {
                    sSQL = sSQL + SqlColumnReference(itemReportWriter.Groupby4) + " AS GB4, '' AS GRPBY4DESCR ,";
                }

                // Same per-column pass as in the iTrxFlag 1 builder. The shared counters are still
                // zero here because only one of the two blocks runs.
                int empLICode = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count; i++)
                {
                    DataRow drLoop = DbConn.dbDataSet.Tables["EmpColumnTable"].Rows[i];
                    // Recovers the real column from a numbered alias exactly as in the other
                    // builder: one suffix character for IDX 1–9 and two for 10 and above.
                    string strColumnName = drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    bool bBracketsExistForLoop = drLoop["ColumnName"].ToString().Trim().Contains("[");
                    if (drLoop["ColumnMFlag"].ToString().Trim() != "0")
                    {
                        int k = Convert.ToInt32(drLoop["IDX"].ToString().Trim());
                        if (k > 9)
                            strColumnName = bBracketsExistForLoop ? "[" + strColumnName.Substring(0, strColumnName.Length - 2) + "]" : strColumnName.Substring(0, strColumnName.Length - 2);
                        else
                            strColumnName = bBracketsExistForLoop ? "[" + strColumnName.Substring(0, strColumnName.Length - 1) + "]" : strColumnName.Substring(0, strColumnName.Length - 1);
                    }
                    else
                        strColumnName = bBracketsExistForLoop ? "[" + strColumnName + "]" : strColumnName;

                    // Same table counting as before. The EMP_LVTX/EMPENT and EMPLEAVE tests are
                    // listed in a different order, which makes no difference because each table
                    // name matches only one test.
                    if (drLoop["TABLENAME"] != null)
                    {
                        if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_ALW")
                        {
                            empAllow++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYMT")
                        {
                            empEmployment++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS")
                        {
                            empProvidentFund++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "FAMILY")
                        {
                            empFamily++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ASSETS")
                        {
                            empAssets++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACCIDENT")
                        {
                            empAccident++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "BENEFIT")
                        {
                            empBenefit++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "INSURAN")
                        {
                            empInsuran++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "LOANS")
                        {
                            empLoans++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEDICAL")
                        {
                            empMedical++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEDINFO")
                        {
                            empMedInfo++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "MEMBER")
                        {
                            empMember++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "SKILLS")
                        {
                            empSkills++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "APPR")
                        {
                            empAppr++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "NSMAN")
                        {
                            empNSMAN++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACTIVITY")
                        {
                            empActivity++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "JOB_EVAL")
                        {
                            empJobEval++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "PROJECT")
                        {
                            empProject++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "SHARE")
                        {
                            empShare++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "VACCINATION")
                        {
                            empVaccination++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "HR_ATTACHMENT")
                        {
                            empHRAttachment++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX")
                        {
                            empLeavtrx++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "TRAINING")
                        {
                            empTraining++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EDUCATE")
                        {
                            empEducate++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "DISC")
                        {
                            empDisc++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE")
                        {
                            empAchieve++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY")
                        {
                            empPayItemMy++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "TERMINATION")
                        {
                            empTermination++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "JOB_HIS")
                        {
                            empJobHis++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && (drLoop["TABLENAME"].ToString().Trim() == "EMP_LVTX" || drLoop["TABLENAME"].ToString().Trim() == "EMPENT"))
                        {
                            empLeavTx++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLEAVE")
                        {
                            empLeave++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "CFG_APPROVAL_VIEW")
                        {
                            empApproval++;
                        }
                        else if (!string.IsNullOrEmpty(drLoop["TABLENAME"].ToString()) && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ACCOUNT NO" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK BRANCH" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ID" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME"))
                        {
                            empBank++;
                        }
                    }

                    // As in the other builder, this records whether EMP_PASS_CANCEL is among the
                    // selected columns.
                    if (drLoop["TABLENAME"] != null && drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && drLoop["COLUMNNAME"] != null && drLoop["COLUMNNAME"].ToString().Trim() == "EMP_PASS_CANCEL")
                    {
                        empLICode++;
                    }

                    if (strColumnName == "EMG_MOBILENUMBER" || strColumnName == "EMG_MOBILENUMBER2"
                        || strColumnName == "EMG_EMAIL" || strColumnName == "EMG_EMAIL2"
                        || strColumnName == "EMG_CONTACTRELATIONSHIP" || strColumnName == "EMG_CONTACTRELATIONSHIP2"
                        || strColumnName == "EMG_EMERGENCYCONTACT" || strColumnName == "EMG_EMERGENCYCONTACT2"
                        || strColumnName == "EMG_OFFICEPHONE" || strColumnName == "EMG_OFFICEPHONE2"
                        || strColumnName == "EMG_PHONENUMBER" || strColumnName == "EMG_PHONENUMBER2"
                        || (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && strColumnName == "COUNTRY")
                        || (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "DEFAULT BANK NAME")
                        || (drLoop["TableName"].ToString().Trim() == "EMPLOYEE" && strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME"))
                    {
                        // The Addresses subqueries here use the same address types as in the other
                        // builder: 4 for the plain names and 5 for the 2 variants.
                        if (strColumnName == "EMG_MOBILENUMBER" || strColumnName == "EMG_MOBILENUMBER2")
                            sSQL += "(SELECT DISTINCT ISNULL(MobileNumber,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_MOBILENUMBER' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (strColumnName == "EMG_EMAIL" || strColumnName == "EMG_EMAIL2")
                            sSQL += "(SELECT DISTINCT ISNULL(Email,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_EMAIL' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (strColumnName == "EMG_CONTACTRELATIONSHIP" || strColumnName == "EMG_CONTACTRELATIONSHIP2")
                            sSQL += "(SELECT DISTINCT ISNULL(CONTACTRELATIONSHIP,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_CONTACTRELATIONSHIP' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (strColumnName == "EMG_EMERGENCYCONTACT" || strColumnName == "EMG_EMERGENCYCONTACT2")
                            sSQL += "(SELECT DISTINCT ISNULL(EMERGENCYCONTACT,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_EMERGENCYCONTACT' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (strColumnName == "EMG_OFFICEPHONE" || strColumnName == "EMG_OFFICEPHONE2")
                            sSQL += "(SELECT DISTINCT ISNULL(OFFICEPHONE,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_OFFICEPHONE' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        if (strColumnName == "EMG_PHONENUMBER" || strColumnName == "EMG_PHONENUMBER2")
                            sSQL += "(SELECT DISTINCT ISNULL(PHONENUMBER,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND AddressType=(CASE WHEN '" + strColumnName + "'='EMG_PHONENUMBER' THEN '4' ELSE '5' END ) \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        // COUNTRY reads the default address, with TOP 1 keeping the subquery to
                        // one row.
                        if (strColumnName == "COUNTRY")
                            sSQL += "(SELECT TOP 1 ISNULL(COUNTRY,'')\r\nFROM Addresses WHERE Addresses.EMP_NO=EMPLOYEE.EMP_NO \r\nAND ISDEFAULT='T' \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        // DEFAULT BANK NAME reads BANKMASTER through EMPLOYEE's bank fields, and
                        // BANK NAME through EMP_BNK.
                        if (strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "DEFAULT BANK NAME")
                            sSQL += "(SELECT DISTINCT ISNULL(BANKNAME,'')\r\nFROM BANKMASTER WHERE BANKMASTER.BANK_ID=EMPLOYEE.BANK_ID \r\nAND BANKMASTER.BANK_BRANCH=EMPLOYEE.BANK_BRANCH_CODE \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "],";
                        if (strColumnName == "BANKNAME" && drLoop["COLUMNDESCR"].ToString().Trim() == "BANK NAME")
                            sSQL += "(SELECT DISTINCT ISNULL(BANKNAME,'')\r\nFROM BANKMASTER WHERE BANKMASTER.BANK_ID=EMP_BNK.BANK_ID \r\nAND BANKMASTER.BANK_BRANCH=EMP_BNK.BANK_BRANCH \r\n) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "],";
                    }
                    else if (strColumnName == "LAST_PAYMENT_DATE" && drLoop["TableName"].ToString().Trim() == "TERMINATION")
                    {
                        // dd/mm/yyyy text via CONVERT style 103, as in the other builder.
                        sSQL += "Convert(varchar(12),TERMINATION.LAST_PAYMENT_DATE,103) [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    else if (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && strColumnName == "AGE")
                        sSQL += "ROUND(EMPLOYEE." + strColumnName + ",2) AGE ,";
                    else if (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" && (drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ACCOUNT NO" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK BRANCH" || drLoop["COLUMNDESCR"].ToString().Trim() == "BANK ID"))
                    {
                        // Bank fields are read from EMP_BNK under their real column name. The
                        // preceding branch rounds EMPLOYEE.AGE to 2 decimals under the fixed alias
                        // AGE. The next branch returns NULL for ACCIDENT.ACC_TIME values whose
                        // date part is 1900-01-01 and the full datetime otherwise, under the fixed
                        // alias ACC_TIME.
                        sSQL += "EMP_BNK." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                    else if (drLoop["TABLENAME"].ToString().Trim() == "ACCIDENT" && strColumnName == "ACC_TIME")
                        sSQL += "CASE Convert(date,ACCIDENT.[ACC_TIME]) WHEN '1900-01-01' THEN NULL ELSE Convert(datetime,ACCIDENT.[ACC_TIME]) END  [ACC_TIME] ,";
                    else if (drLoop["TABLENAME"].ToString().Trim() == "EMPLOYEE" ||
                    drLoop["TABLENAME"].ToString().Trim() == "EMPMISC" ||
                    drLoop["TABLENAME"].ToString().Trim() == "EMPLOYMT" || drLoop["TABLENAME"].ToString().Trim() == "EMPSERV" ||
                     drLoop["TABLENAME"].ToString().Trim() == "EMP_ALW" || drLoop["TABLENAME"].ToString().Trim() == "FAMILY" || drLoop["TABLENAME"].ToString().Trim() == "ASSETS" || drLoop["TABLENAME"].ToString().Trim() == "ACCIDENT" || drLoop["TABLENAME"].ToString().Trim() == "BENEFIT"
                     || drLoop["TABLENAME"].ToString().Trim() == "INSURAN" || drLoop["TABLENAME"].ToString().Trim() == "LOANS" || drLoop["TABLENAME"].ToString().Trim() == "MEDICAL" || drLoop["TABLENAME"].ToString().Trim() == "MEDINFO"
                     || drLoop["TABLENAME"].ToString().Trim() == "MEMBER" || drLoop["TABLENAME"].ToString().Trim() == "NSMAN" || drLoop["TABLENAME"].ToString().Trim() == "SKILLS" || drLoop["TABLENAME"].ToString().Trim() == "APPR"
                     || drLoop["TABLENAME"].ToString().Trim() == "ACTIVITY" || drLoop["TABLENAME"].ToString().Trim() == "JOB_EVAL" || drLoop["TABLENAME"].ToString().Trim() == "SHARE" || drLoop["TABLENAME"].ToString().Trim() == "VACCINATION"
                     || drLoop["TABLENAME"].ToString().Trim() == "HR_ATTACHMENT" || drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" || drLoop["TABLENAME"].ToString().Trim() == "JOB_HIS" || drLoop["TABLENAME"].ToString().Trim() == "EMPLEAVE")
                    {
                        // Generic columns as before, with one addition: TEXT-typed fields are cast
                        // to NVARCHAR(MAX) so DISTINCT can compare them. All other non-numeric
                        // types go through DatetimeFormat.
                        if (drLoop["FIELDTYPE"] != null && !string.IsNullOrEmpty(drLoop["FIELDTYPE"].ToString())
                                && (drLoop["FIELDTYPE"] != null && (drLoop["FIELDTYPE"].ToString().ToUpper().Contains("FLOAT") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("DOUBLE")
                                || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("DECIMAL") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("SINGLE") || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("VARBINARY")))
                                || drLoop["FIELDTYPE"].ToString().ToUpper().Contains("REAL"))
                            sSQL += DecryptColumn(drLoop["TABLENAME"].ToString().Trim() + ".[" + strColumnName + "]", drLoop["TABLENAME"].ToString().Trim()) + "  [" + drLoop["ColumnName"].ToString().Replace(" ", "_").Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else if (drLoop["FIELDTYPE"] != null && !string.IsNullOrEmpty(drLoop["FIELDTYPE"].ToString()) && drLoop["FIELDTYPE"].ToString().ToUpper().Contains("TEXT"))
                            sSQL += "CAST(" + drLoop["TABLENAME"].ToString().Trim() + ".[" + strColumnName + "] as NVARCHAR(MAX))  [" + drLoop["ColumnName"].ToString().Replace(" ", "_").Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL += DatetimeFormat(drLoop["TABLENAME"].ToString().Trim() + ".[" + strColumnName + "]", drLoop["FIELDTYPE"].ToString()) + "  [" + drLoop["ColumnName"].ToString().Replace(" ", "_").Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // EMP_PROS filter conditions, built exactly as in the iTrxFlag 1 builder: "B"
                    // with 'low|high', other operators checked by SqlCompareOperator, and numbers
                    // normalised by SqlNumber.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" && drLoop["OperateFlag"].ToString().Trim() != ""
                        && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        if (drLoop["OperateFlag"].ToString().Trim() == "B" && ((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || drLoop["FIELDTYPE"].ToString() == "NCHAR"))
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between '" + aField[0].Replace("'", "''") + "' and '" + aField[1].Replace("'", "''") + "' ";
                        }
                        if (drLoop["OperateFlag"].ToString().Trim() == "B" && !((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "NCHAR")))
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between " + SqlNumber(aField[0]) + " and " + SqlNumber(aField[1]);
                        }

                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && ((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || drLoop["FIELDTYPE"].ToString() == "NCHAR"))
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + "'" + drLoop["FieldValue"].ToString().Trim().Replace("'", "''") + "' ";
                        }
                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && !((drLoop["FIELDTYPE"].ToString() == "NVARCHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "VARCHAR") || (drLoop["FIELDTYPE"].ToString() == "CHAR")
                            || (drLoop["FIELDTYPE"].ToString() == "NCHAR")))
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + SqlNumber(drLoop["FieldValue"].ToString());
                        }

                        if (drLoop["OperateFlag"].ToString().Trim() != "B" && drLoop["FIELDTYPE"].ToString() == "LIKE")
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " like '%" + drLoop["FieldValue"].ToString().Trim().Replace("'", "''") + "%'";
                        }
                    }

                    // Date filters on EMP_PROS, emitted as yyyy-MM-dd literals from culture-parsed
                    // values.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PROS" && drLoop["OperateFlag"].ToString().Trim() != ""
                        && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        if (drLoop["OperateFlag"].ToString().Trim() == "B")
                        {
                            aField = drLoop["FieldValue"].ToString().Trim().Split('|');
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " between '" + Convert.ToDateTime(aField[0]).ToString("yyyy-MM-dd") + "' and '" + Convert.ToDateTime(aField[1]).ToString("yyyy-MM-dd") + "' ";
                        }
                        else
                        {
                            sEmpProsQuery = sEmpProsQuery + " and EMP_PROS." + strColumnName + " " + SqlCompareOperator(drLoop["OperateFlag"].ToString()) + " '" + Convert.ToDateTime(drLoop["FieldValue"].ToString()).ToString("yyyy-MM-dd") + "' ";
                        }
                    }

                    // LEAV_TRX columns: FLOAT values are returned as DECIMAL(18,2) with NULL read
                    // as 0, so 1.5 becomes 1.50 and NULL becomes 0.00. Other non-date types are
                    // selected as stored.
                    if (drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        if (drLoop["FIELDTYPE"].ToString().Trim() == "FLOAT")
                            sSQL = sSQL + "CAST(COALESCE(LEAV_TRX." + strColumnName + ", 0) AS DECIMAL(18,2))  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL = sSQL + "LEAV_TRX." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // Date columns as dd/mm/yyyy text; TRAINING, EDUCATE, DISC, ACHIEVE and
                    // EMP_PAYITEM_MY below use the same split.
                    if (drLoop["TABLENAME"].ToString().Trim() == "LEAV_TRX" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12),LEAV_TRX." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "TRAINING" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "TRAINING." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "TRAINING" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), TRAINING." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // TEXT columns go through varchar(MAX) so DISTINCT can compare them.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EDUCATE" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        if (drLoop["FIELDTYPE"].ToString().Trim() == "TEXT")
                            sSQL = sSQL + "Convert(varchar(MAX), EDUCATE." + strColumnName + ") [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL = sSQL + "EDUCATE." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "EDUCATE" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), EDUCATE." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "DISC" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "DISC." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "DISC" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), DISC." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "ACHIEVE." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "ACHIEVE" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), ACHIEVE." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME")
                    {
                        sSQL = sSQL + "EMP_PAYITEM_MY." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_PAYITEM_MY" && drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME")
                    {
                        sSQL = sSQL + "Convert(varchar(12), EMP_PAYITEM_MY." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // TERMINATION non-date columns as stored, and date columns other than
                    // LAST_PAYMENT_DATE as dd/mm/yyyy text.
                    if (drLoop["TABLENAME"].ToString().Trim() == "TERMINATION" && drLoop["FIELDTYPE"].ToString().Trim() != "DATETIME"
                        && drLoop["FIELDTYPE"].ToString().Trim() != "DATE")
                    {
                        sSQL = sSQL + "TERMINATION." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    if (drLoop["TABLENAME"].ToString().Trim() == "TERMINATION" && strColumnName != "LAST_PAYMENT_DATE" && (drLoop["FIELDTYPE"].ToString().Trim() == "DATETIME"
                        || drLoop["FIELDTYPE"].ToString().Trim() == "DATE"))
                    {
                        sSQL = sSQL + "Convert(varchar(12), TERMINATION." + strColumnName + ",103)  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // Every EMP_LVTX column is selected by its alias text in brackets, including
                    // DESC; FULL comes from EMPENT.
                    if (drLoop["TABLENAME"].ToString().Trim() == "EMP_LVTX" || drLoop["TABLENAME"].ToString().Trim() == "EMPENT")
                    {
                        if (drLoop["ColumnName"].ToString().Trim() == "FULL")
                        {
                            sSQL = sSQL + "EMPENT. [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        }
                        else
                        {
                            sSQL = sSQL + "EMP_LVTX. [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        }
                    }

                    // The real column name is used, with the alias kept for the result.
                    if (drLoop["TABLENAME"].ToString().Trim() == "CFG_APPROVAL_VIEW")
                    {
                        sSQL = sSQL + "CFG_APPROVAL_VIEW.[" + strColumnName + "]  [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }

                    // PROJECT TEXT columns are converted to varchar(MAX); other types are selected
                    // as stored.
                    if (drLoop["TABLENAME"].ToString().Trim() == "PROJECT")
                    {
                        if (drLoop["FIELDTYPE"].ToString().Trim() == "TEXT")
                            sSQL = sSQL + "Convert(varchar(MAX), PROJECT." + strColumnName + ") [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                        else
                            sSQL = sSQL + "PROJECT." + strColumnName + " [" + drLoop["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "") + "] ,";
                    }
                }

                // Drops the trailing comma left by the last column fragment.
                sSQL = sSQL.Substring(0, sSQL.Length - 1);
                if (empLICode == 1 && string.IsNullOrEmpty(sGroupBy1) && string.IsNullOrEmpty(sGroupBy2))
                    sSQL = sSQL + ", EMPLOYEE.EMP_PASS_CANCEL ";
                // Period in yyyyMM and yyyy-MM forms, from the login token or the current month,
                // as in the other builder.
                string dLastMonth = string.Empty;
                string dLastMonthExplicit = string.Empty;

                if (System.Web.HttpContext.Current.Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period))
                {
                    dLastMonth = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                    dLastMonthExplicit = dLastMonth.Substring(0, 4) + "-" + dLastMonth.Substring(4, 2);
                }
                else
                {
                    dLastMonth = DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0');
                    dLastMonthExplicit = dLastMonth.Substring(0, 4) + "-" + dLastMonth.Substring(4, 2);
                }

                // FROM clause and EMPSERV join rules as in the iTrxFlag 1 builder: LEFT when
                // IncludeResign is set and is not exactly "CM", otherwise INNER. The period is a
                // range for "F" with leave columns, and dLastMonth otherwise.
                if (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.IncludeResign) && itemReportWriter.IncludeResign != "CM")
                {
                    if (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0))
                        sSQL += " FROM EMPLOYEE LEFT OUTER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD >='" + sPeriodFrom + "' AND EMPSERV.PERIOD <='" + sPeriodTo + "' \r\n LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    else
                        sSQL += " FROM EMPLOYEE LEFT OUTER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + dLastMonth + "' LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                }
                else
                {
                    if (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0))
                        sSQL += " FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD >='" + sPeriodFrom + "' AND EMPSERV.PERIOD <='" + sPeriodTo + "' \r\n LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                    else
                        sSQL += " FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + dLastMonth + "' LEFT OUTER JOIN EMPMISC ON EMPLOYEE.EMP_NO=EMPMISC.EMP_NO ";
                }

                // Latest-record or all-records EMP_PROS join, compared on the yyyy-MM form of
                // PAY_EFFECTIVE_DATE against dLastMonthExplicit.
                if (empProvidentFund > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_PROS ON EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO AND EMP_PROS.CAREERID IN (SELECT TOP 1 EMP_PROS.CAREERID FROM EMP_PROS WHERE CONVERT(VARCHAR(7), EMP_PROS.PAY_EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO ORDER BY EMP_PROS.PAY_EFFECTIVE_DATE DESC, EMP_PROS.CAREERID DESC) ";
                    else
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_PROS ON EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO AND EMP_PROS.CAREERID IN (SELECT EMP_PROS.CAREERID FROM EMP_PROS WHERE CONVERT(VARCHAR(7), EMP_PROS.PAY_EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO) ";
                }
                // Detail-table joins with IS NOT NULL in the ON clause, matching the iTrxFlag 1
                // builder.
                if (empFamily > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN FAMILY ON EMPLOYEE.EMP_NO=FAMILY.EMP_CODE  AND FAMILY.EMP_CODE IS NOT NULL ";
                }
                if (empAssets > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ASSETS ON EMPLOYEE.EMP_NO=ASSETS.EMP_CODE  AND ASSETS.EMP_CODE IS NOT NULL ";
                }
                if (empAccident > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACCIDENT ON EMPLOYEE.EMP_NO=ACCIDENT.EMP_CODE AND ACCIDENT.EMP_CODE IS NOT NULL ";
                }
                if (empBenefit > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN BENEFIT ON EMPLOYEE.EMP_NO=BENEFIT.EMP_CODE AND BENEFIT.EMP_CODE IS NOT NULL ";
                }
                if (empInsuran > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN INSURAN ON EMPLOYEE.EMP_NO=INSURAN.EMP_CODE AND INSURAN.EMP_CODE IS NOT NULL ";
                }
                if (empLoans > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN LOANS ON EMPLOYEE.EMP_NO=LOANS.EMP_NO AND LOANS.EMP_NO IS NOT NULL ";
                }
                if (empMedical > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEDICAL ON EMPLOYEE.EMP_NO=MEDICAL.EMPCODE AND MEDICAL.EMPCODE IS NOT NULL ";
                }
                if (empMedInfo > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEDINFO ON EMPLOYEE.EMP_NO=MEDINFO.EMP_NO AND MEDINFO.EMP_NO IS NOT NULL ";
                }
                if (empMember > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN MEMBER ON EMPLOYEE.EMP_NO=MEMBER.EMP_NO AND MEMBER.EMP_NO IS NOT NULL ";
                }
                if (empSkills > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN SKILLS ON EMPLOYEE.EMP_NO=SKILLS.EMP_CODE AND SKILLS.EMP_CODE IS NOT NULL ";
                }
                if (empAppr > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN APPR ON EMPLOYEE.EMP_NO=APPR.EMP_CODE AND APPR.EMP_CODE IS NOT NULL ";
                }
                if (empNSMAN > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN NSMAN ON EMPLOYEE.EMP_NO=NSMAN.EMP_CODE AND NSMAN.EMP_CODE IS NOT NULL ";
                }
                if (empActivity > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACTIVITY ON EMPLOYEE.EMP_NO=ACTIVITY.EMP_CODE AND ACTIVITY.EMP_CODE IS NOT NULL ";
                }
                if (empJobEval > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN JOB_EVAL ON EMPLOYEE.EMP_NO=JOB_EVAL.EMP_CODE AND JOB_EVAL.EMP_CODE IS NOT NULL ";
                }
                if (empProject > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN PROJECT ON EMPLOYEE.EMP_NO=PROJECT.EMP_CODE AND PROJECT.EMP_CODE IS NOT NULL ";
                }
                if (empShare > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN SHARE ON EMPLOYEE.EMP_NO=SHARE.EMP_CODE AND SHARE.EMP_CODE IS NOT NULL ";
                }
                if (empVaccination > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN VACCINATION ON EMPLOYEE.EMP_NO=VACCINATION.EMP_NO AND VACCINATION.EMP_NO IS NOT NULL ";
                }
                if (empHRAttachment > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN HR_ATTACHMENT ON EMPLOYEE.EMP_NO=HR_ATTACHMENT.EMP_NO AND HR_ATTACHMENT.EMP_NO IS NOT NULL ";
                }
                if (empAllow > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_ALW ON EMPLOYEE.EMP_NO=EMP_ALW.EMP_NO ";
                }
                // EMPLOYMT uses the same latest-record rule, ordered by EFFECTIVE_DATE and then
                // ID.
                if (empEmployment > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN EMPLOYMT ON EMPLOYEE.EMP_NO=EMPLOYMT.EMP_NO AND EMPLOYMT.ID IN (SELECT TOP 1 EMPLOYMT.ID FROM EMPLOYMT WHERE CONVERT(VARCHAR(7), EMPLOYMT.EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO ORDER BY EMPLOYMT.EFFECTIVE_DATE DESC, EMPLOYMT.ID DESC) ";
                    else
                        sSQL = sSQL + "LEFT OUTER JOIN EMPLOYMT ON EMPLOYEE.EMP_NO=EMPLOYMT.EMP_NO AND EMPLOYMT.ID IN (SELECT EMPLOYMT.ID FROM EMPLOYMT WHERE CONVERT(VARCHAR(7), EMPLOYMT.EFFECTIVE_DATE, 126) <= '" + dLastMonthExplicit + "' AND EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO) ";
                }

                // INNER LEAV_TRX join with the same period and date-range rules as the iTrxFlag 1
                // builder.
                if (empLeavtrx > 0)
                {
                    DataRow[] dr = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX' AND (ColumnName='DATE') AND DateFrom IS NOT NULL and DateTo IS NOT NULL");
                    DataRow[] drEmpLeave = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='EMPLEAVE' AND (ColumnName='START_DATE' OR ColumnName='END_DATE') AND DateFrom IS NOT NULL AND DateTo IS NOT NULL");
                    if (dr.Count() > 0 || drEmpLeave.Count() > 0)
                    {
                        sSQL += (sYEFlag == "T") ? "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE " :
                          "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO=LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD >= '" + sPeriodFrom + "' AND LEAV_TRX.PERIOD <= '" + sPeriodTo + "' ";
                    }
                    else
                    {
                        sSQL += (sYEFlag == "T") ? "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD = '" + dLastMonth + "' " :
                            "INNER JOIN LEAV_TRX ON EMPLOYEE.EMP_NO=LEAV_TRX.EMPCODE AND LEAV_TRX.PERIOD >= '" + sPeriodFrom + "' AND LEAV_TRX.PERIOD <= '" + sPeriodTo + "' ";
                    }
                }
                // TRAINING, EDUCATE, DISC, ACHIEVE and JOB_HIS are joined without the IS NOT NULL
                // condition used in the iTrxFlag 1 builder. The WHERE tests below still require a
                // match when IsEmpTable is false.
                if (empTraining > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN TRAINING ON EMPLOYEE.EMP_NO=TRAINING.EMP_CODE ";
                }
                if (empEducate > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EDUCATE ON EMPLOYEE.EMP_NO=EDUCATE.EMP_CODE ";
                }
                if (empDisc > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN DISC ON EMPLOYEE.EMP_NO=DISC.EMP_CODE ";
                }
                if (empAchieve > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN ACHIEVE ON EMPLOYEE.EMP_NO=ACHIEVE.EMP_CODE ";
                }
                if (empPayItemMy > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO=EMP_PAYITEM_MY.EMP_NO ";
                }
                // TERMINATION keeps either the latest record by TERMINATION_DATE and ID up to the
                // period month, or every record up to it.
                if (empTermination > 0)
                {
                    if (!string.IsNullOrEmpty(prRetrieveLatestRecord) && prRetrieveLatestRecord.Trim() == "1")
                        sSQL = sSQL + "LEFT OUTER JOIN TERMINATION ON EMPLOYEE.EMP_NO=TERMINATION.EMP_NO AND TERMINATION.ID IN (SELECT TOP 1 TERMINATION.ID FROM TERMINATION WHERE CONVERT(VARCHAR(7), TERMINATION.TERMINATION_DATE, 126) <= '" + dLastMonthExplicit + "' AND TERMINATION.EMP_NO=EMPLOYEE.EMP_NO ORDER BY TERMINATION.TERMINATION_DATE DESC, TERMINATION.ID DESC) ";
                    else
                        sSQL = sSQL + "LEFT OUTER JOIN TERMINATION ON EMPLOYEE.EMP_NO=TERMINATION.EMP_NO AND TERMINATION.ID IN (SELECT TERMINATION.ID FROM TERMINATION WHERE CONVERT(VARCHAR(7), TERMINATION.TERMINATION_DATE, 126) <= '" + dLastMonthExplicit + "' AND TERMINATION.EMP_NO=EMPLOYEE.EMP_NO) ";
                }
                if (empJobHis > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN JOB_HIS ON EMPLOYEE.EMP_NO=JOB_HIS.EMP_CODE ";
                }
                // EMP_LVTX and EMPENT joins as in the other builder, matched on leave code when
                // LEAV_TRX is also joined.
                if (empLeavTx > 0)
                {
                    if (empLeavtrx > 0)
                    {
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_LVTX ON EMPLOYEE.EMP_NO=EMP_LVTX.EMPCODE and EMP_LVTX.[YEAR]='" + dLastMonth.Substring(0, 4) + "'and EMP_LVTX.[DESC]='" + GetMonthAndYearForDESC(dLastMonth) + "'and EMP_LVTX.LEAVE_CODE=LEAV_TRX.LEAVE_CODE LEFT OUTER JOIN EMPENT ON EMP_LVTX.EMPCODE = EMPENT.EMPCODE AND EMP_LVTX.LEAVE_CODE = EMPENT.LEAVE_CODE and EMP_LVTX.FIN_PERIOD=EMPENT.FIN_PERIOD ";
                    }
                    else
                    {
                        sSQL = sSQL + "LEFT OUTER JOIN EMP_LVTX ON EMPLOYEE.EMP_NO=EMP_LVTX.EMPCODE and EMP_LVTX.[YEAR]='" + dLastMonth.Substring(0, 4) + "'and EMP_LVTX.[DESC]='" + GetMonthAndYearForDESC(dLastMonth) + "'LEFT OUTER JOIN EMPENT ON EMP_LVTX.EMPCODE = EMPENT.EMPCODE AND EMP_LVTX.LEAVE_CODE = EMPENT.LEAVE_CODE and EMP_LVTX.FIN_PERIOD=EMPENT.FIN_PERIOD ";
                    }
                }
                // INNER EMPLEAVE join with the same year, month or START_DATE range rules as the
                // other builder.
                if (empLeave > 0)
                {
                    DataRow[] dr = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='EMPLEAVE' AND (ColumnName='START_DATE' OR ColumnName='END_DATE') AND DateFrom IS NOT NULL AND DateTo IS NOT NULL");
                    DataRow[] drEmpLeavTrx = DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX' AND (ColumnName='DATE') AND DateFrom IS NOT NULL AND DateTo IS NOT NULL");
                    if (dr.Count() > 0 || drEmpLeavTrx.Count() > 0)
                    {
                        sSQL += (sYEFlag == "T") ? "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE " :
                            "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE \r\n";
                    }
                    else
                        sSQL += (sYEFlag == "T") ? "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE AND EMPLEAVE.[YEAR]='" + dLastMonth.Substring(0, 4) + "' AND EMPLEAVE.[MONTH]='" + int.Parse(dLastMonth.Substring(dLastMonth.Length - 2)) + "' " :
                            "INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO=EMPLEAVE.EMPCODE AND EMPLEAVE.START_DATE BETWEEN '" + GetBeginDate(sPeriodFrom, sPeriodTein) + "' AND '" + GetEndDate(sPeriodTo, sPeriodTein) + "' \r\n";
                }
                // The view name is bracketed here; the join condition itself is unchanged.
                if (empApproval > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN [CFG_APPROVAL_VIEW] ON EMPLOYEE.EMP_NO=CFG_APPROVAL_VIEW.EMP_NO ";
                }
                // Only bank rows with a positive PERCENT_ are joined.
                if (empBank > 0)
                {
                    sSQL = sSQL + "LEFT OUTER JOIN EMP_BNK ON EMPLOYEE.EMP_NO=EMP_BNK.EMP_NO AND EMP_BNK.[PERCENT_]>0 ";
                }

                // EMP_PROS conditions go after the joins and before WHERE, as in the other
                // builder.
                if (sEmpProsQuery != "")
                    sSQL = sSQL + sEmpProsQuery;

                // Base condition so every later fragment can begin with AND.
                sSQL = sSQL + " WHERE EMPLOYEE.EMP_NO <> '' ";
                // Match requirements for detail tables when no core employee key is selected. The
                // order differs from the other builder, which does not change the combined AND
                // result.
                if (empAssets > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ASSETS.EMP_CODE IS NOT NULL ";
                }
                if (empAccident > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACCIDENT.EMP_CODE IS NOT NULL";
                }
                if (empBenefit > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND BENEFIT.EMP_CODE IS NOT NULL ";
                }
                if (empDisc > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND DISC.EMP_CODE IS NOT NULL";
                }
                if (empEducate > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND EDUCATE.EMP_CODE IS NOT NULL";
                }
                if (empFamily > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND FAMILY.EMP_CODE IS NOT NULL";
                }
                if (empLoans > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND LOANS.EMP_NO IS NOT NULL";
                }
                if (empMedical > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEDICAL.EMPCODE IS NOT NULL";
                }
                if (empMedInfo > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEDINFO.EMP_NO IS NOT NULL";
                }
                if (empMember > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND MEMBER.EMP_NO IS NOT NULL";
                }
                if (empSkills > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND SKILLS.EMP_CODE IS NOT NULL";
                }
                if (empAppr > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND APPR.EMP_CODE IS NOT NULL";
                }
                if (empNSMAN > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND NSMAN.EMP_CODE IS NOT NULL";
                }
                if (empActivity > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACTIVITY.EMP_CODE IS NOT NULL";
                }
                if (empJobEval > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND JOB_EVAL.EMP_CODE IS NOT NULL ";
                }
                if (empProject > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND PROJECT.EMP_CODE IS NOT NULL ";
                }
                if (empShare > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND SHARE.EMP_CODE IS NOT NULL ";
                }
                if (empVaccination > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND VACCINATION.EMP_NO IS NOT NULL ";
                }
                if (empHRAttachment > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND HR_ATTACHMENT.EMP_NO IS NOT NULL ";
                }
                if (empJobHis > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND JOB_HIS.EMP_CODE IS NOT NULL";
                }
                if (empAchieve > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND ACHIEVE.EMP_CODE IS NOT NULL";
                }
                if (empInsuran > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND INSURAN.EMP_CODE IS NOT NULL";
                }
                if (empTraining > 0 && !IsEmpTable)
                {
                    sSQL = sSQL + " AND TRAINING.EMP_CODE IS NOT NULL";
                }
                // Own-key match requirements for EMP_ALW, TERMINATION and EMP_LVTX.
                if (empAllow > 0 & IsAllowInc)
                {
                    sSQL = sSQL + " AND EMP_ALW.EMP_NO IS NOT NULL";
                }
                if (empTermination > 0 & IsTerminInc)
                {
                    sSQL = sSQL + " AND TERMINATION.EMP_NO IS NOT NULL";
                }
                if (empLeavTx > 0 & IsEmp_LVTXInc)
                {
                    sSQL = sSQL + " AND EMP_LVTX.EMPCODE IS NOT NULL";
                }
                // Pairs EMPLEAVE and LEAV_TRX rows by ID when both are joined.
                if (empLeave > 0 && empLeavtrx > 0)
                    sSQL += " AND EMPLEAVE.ID = LEAV_TRX.ID ";

                // Same resignation codes as the iTrxFlag 1 builder. The added Length check does
                // not change behaviour, because splitting a non-empty string always returns at
                // least one element.
                string[] strCMRequire = (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.IncludeResign)) ? itemReportWriter.IncludeResign.Split(',') : null;
                if (strCMRequire != null && strCMRequire.Length != 0)
                {
                    sSQL = sSQL + " AND (";
                    int iTemp = 0;
                    foreach (string strCMValue in strCMRequire)
                    {
                        if (iTemp > 0)
                            sSQL += " OR ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "CM")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + this.GetBeginDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "'  AND '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "CY")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + "-1-1'  AND '" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + "-12-31')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "PM")
                            sSQL = sSQL + " ((EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + GetPreviousBeginDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "'  AND '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "')) ";
                        if (!string.IsNullOrEmpty(strCMValue) && strCMValue.Trim() == "PY")
                            sSQL = sSQL + " (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE<'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "') ";

                        iTemp++;
                    }
                    sSQL = sSQL + ") ";
                }
                else
                {
                    // Without codes, only employees with no last payment date, the 1900-01-01
                    // placeholder or a date after the period end are kept.
                    sSQL = sSQL + " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE='1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > '" + this.GetEndDate(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) + "') ";
                }

                // Company restriction from the session, skipped for an empty code or "ALL".
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sSQL = sSQL + " and EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

                // Appends the text returned by EMSGlobal.UserQuery() as raw SQL.
                sSQL += EMSGlobal.UserQuery();

                string sXQuery = "";
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    sXQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                // If the session filter is exactly the under-16 test on EMPSERV.AGE, it is
                // appended with EMPLOYEE.AGE in its place inside the subquery. Any other XQuery
                // text is appended unchanged. The comparison is exact, so one extra space skips
                // the substitution.
                if (sXQuery == " AND(EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.AGE < 16  ) )")
                    sSQL += "AND(EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPLOYEE.AGE < 16  ) )";
                else
                    sSQL += sXQuery;

                // Same HideWage call for "Y" and "Q" as in the other builder.
                if (sHideWages == "Y")
                {
                    HideWage(ref sSQL1, ref sSQL, ref xQuery);
                }
                if (sHideWages == "Q")
                {
                    HideWage(ref sSQL1, ref sSQL, ref xQuery);
                }

                // Same IN-list filters, but with the column name trimmed and bracketed, for
                // example T.[C] in ('A01','B02').
                if (dtSQL.Rows.Count != 0)
                {
                    string strUserSQL = "";
                    string strUserSQLAll = "";
                    for (int i = 0; i < dtSQL.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(dtSQL.Rows[i]["UserSQL"].ToString()))
                        {
                            strUserSQLAll = dtSQL.Rows[i]["UserSQL"].ToString();
                            if (strUserSQLAll.ToString().Contains(","))
                                strUserSQL = dtSQL.Rows[i]["TableName"].ToString() + ".[" + dtSQL.Rows[i]["ColumnName"].ToString().Trim() + "] in ('" + dtSQL.Rows[i]["UserSQL"].ToString().Replace("'", "''").Replace(",", "','") + "')";
                            else
                                strUserSQL = dtSQL.Rows[i]["TableName"].ToString() + ".[" + dtSQL.Rows[i]["ColumnName"].ToString().Trim() + "] in ('" + dtSQL.Rows[i]["UserSQL"].ToString().Replace("'", "''") + "')";

                            sSQL = sSQL + " AND " + strUserSQL;
                        }
                    }
                }

                // Unlike the iTrxFlag 1 builder, each date range is ANDed on its own, so a row
                // must fall inside every range given. Two rows give AND T.[A] between … AND T.[B]
                // between ….
                if (dtDateFromTo.Rows.Count != 0)
                {
                    string strUserSQLBetween = "";
                    for (int i = 0; i < dtDateFromTo.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(dtDateFromTo.Rows[i]["DateFrom"].ToString())
                            && !string.IsNullOrEmpty(dtDateFromTo.Rows[i]["DateTo"].ToString()))
                        {
                            strUserSQLBetween = dtDateFromTo.Rows[i]["TableName"].ToString() + ".[" + dtDateFromTo.Rows[i]["ColumnName"].ToString().Trim()
                                  + "] between '" + Convert.ToDateTime(dtDateFromTo.Rows[i]["DateFrom"]).ToString("yyyy-MM-dd").Trim()
                                  + "' AND '" + Convert.ToDateTime(dtDateFromTo.Rows[i]["DateTo"]).ToString("yyyy-MM-dd").Trim() + "'";
                            sSQL = sSQL + " AND " + strUserSQLBetween;
                        }
                    }
                }

                // Hire-date cutoff as yyyy-MM, from sPeriodTo for "F" with leave columns and from
                // the login period otherwise. The trailing space separates it from ORDER BY.
                string strActPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
                sSQL += (sYEFlag == "F" && (empLeave > 0 || empLeavtrx > 0)) ? " AND CONVERT(VARCHAR(7), EMPLOYEE.HIRED_DATE, 126) <= '" + sPeriodTo.Substring(0, 4) + "-" + sPeriodTo.Substring(4, 2) + "' " :
                       " AND CONVERT(VARCHAR(7), EMPLOYEE.HIRED_DATE, 126) <= '" + strActPeriod.Substring(0, 4) + "-" + strActPeriod.Substring(4, 2) + "' ";

                // Order keys are resolved exactly as in the iTrxFlag 1 builder, including the
                // substring checks against the finished query text.
                string[] strOrderBy1, strOrderBy2, strOrderBy3, strOrderBy4;
                strOrderBy1 = strOrderBy2 = strOrderBy3 = strOrderBy4 = null;
                if (sOrderBy1 != "1ST" && sOrderBy1 != "2ND" && sOrderBy1 != "3RD" && sOrderBy1 != "4TH")
                    strOrderBy1 = sOrderBy1.Split('.');

                if (sOrderBy2 != "1ST" && sOrderBy2 != "2ND" && sOrderBy2 != "3RD" && sOrderBy2 != "4TH")
                    strOrderBy2 = sOrderBy2.Split('.');

                if (sOrderBy3 != "1ST" && sOrderBy3 != "2ND" && sOrderBy3 != "3RD" && sOrderBy3 != "4TH")
                    strOrderBy3 = sOrderBy3.Split('.');

                if (sOrderBy4 != "1ST" && sOrderBy4 != "2ND" && sOrderBy4 != "3RD" && sOrderBy4 != "4TH")
                    strOrderBy4 = sOrderBy4.Split('.');

                // The level-1 reference leads when its column part occurs in the query; later
                // levels append references or ordinal columns.
                if (sOrderBy1 != "" && sOrderBy1 != "1ST" && sOrderBy1 != "2ND" && sOrderBy1 != "3RD" && sOrderBy1 != "4TH" && (strOrderBy1 != null && strOrderBy1.Length >= 2 && sSQL.Contains(strOrderBy1[1])))
                {
                    sSQL = sSQL + "ORDER BY " + strOrderBy1[1];
                    if (sOrderBy2 != "" && (strOrderBy2 != null && strOrderBy2.Length >= 2 && sSQL.Contains(strOrderBy2[1])))
                        sSQL = sSQL + ", " + strOrderBy2[1];
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && (strOrderBy3 != null && strOrderBy3.Length >= 2 && sSQL.Contains(strOrderBy3[1])))
                        sSQL = sSQL + ", " + strOrderBy3[1];
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && (strOrderBy4 != null && strOrderBy4.Length >= 2 && sSQL.Contains(strOrderBy4[1])))
                        sSQL = sSQL + ", " + strOrderBy4[1];
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "1ST")
                {
                    sSQL = sSQL + "ORDER BY " + sTable1 + "." + sColumn1;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sTable2 + "." + sColumn2;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sTable3 + "." + sColumn3;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy1 != "" && sOrderBy1 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sTable4 + "." + sColumn4;
                    if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                        sSQL += ", " + sOrderBy2;
                    else if (sOrderBy2 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy2 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy2 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy2 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sSQL.Contains(sOrderBy2))
                {
                    // Level 2 leads when level 1 gives no usable key.
                    sSQL = sSQL + "ORDER BY " + sOrderBy2;

                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "1ST")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn1;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn2;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn3;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy2 != "" && sOrderBy2 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn4;
                    if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                        sSQL += ", " + sOrderBy3;
                    else if (sOrderBy3 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy3 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy3 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy3 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sSQL.Contains(sOrderBy3))
                {
                    sSQL = sSQL + "ORDER BY " + sOrderBy3;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "1ST")
                {
                    sSQL = sSQL + "ORDER BY " + sTable1 + "." + sColumn1;
                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "2ND")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn2;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "3RD")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn3;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy3 != "" && sOrderBy3 == "4TH")
                {
                    sSQL = sSQL + "ORDER BY " + sColumn4;

                    if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                        sSQL += ", " + sOrderBy4;
                    else if (sOrderBy4 == "1ST")
                        sSQL = sSQL + ", " + sColumn1;
                    else if (sOrderBy4 == "2ND")
                        sSQL = sSQL + ", " + sColumn2;
                    else if (sOrderBy4 == "3RD")
                        sSQL = sSQL + ", " + sColumn3;
                    else if (sOrderBy4 == "4TH")
                        sSQL = sSQL + ", " + sColumn4;
                }
                else if (sOrderBy4 != "" && sSQL.Contains(sOrderBy4))
                    sSQL += "ORDER BY " + sOrderBy4;
                else if (sOrderBy4 != "" && sOrderBy4 == "1ST")
                    sSQL = sSQL + "ORDER BY " + sColumn1;
                else if (sOrderBy4 != "" && sOrderBy4 == "2ND")
                    sSQL = sSQL + "ORDER BY " + sColumn2;
                else if (sOrderBy4 != "" && sOrderBy4 == "3RD")
                    sSQL = sSQL + "ORDER BY " + sColumn3;
                else if (sOrderBy4 != "" && sOrderBy4 == "4TH")
                    sSQL = sSQL + "ORDER BY " + sColumn4;
            }
            #endregion
            #region zero value query

            // With ExcludeZeroValue "1", rows are kept only if at least one FLOAT or DECIMAL
            // column listed in ReportField, other than those of P_HTRX, is non-null and non-zero.
            // Each column contributes "(T.[C] IS NOT NULL AND T.[C] <> 0) OR ", and the last three
            // characters drop the final "OR ". Two columns give AND ( (A…) OR (B…) ).
            if (itemReportWriter.ExcludeZeroValue == "1")
            {
                string sAddWhereClause = string.Empty;
                if (DbConn.dbDataSet.Tables["ReportField"] != null && DbConn.dbDataSet.Tables["ReportField"].Rows.Count > 0)
                {
                    System.Data.DataView dv_fieldTypes = new System.Data.DataView(DbConn.dbDataSet.Tables["ReportField"]);
                    dv_fieldTypes.RowFilter = "FieldType = 'FLOAT' OR FieldType = 'DECIMAL'";
                    foreach (System.Data.DataRowView drv in dv_fieldTypes)
                    {
                        if (drv["TableName"].ToString().Trim() != "P_HTRX") sAddWhereClause += " (" + drv["TableName"].ToString().Trim() + ".[" + drv["ColumnName"].ToString().Trim() + "] IS NOT NULL AND " + drv["TableName"].ToString().Trim() + ".[" + drv["ColumnName"].ToString().Trim() + "]  <> 0 ) OR ";
                    }
                    sAddWhereClause = !string.IsNullOrEmpty(sAddWhereClause) ? sAddWhereClause.Substring(0, sAddWhereClause.Length - 3) : sAddWhereClause;
                }
                // When an ORDER BY was appended and some order key was set, the condition is
                // inserted one character before the last "ORDER BY". That is before the space
                // which precedes it, so the condition stays in the WHERE part. Otherwise the
                // condition goes at the end.
                if (sSQL.ToUpper().Contains("ORDER BY") && (!(string.IsNullOrEmpty(sOrderBy1) && string.IsNullOrEmpty(sOrderBy2) && string.IsNullOrEmpty(sOrderBy3) && string.IsNullOrEmpty(sOrderBy4))))
                {
                    if (!string.IsNullOrEmpty(sAddWhereClause.Trim()))
                        sSQL = sSQL.Insert(sSQL.ToUpper().LastIndexOf("ORDER BY") - 1, " AND (" + sAddWhereClause + ") ");

                }
                else
                {
                    if (!string.IsNullOrEmpty(sAddWhereClause.Trim()))
                        sSQL = sSQL + " AND (" + sAddWhereClause + ") ";
                }
            }

            #endregion
            // Runs the query into sTableName. On failure ErrMsg takes the connection's message,
            // and bResult stays false unless a later load overwrites it.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            // IsGroupingColsUnique receives the EMPTABLE name and all group settings. A true
            // result throws an exception carrying DbConn.ErrMsg.
            if (IsGroupingColsUnique(ref DbConn, "EMPTABLE", sGroupBy1, sGroupBy2, sGroupBy3, sGroupBy4, sColumn1, sTable1, sColumn2, sTable2, sColumn3, sTable3, sColumn4, sTable4))
            {
                bResult = false;
                throw new System.Exception(DbConn.ErrMsg);
            }
            // Group descriptions are filled only when the loaded table has rows. strGBColN maps a
            // TABLE.COLUMN group setting to the name passed to GetEmpDescriptionByCode; for
            // example EMPSERV.DEPARTMENT becomes DEPARTMENT_CODE. Unlisted settings leave the name
            // empty. Only level 1 maps EMPSERV.COMPANY.
            if (DbConn.dbDataSet.Tables.Contains(sTableName) && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                string strGBCol1 = "";
                string strGBCol2 = "";
                string strGBCol3 = "";
                string strGBCol4 = "";

                string strGBCol1Temp = "";
                string strGBCol2Temp = "";
                string strGBCol3Temp = "";
                string strGBCol4Temp = "";

                if (sGroupBy1.Trim().Equals("EMPLOYEE.RACE_CODE"))
                    strGBCol1 = "RACE_CODE";
                else if (sGroupBy1.Trim().Equals("EMPLOYEE.SEX"))
                    strGBCol1 = "SEX";
                else if (sGroupBy1.Trim().Equals("EMPSERV.DIVISION"))
                    strGBCol1 = "DIVISION";
                else if (sGroupBy1.Trim().Equals("EMPSERV.SECTION"))
                    strGBCol1 = "SECTION";
                else if (sGroupBy1.Trim().Equals("EMPSERV.DEPARTMENT"))
                    strGBCol1 = "DEPARTMENT_CODE";
                else if (sGroupBy1.Trim().Equals("EMPSERV.CATEGORY"))
                    strGBCol1 = "CATEGORY_CODE";
                else if (sGroupBy1.Trim().Equals("EMPSERV.COST_CENTRE"))
                    strGBCol1 = "COST_CENTRE_CODE";
                else if (sGroupBy1.Trim().Equals("EMPSERV.OCCUPATION"))
                    strGBCol1 = "OCCUPATION_CODE";
                else if (sGroupBy1.Trim().Equals("EMPLOYEE.NATIONAL_CODE"))
                    strGBCol1 = "NATIONAL_CODE";
                else if (sGroupBy1.Trim().Equals("EMPLOYEE.MARITAL_STATUS"))
                    strGBCol1 = "MARITAL_STATUS";
				else if (sGroupBy1.Trim().Equals("EMPSERV.COMPANY"))
                    strGBCol1 = "COMPANY";

                if (sGroupBy2.Trim().Equals("EMPLOYEE.RACE_CODE"))
                    strGBCol2 = "RACE_CODE";
                else if (sGroupBy2.Trim().Equals("EMPLOYEE.SEX"))
                    strGBCol2 = "SEX";
                else if (sGroupBy2.Trim().Equals("EMPSERV.DIVISION"))
                    strGBCol2 = "DIVISION";
                else if (sGroupBy2.Trim().Equals("EMPSERV.SECTION"))
                    strGBCol2 = "SECTION";
                else if (sGroupBy2.Trim().Equals("EMPSERV.DEPARTMENT"))
                    strGBCol2 = "DEPARTMENT_CODE";
                else if (sGroupBy2.Trim().Equals("EMPSERV.CATEGORY"))
                    strGBCol2 = "CATEGORY_CODE";
                else if (sGroupBy2.Trim().Equals("EMPSERV.COST_CENTRE"))
                    strGBCol2 = "COST_CENTRE_CODE";
                else if (sGroupBy2.Trim().Equals("EMPSERV.OCCUPATION"))
                    strGBCol2 = "OCCUPATION_CODE";
                else if (sGroupBy2.Trim().Equals("EMPLOYEE.NATIONAL_CODE"))
                    strGBCol2 = "NATIONAL_CODE";
                else if (sGroupBy2.Trim().Equals("EMPLOYEE.MARITAL_STATUS"))
                    strGBCol2 = "MARITAL_STATUS";

                if (sGroupBy3.Trim().Equals("EMPLOYEE.RACE_CODE"))
                    strGBCol3 = "RACE_CODE";
                else if (sGroupBy3.Trim().Equals("EMPLOYEE.SEX"))
                    strGBCol3 = "SEX";
                else if (sGroupBy3.Trim().Equals("EMPSERV.DIVISION"))
                    strGBCol3 = "DIVISION";
                else if (sGroupBy3.Trim().Equals("EMPSERV.SECTION"))
                    strGBCol3 = "SECTION";
                else if (sGroupBy3.Trim().Equals("EMPSERV.DEPARTMENT"))
                    strGBCol3 = "DEPARTMENT_CODE";
                else if (sGroupBy3.Trim().Equals("EMPSERV.CATEGORY"))
                    strGBCol3 = "CATEGORY_CODE";
                else if (sGroupBy3.Trim().Equals("EMPSERV.COST_CENTRE"))
                    strGBCol3 = "COST_CENTRE_CODE";
                else if (sGroupBy3.Trim().Equals("EMPSERV.OCCUPATION"))
                    strGBCol3 = "OCCUPATION_CODE";
                else if (sGroupBy3.Trim().Equals("EMPLOYEE.NATIONAL_CODE"))
                    strGBCol3 = "NATIONAL_CODE";
                else if (sGroupBy3.Trim().Equals("EMPLOYEE.MARITAL_STATUS"))
                    strGBCol3 = "MARITAL_STATUS";

                if (sGroupBy4.Trim().Equals("EMPLOYEE.RACE_CODE"))
                    strGBCol4 = "RACE_CODE";
                else if (sGroupBy4.Trim().Equals("EMPLOYEE.SEX"))
                    strGBCol4 = "SEX";
                else if (sGroupBy4.Trim().Equals("EMPSERV.DIVISION"))
                    strGBCol4 = "DIVISION";
                else if (sGroupBy4.Trim().Equals("EMPSERV.SECTION"))
                    strGBCol4 = "SECTION";
                else if (sGroupBy4.Trim().Equals("EMPSERV.DEPARTMENT"))
                    strGBCol4 = "DEPARTMENT_CODE";
                else if (sGroupBy4.Trim().Equals("EMPSERV.CATEGORY"))
                    strGBCol4 = "CATEGORY_CODE";
                else if (sGroupBy4.Trim().Equals("EMPSERV.COST_CENTRE"))
                    strGBCol4 = "COST_CENTRE_CODE";
                else if (sGroupBy4.Trim().Equals("EMPSERV.OCCUPATION"))
                    strGBCol4 = "OCCUPATION_CODE";
                else if (sGroupBy4.Trim().Equals("EMPLOYEE.NATIONAL_CODE"))
                    strGBCol4 = "NATIONAL_CODE";
                else if (sGroupBy4.Trim().Equals("EMPLOYEE.MARITAL_STATUS"))
                    strGBCol4 = "MARITAL_STATUS";

                // strGBColNTemp does the same for the ColumnTable columns behind "1ST" to "4TH";
                // for example DIVISION_CODE becomes DIVISION. Unlisted names pass through
                // unchanged. Only sColumn1 maps COMPANYCODE to COMPANY.
                if (sColumn1.Equals("RACE_CODE"))
                    strGBCol1Temp = "RACE_CODE";
                else if (sColumn1.Equals("SEX"))
                    strGBCol1Temp = "SEX";
                else if (sColumn1.Equals("DIVISION_CODE"))
                    strGBCol1Temp = "DIVISION";
                else if (sColumn1.Equals("SECTION_CODE"))
                    strGBCol1Temp = "SECTION";
                else if (sColumn1.Equals("DEPARTMENT_CODE"))
                    strGBCol1Temp = "DEPARTMENT_CODE";
                else if (sColumn1.Equals("CATEGORY_CODE"))
                    strGBCol1Temp = "CATEGORY_CODE";
                else if (sColumn1.Equals("COST_CENTRE_CODE"))
                    strGBCol1Temp = "COST_CENTRE_CODE";
                else if (sColumn1.Equals("OCCUPATION_CODE"))
                    strGBCol1Temp = "OCCUPATION_CODE";
                else if (sColumn1.Equals("NATIONAL_CODE"))
                    strGBCol1Temp = "NATIONAL_CODE";
                else if (sColumn1.Equals("MARITAL_STATUS"))
                    strGBCol1Temp = "MARITAL_STATUS";
                else if (sColumn1.Equals("COMPANYCODE"))
                    strGBCol1Temp = "COMPANY";
                else
                    strGBCol1Temp = sColumn1;

                if (sColumn2.Equals("RACE_CODE"))
                    strGBCol2Temp = "RACE_CODE";
                else if (sColumn2.Equals("SEX"))
                    strGBCol2Temp = "SEX";
                else if (sColumn2.Equals("DIVISION_CODE"))
                    strGBCol2Temp = "DIVISION";
                else if (sColumn2.Equals("SECTION_CODE"))
                    strGBCol2Temp = "SECTION";
                else if (sColumn2.Equals("DEPARTMENT_CODE"))
                    strGBCol2Temp = "DEPARTMENT_CODE";
                else if (sColumn2.Equals("CATEGORY_CODE"))
                    strGBCol2Temp = "CATEGORY_CODE";
                else if (sColumn2.Equals("COST_CENTRE_CODE"))
                    strGBCol2Temp = "COST_CENTRE_CODE";
                else if (sColumn2.Equals("OCCUPATION_CODE"))
                    strGBCol2Temp = "OCCUPATION_CODE";
                else if (sColumn2.Equals("NATIONAL_CODE"))
                    strGBCol2Temp = "NATIONAL_CODE";
                else if (sColumn2.Equals("MARITAL_STATUS"))
                    strGBCol2Temp = "MARITAL_STATUS";
                else
                    strGBCol2Temp = sColumn2;

                if (sColumn3.Equals("RACE_CODE"))
                    strGBCol3Temp = "RACE_CODE";
                else if (sColumn3.Equals("SEX"))
                    strGBCol3Temp = "SEX";
                else if (sColumn3.Equals("DIVISION_CODE"))
                    strGBCol3Temp = "DIVISION";
                else if (sColumn3.Equals("SECTION_CODE"))
                    strGBCol3Temp = "SECTION";
                else if (sColumn3.Equals("DEPARTMENT_CODE"))
                    strGBCol3Temp = "DEPARTMENT_CODE";
                else if (sColumn3.Equals("CATEGORY_CODE"))
                    strGBCol3Temp = "CATEGORY_CODE";
                else if (sColumn3.Equals("COST_CENTRE_CODE"))
                    strGBCol3Temp = "COST_CENTRE_CODE";
                else if (sColumn3.Equals("OCCUPATION_CODE"))
                    strGBCol3Temp = "OCCUPATION_CODE";
                else if (sColumn3.Equals("NATIONAL_CODE"))
                    strGBCol3Temp = "NATIONAL_CODE";
                else if (sColumn3.Equals("MARITAL_STATUS"))
                    strGBCol3Temp = "MARITAL_STATUS";
                else
                    strGBCol3Temp = sColumn3;

                if (sColumn4.Equals("RACE_CODE"))
                    strGBCol4Temp = "RACE_CODE";
                else if (sColumn4.Equals("SEX"))
                    strGBCol4Temp = "SEX";
                else if (sColumn4.Equals("DIVISION_CODE"))
                    strGBCol4Temp = "DIVISION";
                else if (sColumn4.Equals("SECTION_CODE"))
                    strGBCol4Temp = "SECTION";
                else if (sColumn4.Equals("DEPARTMENT_CODE"))
                    strGBCol4Temp = "DEPARTMENT_CODE";
                else if (sColumn4.Equals("CATEGORY_CODE"))
                    strGBCol4Temp = "CATEGORY_CODE";
                else if (sColumn4.Equals("COST_CENTRE_CODE"))
                    strGBCol4Temp = "COST_CENTRE_CODE";
                else if (sColumn4.Equals("OCCUPATION_CODE"))
                    strGBCol4Temp = "OCCUPATION_CODE";
                else if (sColumn4.Equals("NATIONAL_CODE"))
                    strGBCol4Temp = "NATIONAL_CODE";
                else if (sColumn4.Equals("MARITAL_STATUS"))
                    strGBCol4Temp = "MARITAL_STATUS";
                else
                    strGBCol4Temp = sColumn4;

                // For each result row and each set level, a fresh profile item carries the mapped
                // column name and the trimmed GBn value. The returned description is written to
                // GRPBYnDESCR. Example: level 1 "EMPSERV.DEPARTMENT" with GB1 'D01' calls
                // GetEmpDescriptionByCode with ColumnName DEPARTMENT_CODE and FieldValue D01.
                for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
                {
                    System.Data.DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                    try
                    {
                        if (sGroupBy1 != "")
                        {
                            // Reassigning the parameter leaves the caller's object untouched from
                            // here on. The ColumnName writes in the group-by steps earlier did
                            // change it.
                            itemReportWriter = new ReportWriterProfileItem();
                            if (sGroupBy1 != "1ST" && sGroupBy1 != "2ND" && sGroupBy1 != "3RD" && sGroupBy1 != "4TH")
                                itemReportWriter.ColumnName = strGBCol1;
                            else if (sGroupBy1 == "1ST")
                                itemReportWriter.ColumnName = strGBCol1Temp;
                            else if (sGroupBy1 == "2ND")
                                itemReportWriter.ColumnName = strGBCol2Temp;
                            else if (sGroupBy1 == "3RD")
                                itemReportWriter.ColumnName = strGBCol3Temp;
                            else if (sGroupBy1 == "4TH")
                                itemReportWriter.ColumnName = strGBCol4Temp;

                            itemReportWriter.FieldValue = dr["GB1"].ToString().Trim();
                            dr["GRPBY1DESCR"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                        }
                        if (sGroupBy2 != "")
                        {
                            itemReportWriter = new ReportWriterProfileItem();
                            if (sGroupBy2 != "1ST" && sGroupBy2 != "2ND" && sGroupBy2 != "3RD" && sGroupBy2 != "4TH")
                                itemReportWriter.ColumnName = strGBCol2;
                            else if (sGroupBy2 == "1ST")
                                itemReportWriter.ColumnName = strGBCol1Temp;
                            else if (sGroupBy2 == "2ND")
                                itemReportWriter.ColumnName = strGBCol2Temp;
                            else if (sGroupBy2 == "3RD")
                                itemReportWriter.ColumnName = strGBCol3Temp;
                            else if (sGroupBy2 == "4TH")
                                itemReportWriter.ColumnName = strGBCol4Temp;
                            itemReportWriter.FieldValue = dr["GB2"].ToString().Trim();
                            dr["GRPBY2DESCR"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                        }
                        if (sGroupBy3 != "")
                        {
                            itemReportWriter = new ReportWriterProfileItem();
                            if (sGroupBy3 != "1ST" && sGroupBy3 != "2ND" && sGroupBy3 != "3RD" && sGroupBy3 != "4TH")
                                itemReportWriter.ColumnName = strGBCol3;
                            else if (sGroupBy3 == "1ST")
                                itemReportWriter.ColumnName = strGBCol1Temp;
                            else if (sGroupBy3 == "2ND")
                                itemReportWriter.ColumnName = strGBCol2Temp;
                            else if (sGroupBy3 == "3RD")
                                itemReportWriter.ColumnName = strGBCol3Temp;
                            else if (sGroupBy3 == "4TH")
                                itemReportWriter.ColumnName = strGBCol4Temp;
                            itemReportWriter.FieldValue = dr["GB3"].ToString().Trim();
                            dr["GRPBY3DESCR"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                        }
                        if (sGroupBy4 != "")
                        {
                            itemReportWriter = new ReportWriterProfileItem();
                            if (sGroupBy4 != "1ST" && sGroupBy4 != "2ND" && sGroupBy4 != "3RD" && sGroupBy4 != "4TH")
                                itemReportWriter.ColumnName = strGBCol4;
                            else if (sGroupBy4 == "1ST")
                                itemReportWriter.ColumnName = strGBCol1Temp;
                            else if (sGroupBy4 == "2ND")
                                itemReportWriter.ColumnName = strGBCol2Temp;
                            else if (sGroupBy4 == "3RD")
                                itemReportWriter.ColumnName = strGBCol3Temp;
                            else if (sGroupBy4 == "4TH")
                                itemReportWriter.ColumnName = strGBCol4Temp;
                            itemReportWriter.FieldValue = dr["GB4"].ToString().Trim();
                            dr["GRPBY4DESCR"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception(ex.Message);
                    }
                }
            }

            #region "EmpDescription Code"
            // Per-column code descriptions are filled here only for reports without group levels 1
            // and 2. Grouped reports pass the data set to ChangeDescription2 instead.
            if (sGroupBy1 == "" && sGroupBy2 == "")
            {

                if (DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count; i++)
                    {
                        DataRow drCC = DbConn.dbDataSet.Tables["EmpColumnTable"].Rows[i];
                        // Columns that take part: CodeFlag 1 or 2, FUND_LEVY, and the sub-code
                        // columns. Below, CodeFlag 1 replaces the code with its description, and
                        // other flags show "code (description)".
                        if ((drCC["CodeFlag"].ToString() == "1" || drCC["CodeFlag"].ToString() == "2"
                            || drCC["ColumnName"].ToString().Trim() == "FUND_LEVY"
                            || drCC["ColumnName"].ToString().Trim().Contains("SUB_PRO_CODE")
                            || drCC["ColumnName"].ToString().Trim().Contains("SUB_REASON_TERMINATE_CODE")))
                        {
                            string sColName = string.Empty;
                            string sActColName = string.Empty;
                            try
                            {
                                // The real column name is recovered from the numbered alias as in
                                // the select builders. sColName keeps the alias text, which is
                                // used to address the cell.
                                string sColumnName = drCC["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                                bool bBracketsExist = drCC["ColumnName"].ToString().Trim().Contains("[");

                                if (drCC["ColumnMFlag"].ToString().Trim() != "0")
                                {
                                    int k = Convert.ToInt32(drCC["IDX"].ToString().Trim());
                                    if (k > 9)
                                        sColumnName = bBracketsExist ? "[" + sColumnName.Substring(0, sColumnName.Length - 2) + "]" : sColumnName.Substring(0, sColumnName.Length - 2);
                                    else
                                        sColumnName = bBracketsExist ? "[" + sColumnName.Substring(0, sColumnName.Length - 1) + "]" : sColumnName.Substring(0, sColumnName.Length - 1);
                                }
                                else
                                    sColumnName = bBracketsExist ? "[" + sColumnName + "]" : sColumnName;
                                sActColName = sColumnName;
                                sColName = drCC["ColumnName"].ToString().Trim();
                            }
                            catch
                            {
                                // If recovering the name throws, both names fall back to the alias
                                // text.
                                sActColName = drCC["ColumnName"].ToString().Trim();
                                sColName = drCC["ColumnName"].ToString().Trim();
                            }
                            DataTable dtEmpRep = DbConn.dbDataSet.Tables[sTableName];
                            for (int j = 0; j < dtEmpRep.Rows.Count; j++)
                            {
                                try
                                {
                                    DataRow drEmpRep = dtEmpRep.Rows[j];
                                    // FUND_LEVY columns with any other CodeFlag are processed only
                                    // on rows whose value is 'PR'.
                                    if ((drCC["CodeFlag"].ToString() == "1" || drCC["CodeFlag"].ToString() == "2"
                                        || drEmpRep[sColName].ToString().Trim() == "PR" || sColName.Contains("SUB_PRO_CODE") || sColName.Contains("SUB_REASON_TERMINATE_CODE")))
                                    {
                                        itemReportWriter = new ReportWriterProfileItem();
                                        itemReportWriter.TableName = drCC["TableName"].ToString().Trim();
                                        // EMP_PROS's CODE column is looked up under the name
                                        // PROGRESSION_CODE; every other column uses its real name.
                                        itemReportWriter.ColumnName = (drCC["TableName"].ToString() == "EMP_PROS" && sActColName == "CODE") ? "PROGRESSION_CODE" : sActColName;
                                        itemReportWriter.FieldValue = drEmpRep[sColName].ToString().Trim();

                                        // EmpNo is passed along only when the result has an EMP_NO
                                        // column.
                                        if (drEmpRep.Table.Columns.Contains("EMP_NO"))
                                        {
                                            itemReportWriter.EmpNo =  drEmpRep["EMP_NO"].ToString().Trim();
                                        }
                                        string sSubProCode = string.Empty;
                                        string sCodeDESC = string.Empty;
                                        // Three lookups: GetEmpDescriptionByCodeFORCFG for
                                        // approval-view columns, GetColumnValueForSubCode for
                                        // sub-code columns, and GetEmpDescriptionByCode for the
                                        // rest.
                                        if (drCC["TableName"].ToString() == "CFG_APPROVAL_VIEW")
                                        {
                                            sCodeDESC = GetEmpDescriptionByCodeFORCFG(ref DbConn, false, itemReportWriter);
                                        }
                                        else if (sColName.Contains("SUB_PRO_CODE") || sColName.Contains("SUB_REASON_TERMINATE_CODE"))
                                        {
                                            // The sub-code type is PRO when the column name
                                            // contains SUB_PRO_CODE and TER otherwise. CodeFlag 0
                                            // or 2 fetches the S_CODE value and 1 or 2 fetches the
                                            // S_DESC value, so flag 2 gets both.
                                            string sSubCodeType = (itemReportWriter.ColumnName.Trim().ToUpper().Contains("SUB_PRO_CODE")) ? "PRO" : "TER";
                                            if (drCC["CodeFlag"].ToString().Trim() == "0" || drCC["CodeFlag"].ToString().Trim() == "2")
                                                sSubProCode = GetColumnValueForSubCode(ref DbConn, false, itemReportWriter, "S_CODE", sSubCodeType);
                                            if (drCC["CodeFlag"].ToString().Trim() == "1" || drCC["CodeFlag"].ToString().Trim() == "2")
                                                sCodeDESC = GetColumnValueForSubCode(ref DbConn, false, itemReportWriter, "S_DESC", sSubCodeType);
                                        }
                                        else
                                        {
                                            if (sColName.Contains("SUB_PRO_CODE") || sColName.Contains("SUB_REASON_TERMINATE_CODE"))
                                                drEmpRep[sColName] = sSubProCode;
                                            else
                                                sCodeDESC = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                                        }

                                        // Flag 1 stores the description even when it is empty.
                                        // Otherwise a non-empty description is appended in
                                        // parentheses to the code, which is the fetched sub-code
                                        // for sub-code columns: 'D01' and 'Finance' give 'D01
                                        // (Finance)'. An empty description leaves just the trimmed
                                        // code.
                                        if (drCC["CodeFlag"].ToString().Trim() == "1")
                                        {
                                            drEmpRep[sColName] = sCodeDESC;
                                        }
                                        else
                                        {
                                            if (sCodeDESC != "")
                                            {
                                                if (sColName.Contains("SUB_PRO_CODE") || sColName.Contains("SUB_REASON_TERMINATE_CODE"))
                                                    drEmpRep[sColName] = sSubProCode + " (" + sCodeDESC + ")";
                                                else
                                                    drEmpRep[sColName] = drEmpRep[sColName].ToString().Trim() + " (" + sCodeDESC + ")";
                                            }
                                            else
                                            {
                                                if (sColName.Contains("SUB_PRO_CODE") || sColName.Contains("SUB_REASON_TERMINATE_CODE"))
                                                    drEmpRep[sColName] = sSubProCode;
                                                else
                                                    drEmpRep[sColName] = drEmpRep[sColName].ToString().Trim();
                                            }
                                        }
                                    }

                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                ChangeDescription2(ref DbConn);
            }

            #endregion "EmpDescription Code"
            #region "Merge EmpTable into EmpTrax"
            // Adds to EMPTRAX each EMPTABLE column it lacks, with the same data type. GB1, GB2,
            // GRPBY1DESCR and GRPBY2DESCR are left out.
            for (int i = 0; i < DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Count; i++)
            {
                string EmpTableColName = DbConn.dbDataSet.Tables["EMPTABLE"].Columns[i].ColumnName.ToUpper();
                if (EmpTableColName == "GB1"
                    || EmpTableColName == "GB2"
                    || EmpTableColName == "GRPBY1DESCR"
                    || EmpTableColName == "GRPBY2DESCR")  //Omit Grouping columns
                    continue;

                if (!DbConn.dbDataSet.Tables["EMPTRAX"].Columns.Contains(DbConn.dbDataSet.Tables["EMPTABLE"].Columns[i].ColumnName))
                    DbConn.dbDataSet.Tables["EMPTRAX"].Columns.Add(DbConn.dbDataSet.Tables["EMPTABLE"].Columns[i].ColumnName
                        , DbConn.dbDataSet.Tables["EMPTABLE"].Columns[i].DataType);
            }

            string sCompareEmpCodeTable = "";
            string columnName = "";

            // For each EMPTRAX row, the EMPCODE value finds the EMPTABLE rows with the same
            // EMP_NO. Rows with no EMPCODE value or no match are left as they are. When several
            // EMPTABLE rows match, only the first is copied.
            for (int i = 0; i < DbConn.dbDataSet.Tables["EMPTRAX"].Rows.Count; i++)
            {
                try
                {
                    if (DbConn.dbDataSet.Tables["EMPTRAX"].Columns.Contains("EMPCODE"))
                        sCompareEmpCodeTable = DbConn.dbDataSet.Tables["EMPTRAX"].Rows[i]["EMPCODE"].ToString().Trim();

                    DataRow[] drEmpTableResult = null;

                    if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("EMP_NO") && !string.IsNullOrEmpty(sCompareEmpCodeTable))
                        drEmpTableResult = DbConn.dbDataSet.Tables["EMPTABLE"].Select("EMP_NO='" + sCompareEmpCodeTable + "'");

                    if (drEmpTableResult == null)
                        continue;
                    if (drEmpTableResult.Length == 0)
                        continue;

                    for (int j = 0; j < DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Count; j++)
                    {
                        try
                        {
                            columnName = DbConn.dbDataSet.Tables["EMPTABLE"].Columns[j].ColumnName;
                            // Empty and DBNull values are not copied, so an EMPTRAX field that
                            // already holds data keeps it. Other values are written as trimmed
                            // text.
                            if (drEmpTableResult[0][columnName] != null && string.IsNullOrEmpty(drEmpTableResult[0][columnName].ToString()))
                            {
                                if (drEmpTableResult[0][columnName].GetType() == typeof(System.DateTime))
                                    DbConn.dbDataSet.Tables["EMPTRAX"].Rows[i][columnName] = System.Convert.ToDateTime("01/01/1900").Date;
                                continue;
                            }

                            DbConn.dbDataSet.Tables["EMPTRAX"].Rows[i][columnName] = drEmpTableResult[0][columnName].ToString().Trim();
                        }
                        catch (System.Exception)
                        {
                        }

                    }
                }
                catch (System.Exception)
                {
                }

            }

            #endregion "Merge EmpTable into EmpTrax"
            #region "P_HTRX Table"

            // Unless the class field IsP_HTRXInclude is set, each EMPTABLE row is also appended to
            // EMPTRAX as a new row, in addition to the merge into existing rows above.
            if (!IsP_HTRXInclude)
            {
                try
                {
                    if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("FUND_LEVY"))
                    {
                        // This load replaces bResult, so the method then returns whether
                        // EMPTABLE_PR loaded rather than whether the main query did. The table
                        // holds every employee's FUND_LEVY and PR_APPROVE_DATE for the class
                        // lookup.
                        bResult = DbConn.OpenTable("Select EMP_NO,FUND_LEVY,PR_APPROVE_DATE  FROM EMPLOYEE", false, "EMPTABLE_PR");
                        for (int i = 0; i < DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count; i++)
                        {
                            DataRow drEmpTrax = DbConn.dbDataSet.Tables["EMPTRAX"].NewRow();
                            // drPR[0] is read without a length check, so each EMPTABLE EMP_NO is
                            // expected to exist in EMPLOYEE.
                            DataRow[] drPR = DbConn.dbDataSet.Tables["EMPTABLE_PR"].Select("EMP_NO='" + DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i]["EMP_NO"].ToString().Trim() + "'");
                            // GetClassType receives the employee's FUND_LEVY, PR_APPROVE_DATE
                            // (1900-01-01 when blank) and the login period. Its result replaces
                            // every field whose name contains FUND_LEVY.
                            string sCLASSType = GetClassType(drPR[0]["FUND_LEVY"].ToString().Trim(), System.Convert.ToDateTime(string.IsNullOrEmpty(drPR[0]["PR_APPROVE_DATE"].ToString()) ? "1900-01-01" : drPR[0]["PR_APPROVE_DATE"]), ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString());

                            for (int j = 0; j < DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Count; j++)
                            {
                                string sFieldName = DbConn.dbDataSet.Tables["EMPTABLE"].Columns[j].ColumnName;
                               
                                // Only non-empty values are copied, and only into columns EMPTRAX
                                // has.
                                if (DbConn.dbDataSet.Tables["EMPTRAX"].Columns.Contains(sFieldName) && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i][sFieldName].ToString()))
                                    drEmpTrax[sFieldName] = DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i][sFieldName];
                                if (sFieldName.Contains("FUND_LEVY"))
                                {
                                    drEmpTrax[sFieldName] = sCLASSType;
                                    DataRow[] drDefineField = DbConn.dbDataSet.Tables["ColumnTable"].Select("ColumnName='" + sFieldName + "'");
                                    string sCodeDesc = "";
                                    // FW_LEVY is read for the session Year and the half-year of
                                    // the session Month: months 1–6 give PERIOD_PART 1 and months
                                    // 7–12 give 2, so month 8 gives 2. The CASE is evaluated by
                                    // SQL on the month number written into the text.
                                    string sLevyQuery = "Select [DESCRIPTION] From FW_LEVY Where CLASS='" + sCLASSType.Replace("'", "''") + "' AND [YEAR]='" + Lorrerex.WebUtil.LoginSession.Year + "' AND PERIOD_PART= CASE WHEN " + System.Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month) + "<=6 THEN 1 ELSE 2 END";

                                    // The description is fetched only for CodeFlag 1 or 2. Flag 1
                                    // with a description stores it alone; otherwise the field
                                    // holds "class (description)" or the class alone, so 'A' and
                                    // 'Basic' give 'A (Basic)'.
                                    if (drDefineField[0]["CodeFlag"].ToString().Trim() == "1" || drDefineField[0]["CodeFlag"].ToString().Trim() == "2")
                                        DbConn.ExecuteScalar(sLevyQuery, false, ref sCodeDesc);
                                    if (drDefineField[0]["CodeFlag"].ToString().Trim() == "1" && sCodeDesc != "")
                                        drEmpTrax[sFieldName] = sCodeDesc;
                                    else
                                    {
                                        if (sCodeDesc != "")
                                            drEmpTrax[sFieldName] = sCLASSType.Trim() + " (" + sCodeDesc + ")";
                                        else
                                            drEmpTrax[sFieldName] = sCLASSType.Trim();
                                    }
                                }

                            }
                            DbConn.dbDataSet.Tables["EMPTRAX"].Rows.Add(drEmpTrax);
                        }
                    }
                    else
                    {
                        // Without a FUND_LEVY column, every field present in EMPTRAX is copied as
                        // it is, and an empty HOUR becomes 0.
                        for (int i = 0; i < DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count; i++)
                        {
                            DataRow drEmpTrax = DbConn.dbDataSet.Tables["EMPTRAX"].NewRow();
                            for (int j = 0; j < DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Count; j++)
                            {
                                string sFieldName = DbConn.dbDataSet.Tables["EMPTABLE"].Columns[j].ColumnName;
                                if (!DbConn.dbDataSet.Tables["EMPTRAX"].Columns.Contains(sFieldName))
                                    continue;
                                try
                                {
                                    if (sFieldName == "HOUR")
                                    {
                                        if (string.IsNullOrEmpty(DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i][sFieldName].ToString()))
                                            drEmpTrax[sFieldName] = 0;
                                        else
                                            drEmpTrax[sFieldName] = DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i][sFieldName];
                                    }
                                    else
                                        drEmpTrax[sFieldName] = DbConn.dbDataSet.Tables["EMPTABLE"].Rows[i][sFieldName];
                                }
                                catch (System.Exception ex)
                                {
                                    ErrMsg = ex.Message;
                                }
                            }
                            DbConn.dbDataSet.Tables["EMPTRAX"].Rows.Add(drEmpTrax);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ErrMsg = ex.Message;
                }
            }

            #endregion "P_HTRX Table"

            #region "count and total"
            // A copy of ColumnTable whose names are normalised the same way as the select aliases
            // (spaces to underscores, brackets removed), so GTOTAL column names can be matched
            // against it. For example, '[BASIC PAY]' becomes BASIC_PAY.
            System.Data.DataTable dtColumnTable = new System.Data.DataTable();
            dtColumnTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();

            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
                dtColumnTable.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
            #region "insert count"
            // One grand-total row. The Count column gets the number of EMPTRAX rows. Each other
            // GTOTAL column that matches a FLOAT, DOUBLE, SINGLE or DECIMAL column is summed, and
            // the remaining columns stay empty.
            DataRow drTotalCount = DbConn.dbDataSet.Tables["GTOTAL"].NewRow();
            Library base_library = new Library();
            #endregion

            for (int k = 0; k < DbConn.dbDataSet.Tables["GTOTAL"].Columns.Count; k++)
            {
                Decimal dSum = 0;
                string sTotalFieldName = DbConn.dbDataSet.Tables["GTOTAL"].Columns[k].ToString().Trim();
                if (sTotalFieldName.Equals("Count"))
                    drTotalCount[sTotalFieldName] = (DbConn.dbDataSet.Tables.Contains("EMPTRAX") && DbConn.dbDataSet.Tables["EMPTRAX"] != null) ? DbConn.dbDataSet.Tables["EMPTRAX"].Rows.Count : 0;
                else
                {
                    DataRow[] drColumnTable = dtColumnTable.Select("ColumnName='" + sTotalFieldName + "'");
                    if (drColumnTable.Length == 0)
                        continue;
                    if (drColumnTable[0]["FieldType"].ToString().Trim().ToUpper().Contains("FLOAT") || drColumnTable[0]["FieldType"].ToString().Trim().ToUpper().Contains("DOUBLE")
                        || drColumnTable[0]["FieldType"].ToString().Trim().ToUpper().Contains("SINGLE") || drColumnTable[0]["FieldType"].ToString().Trim().ToUpper().Contains("DECIMAL"))
                    {
                        foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTRAX"].Rows)
                        {
                            // Masked values containing asterisks are skipped and blanks count as
                            // 0, so '100.50', '', '**********' and '49.50' sum to 150.00. Any
                            // other non-numeric text makes Convert.ToDecimal throw.
                            if (dr[sTotalFieldName.Replace("[","").Replace("]", "")].ToString().Contains("**********"))
                            {
                                continue;
                            }
                            dSum = dSum + ((dr[sTotalFieldName.Replace("[", "").Replace("]", "")].ToString().Trim() == "") ? System.Convert.ToDecimal(0) : System.Convert.ToDecimal(dr[sTotalFieldName.Replace("[", "").Replace("]", "")].ToString()));
                        }
                        // When wages are hidden with "Y", numeric totals are stored as DBNull; "Q"
                        // keeps the sum.
                        if (sHideWages == "Y")
                            drTotalCount[sTotalFieldName] = System.DBNull.Value;
                        else
                            drTotalCount[sTotalFieldName] = dSum;
                    }
                }
            }
            DbConn.dbDataSet.Tables["GTOTAL"].Rows.Add(drTotalCount);
            #endregion
            #region "get sub total"
            // Subtotals are computed only for grouped reports whose EMPTRAX has rows.
            if (sGroupBy1.Trim() != "")
            {
                if (DbConn.dbDataSet.Tables["EMPTRAX"].Rows.Count > 0) SubCount(ref DbConn, DbConn.dbDataSet.Tables["EMPTRAX"]);
            }
            #endregion
            // bResult holds the main query's load result, or the EMPTABLE_PR load result when the
            // FUND_LEVY branch ran.
            return bResult;
        }

        /// <summary>
        /// Normalises a numeric filter value for SQL. It parses the value with Convert.ToDecimal,
        /// which uses the current culture, and writes it back with the invariant culture. Example:
        /// ' 1500.25 ' under en-US gives 1500.25, and '12,5' under a comma-decimal culture gives
        /// 12.5. Empty or non-numeric text throws FormatException, which stops the query build.
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            return System.Convert.ToDecimal(sValue.Trim()).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// After trimming, accepts one or two characters drawn from = &lt; &gt; !, such as =,
        /// &gt;=, &lt;&gt; or !=, or LIKE and NOT LIKE in any case. Anything else, including null,
        /// throws ArgumentException. The untrimmed original is returned, so ' &gt;= ' passes and
        /// comes back with its spaces.
        /// </summary>
        private static string SqlCompareOperator(string sOperator)
        {
            if (sOperator == null || !Regex.IsMatch(sOperator.Trim(), @"^(?:[=<>!]{1,2}|(?:NOT\s+)?LIKE)$", RegexOptions.IgnoreCase))
                throw new System.ArgumentException("Invalid comparison operator: " + sOperator);
            return sOperator;
        }

        /// <summary>
        /// Accepts one or more dot-separated parts, each a run of word characters or a bracketed
        /// name without ']', such as EMPSERV.DEPARTMENT or [EMP SERV].[DEPT CODE]. Spaces outside
        /// brackets, quotes, commas and other symbols throw ArgumentException, and null also
        /// throws. The untrimmed original is returned.
        /// </summary>
        private static string SqlColumnReference(string sColumn)
        {
            if (sColumn == null || !Regex.IsMatch(sColumn.Trim(), @"^(?:\[[^\]]+\]|\w+)(?:\.(?:\[[^\]]+\]|\w+))*$"))
                throw new System.ArgumentException("Invalid column reference: " + sColumn);
            return sColumn;
        }
    }
}
