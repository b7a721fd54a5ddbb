/*
 * Builds the data and the Excel layout for prompt-driven employee reports. Each settings row in
 * the PROMPT table belongs to one user and names a source table, a date field, a report type (OTH,
 * SVS or FREE) and a month window. The loader methods turn each row into a DataTable of matching
 * employees inside the shared DbConnect.dbDataSet. The WriteToExcel methods then read those tables
 * back by the same derived names, filter them by SelectParam and write headings, `<#Table.Column>`
 * placeholders and totals into a workbook template. Smaller helpers compute date windows, store
 * and check the child-care leave code list in E_SETUP0, and read dashboard and mail-log data
 * through parameterized queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Diagnostics;
using Aspose.Cells;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Keeps no database state of its own. Each database method works on the DbConnect passed in,
    /// and most results land in that connection's dbDataSet under fixed names (TempTable1,
    /// CodeTemp, FieldTable, dtCheckParam) or under names derived from prompt field names. A later
    /// call on the same connection therefore replaces or reuses tables that an earlier call left
    /// there.
    /// </summary>
    public class AutoPromptAdapter
    {
        /// <summary>
        /// Holds the last error text from a failed database step. Methods assign it, but nothing in
        /// this class ever clears it, so a message stays until another one replaces it.
        /// EnhanceChildCareCodeInput_Validate treats any non-empty value as a failure.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Loads one user's prompt settings rows into dbDataSet under sTableName. Only the
        /// supported source tables are included, and rows are ordered by REPCODE. Returns the
        /// OpenTable result and copies the connection's error text into ErrMsg on failure. The
        /// caller reads the rows from the data set, not from the return value.
        /// </summary>
        public bool OpenPromptSetTablebyUserId(ref DbConnect DBConn, bool bWithTrans, AutoPromptProfileItem itemAutoPrompt, string sTableName)
        {
            string sSql = string.Empty;
            // The customization check runs first. For that setup with report type OTH, the report
            // type in the query is fixed to 'OTH' and HR_DYNAMIC_DTL joins the allowed tables.
            // Only this comparison trims RptType; the other branches use it as given.
            if (EPayrollSession.Customize_Company == "ZENNETOR" && itemAutoPrompt.RptType.ToString().Trim() == "OTH")
            {
                sSql = "select  * from PROMPT where RPTTYPE='OTH' and USERID='" + SqlText(itemAutoPrompt.UserId) + "' and TABLENAME in('EMPLOYEE','EMPLOYMT','EMP_PROS','EMPMISC','VACCINATION','TRAINING','HR_DYNAMIC_DTL','LEAV_TRX') order by REPCODE";
            }
            else
            {
                // Outside that customization, Singapore keeps every OTH REPCODE, while other
                // countries drop REPCODE 15, 18 and 20 when the type is OTH. For any other report
                // type, both country branches produce the same filter.
                if (EPayrollSession.Country == "SINGAPORE")
                    sSql = "select  * from PROMPT where RPTTYPE='" + SqlText(itemAutoPrompt.RptType) + "' and USERID='" + SqlText(itemAutoPrompt.UserId) + "' and TABLENAME in('EMPLOYEE','EMPLOYMT','EMP_PROS','EMPMISC','VACCINATION','TRAINING','LEAV_TRX') order by REPCODE";
                else
                    sSql = "select  * from PROMPT where RPTTYPE='" + SqlText(itemAutoPrompt.RptType) + "' and USERID='" + SqlText(itemAutoPrompt.UserId) + "' and TABLENAME in('EMPLOYEE','EMPLOYMT','EMP_PROS','EMPMISC','VACCINATION','TRAINING','LEAV_TRX')" + (itemAutoPrompt.RptType == "OTH" ? " and (REPCODE not IN('15','18','20') AND RPTTYPE='OTH')" : "") + " order by REPCODE";
            }
            // OpenTable stores the result in DBConn.dbDataSet under sTableName and replaces any
            // earlier table of that name.
            bool bRet = DBConn.OpenTable(sSql, bWithTrans, sTableName);
            if (bRet == false)
                ErrMsg = DBConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Looks up one prompt row by report type, report code and user, and copies RPTTYPE,
        /// REPCODE, FIELDNAME and TABLENAME into a new item. When no row matches, the returned item
        /// carries only its default values. A failed query is reported only through ErrMsg.
        /// </summary>
        public AutoPromptProfileItem GetAutoPromptProfileItem(ref DbConnect DBConn, bool bWithTrans, AutoPromptProfileItem itemAutoPrompt)
        {
            string sSql = "select * from PROMPT where RPTTYPE='" + SqlText(itemAutoPrompt.RptType) + "' and REPCODE='" + SqlText(itemAutoPrompt.RptCode) + "' and USERID='" + SqlText(itemAutoPrompt.UserId) + "'";
            // The result goes into the shared CodeTemp table and replaces whatever an earlier call
            // left under that name.
            bool bRet = DBConn.OpenTable(sSql, bWithTrans, "CodeTemp");
            if (bRet == false)
                ErrMsg = DBConn.ErrMsg;
            AutoPromptProfileItem newItemAutoPromt = new AutoPromptProfileItem();
            // If several rows match, only the first is copied.
            if (DBConn.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
            {
                DataRow dr = DBConn.dbDataSet.Tables["CodeTemp"].Rows[0];
                newItemAutoPromt.RptType = dr["RPTTYPE"].ToString();
                newItemAutoPromt.RptCode = dr["REPCODE"].ToString();
                newItemAutoPromt.FieldName = dr["FIELDNAME"].ToString();
                newItemAutoPromt.TableName = dr["TABLENAME"].ToString();
            }
            return newItemAutoPromt;
        }

        /// <summary>
        /// Writes edited settings back to PROMPT. With a positive ID it first reads the stored row
        /// and compares it with the new values. Any difference widens the update from this user's
        /// row to every row with the same REPCODE and RPTTYPE, whoever owns it. With an ID of zero
        /// or less, no comparison runs and only the caller's row is updated. Returns the
        /// ExecuteNonQuery result and copies the error text into ErrMsg on failure.
        /// </summary>
        public bool UpdatePromptProfileItem(ref DbConnect DBConn, bool bWithTrans, AutoPromptProfileItem itemAutoPrompt)
        {
            bool bRet = false;
            // Becomes true as soon as any compared column differs from the stored row. It decides
            // which WHERE clause the update uses below.
            bool bIsActionCommitLog = false;
            DataTable dt = new DataTable();
            string sSql = "";
            if (itemAutoPrompt.ID > 0)
            {
                sSql = "SELECT * FROM PROMPT WHERE ID=" + itemAutoPrompt.ID.ToString();
                // FillTable reads into the local dt, not into the shared data set, so the other
                // tables in dbDataSet stay as they are.
                bRet = DBConn.FillTable(sSql, bWithTrans, ref dt);
                if (bRet == false)
                {
                    ErrMsg = DBConn.ErrMsg;
                    return bRet;
                }
                else if (dt != null && dt.Rows.Count > 0)
                {
                    // Stored and new values are compared as trimmed text. A numeric column such as
                    // PRDMTH therefore counts as unchanged only when its stored text equals the
                    // new integer's ToString exactly. For example, stored '3' equals new value 3.
                    string sEnableCmp_1 = dt.Rows[0]["ENABLED"].ToString().Trim();
                    string sPrdMonth_2 = dt.Rows[0]["PRDMTH"].ToString().Trim();
                    string sOptions_3 = dt.Rows[0]["OPTIONS"].ToString().Trim();
                    string sMonthValue_4 = dt.Rows[0]["MONTHVALUE"].ToString().Trim();
                    string sRepDesc_5 = dt.Rows[0]["REPDESC"].ToString().Trim();
                    string sFieldName_6 = dt.Rows[0]["FIELDNAME"].ToString().Trim();

                    // Example: stored ENABLED '1' and new Enabled '0' set the flag. The update
                    // below then applies the new settings to every user's copy of this report row.
                    if (sEnableCmp_1 != itemAutoPrompt.Enabled.Trim())
                        bIsActionCommitLog = true;
                    if (sPrdMonth_2 != itemAutoPrompt.PrdMonth.ToString().Trim())
                        bIsActionCommitLog = true;
                    if (sOptions_3 != itemAutoPrompt.Options.ToString().Trim())
                        bIsActionCommitLog = true;
                    if (sMonthValue_4 != itemAutoPrompt.MonthValue.ToString().Trim())
                        bIsActionCommitLog = true;
                    if (sRepDesc_5 != itemAutoPrompt.RptDescr.Trim())
                        bIsActionCommitLog = true;
                    // FIELDNAME is compared only for SVS, in line with the update below, which
                    // writes FIELDNAME only for SVS.
                    if (itemAutoPrompt.RptType == "SVS")
                    {
                        if (sFieldName_6 != itemAutoPrompt.FieldName.Trim())
                            bIsActionCommitLog = true;
                    }
                }
            }

            // PRDMTH, OPTIONS and MONTHVALUE are inserted unquoted, as numeric literals from their
            // ToString. ENABLED goes through SqlText. REPDESC and FIELDNAME double their quotes
            // inline and treat null as empty text.
            sSql = "update PROMPT set ENABLED='" + SqlText(itemAutoPrompt.Enabled) + "',PRDMTH=" + itemAutoPrompt.PrdMonth.ToString() + ",OPTIONS=" + itemAutoPrompt.Options.ToString() + ",MONTHVALUE=" + itemAutoPrompt.MonthValue.ToString() + " ";
            if (itemAutoPrompt.RptType == "SVS")
            {
                sSql += (",REPDESC='" + (itemAutoPrompt.RptDescr ?? "").Replace("'", "''") + "', FIELDNAME = '" + (itemAutoPrompt.FieldName ?? "").Replace("'", "''") + "' ");
            }
            else
            {
                sSql += (",REPDESC='" + (itemAutoPrompt.RptDescr ?? "").Replace("'", "''") + "'");
            }
            // When something changed, the USERID condition is left out, so the same settings reach
            // every user's row for this REPCODE and RPTTYPE. Otherwise only the caller's row
            // changes. Example: a user re-saves identical values, the flag stays false, and only
            // that user's row is touched.
            if (bIsActionCommitLog)
            {
                sSql = sSql + "where REPCODE='" + SqlText(itemAutoPrompt.RptCode) + "' and RPTTYPE='" + SqlText(itemAutoPrompt.RptType) + "'";
            }
            else
                sSql = sSql + "where USERID='" + SqlText(itemAutoPrompt.UserId) + "' and REPCODE='" + SqlText(itemAutoPrompt.RptCode) + "' and RPTTYPE='" + SqlText(itemAutoPrompt.RptType) + "'";
            bRet = DBConn.ExecuteNonQuery(sSql, bWithTrans);
            if (bRet == false)
                ErrMsg = DBConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Loads the user's enabled prompt rows into sTableName, ordered by RPTTYPE and then
        /// REPCODE. Both WriteToExcel methods call it with 'FieldTable' and walk those rows to lay
        /// out their sheets. Returns the OpenTable result and copies the error into ErrMsg on
        /// failure.
        /// </summary>
        public bool OpenFieldTable(ref DbConnect DbConn, bool bWithTrans,AutoPromptProfileItem itemAutoPrompt, string sTableName)
        {
            string a = string.Empty;

            // The customization adds HR_DYNAMIC_DTL to the allowed source tables.
            if (EPayrollSession.Customize_Company == "ZENNETOR")
                a = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND  TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','HR_DYNAMIC_DTL','LEAV_TRX') ";
            else
                a = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND  TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','LEAV_TRX') ";
            // The UNION adds the user's dtTaken row, enabled or not, only when the user has
            // exactly one enabled ECHILD_DATE row. The taken-leave section therefore follows the
            // child-care setting. UNION also removes exact duplicate rows, and the closing ORDER
            // BY sorts the combined result rather than the second SELECT alone.
            a = a + @"
 UNION 
 SELECT * FROM PROMPT where USERID = '" + SqlText(itemAutoPrompt.UserId) + @"' AND FIELDNAME = 'dtTaken'
 AND(select COUNT(*) from PROMPT WHERE USERID = '" + SqlText(itemAutoPrompt.UserId) + @"' AND ENABLED = '1' AND FIELDNAME = 'ECHILD_DATE') = 1 order by RPTTYPE,REPCODE";
            
            bool b = DbConn.OpenTable(a, bWithTrans, sTableName);
            if (b == false)
                ErrMsg = DbConn.ErrMsg;
            return b;
        }

        /// <summary>
        /// Older loader: it runs one query per prompt row of the user, enabled or not. Each result
        /// is left in DbConn.dbDataSet under a name derived from the field. Disabled rows are still
        /// queried and then emptied. iCount ends as the number of result tables that held real
        /// rows. Any table left empty gets one row with EMP_NO 'NODATA'. Returns the connection's
        /// data set itself, including TempTable1 and every other table loaded on it.
        /// </summary>
        public DataSet OpenDataTablebyDateField(ref DbConnect DbConn, bool bWithTrans, AutoPromptProfileItem itemAutoPrompt, ref int iCount)
        {
            // iCount is reset so that it counts only the tables filled by this call.
            iCount = 0;

            string sSQL = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' order by RPTTYPE,REPCODE";
            // Unlike OpenFieldTable, this takes every row regardless of ENABLED or TABLENAME, and
            // the later branches decide which rows produce tables.
            bool b = DbConn.OpenTable(sSQL, bWithTrans, "TempTable1");
            if (b == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                string RptType = "";
                string RepCode = "";
                string FieldName = "";
                string TableName = "";
                int Options = 0;
                int MonthValue = 0;
                // The period is read as yyyyMM: '202406' becomes '2024-06-01', the start date for
                // the OTH and FREE windows below. A period shorter than six characters makes
                // Substring throw.
                string sDefaultPeriod = itemAutoPrompt.Period.Substring(0, 4) + "-" + itemAutoPrompt.Period.Substring(4, 2) + "-01";

                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["TempTable1"].Rows[i];
                    RptType = dr["RPTTYPE"].ToString().Trim();
                    RepCode = dr["REPCODE"].ToString().Trim();
                    FieldName = dr["FIELDNAME"].ToString().Trim();
                    TableName = dr["TABLENAME"].ToString().Trim();
                    // Int32.Parse throws on an empty or non-numeric OPTIONS or MONTHVALUE, which
                    // ends the whole loop.
                    Options = Int32.Parse(dr["OPTIONS"].ToString());
                    MonthValue = Int32.Parse(dr["MONTHVALUE"].ToString().Trim());

                    // OTH rows either query EMPLOYEE directly or join EMPLOYMT or EMP_PROS. OTH
                    // rows naming any other table produce no result table here.
                    if (RptType == "OTH")
                    {
                        if (TableName == "EMPLOYEE")
                        {
                            // For any EMPLOYEE date field other than DOB, the window runs from the
                            // first day of the period month to the last day of the month
                            // MonthValue months later. Example: period 202406 with MonthValue 2
                            // gives between '2024-06-01' and '2024-08-31'.
                            if (FieldName != "DOB")
                            {
                                // Style 103 turns each date into dd/mm/yyyy text, so these columns
                                // reach the report as strings, not as dates.
                                sSQL = @"select EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," + FieldName + ",103)" + FieldName + @" from " + TableName + @" where " + 
                                    FieldName + @" between '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' ";
                                // The company code comes from the EPayrollToken in the web session
                                // and narrows the rows to one company. An empty code or 'ALL' adds
                                // no company condition.
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // DOB matches on birth month only; year and day are ignored. Style 12
                            // gives yymmdd, so characters 3 and 4 are the month, which must appear
                            // in the list from GetBirthMonthRange. Example: period 202411 with
                            // MonthValue 3 keeps birthdays in '11','12','01','02'.
                            if (FieldName == "DOB")
                            {
                                sSQL = "select EMP_NO, EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," +
                                    FieldName + ",103)DOB from EMPLOYEE where substring(CONVERT(CHAR(6),DOB,12),3,2) in (" + GetBirthMonthRange(sDefaultPeriod, MonthValue) + ") ";
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // Added for both EMPLOYEE branches. It keeps employees whose
                            // termination date is empty, null or 01/01/1900, or falls after the
                            // first day of the login period.
                            sSQL = sSQL + " AND (EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) ) ";
                            // The table name drops underscores: HIRED_DATE becomes HIREDDATE. The
                            // WriteToExcel methods rebuild the same name to find this table.
                            string sTempTablename = FieldName.Replace("_", "");
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename);

                            //if ENABLED ="0", clear the data, no need to display on RDL and EXCEL
                            if (dr["ENABLED"].ToString() == "0")
                            {
                                DbConn.dbDataSet.Tables[sTempTablename].Clear();
                            }

                            // A table with rows adds one to iCount, however many rows it holds.
                            // Its department and occupation codes are then replaced by
                            // descriptions from CompanynameAdapter, with two lookups per row.
                            if (DbConn.dbDataSet.Tables.Contains(sTempTablename))
                                if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                                {
                                    iCount = iCount + 1;
                                    CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                    for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename].Rows.Count; j++)
                                    {
                                        DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename].Rows[j];
                                        drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                        drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                    }

                                }

                            // An empty result, including one just cleared for a disabled row, gets
                            // a single blank row with EMP_NO 'NODATA', so the table always exists
                            // with at least one row. This runs after the counting above, so the
                            // filler row does not raise iCount.
                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count == 0)
                            {
                                DataRow newRow = DbConn.dbDataSet.Tables[sTempTablename].NewRow();
                                DbConn.dbDataSet.Tables[sTempTablename].Rows.Add(newRow);
                                DbConn.dbDataSet.Tables[sTempTablename].Rows[0]["EMP_NO"] = "NODATA";
                            }

                        }

                        // EMPLOYMT and EMP_PROS rows are joined to EMPLOYEE on EMP_NO, and the
                        // window is applied to the B table's date column. Unlike the EMPLOYEE
                        // branch, this path adds no termination condition.
                        if (TableName == "EMPLOYMT" || TableName == "EMP_PROS")
                        {
                            sSQL = "select A.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," +
                                FieldName + ",103)" + FieldName + @" from EMPLOYEE A," + TableName + @" B where A.EMP_NO=B.EMP_NO and B." +
                                FieldName + " between '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' ";
                            // Here the company condition is qualified with alias A, because both
                            // joined tables are in the FROM clause.
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL = sSQL + "and A.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            string sTempTablename = FieldName.Replace("_", "");
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename);

                            //if ENABLED ="0", clear the data, no need to display on RDL and EXCEL
                            if (dr["ENABLED"].ToString() == "0")
                            {
                                DbConn.dbDataSet.Tables[sTempTablename].Clear();
                            }

                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }
                            }

                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count == 0)
                            {
                                DataRow newRow = DbConn.dbDataSet.Tables[sTempTablename].NewRow();
                                DbConn.dbDataSet.Tables[sTempTablename].Rows.Add(newRow);
                                DbConn.dbDataSet.Tables[sTempTablename].Rows[0]["EMP_NO"] = "NODATA";
                            }

                        }
                    }

                    // SVS windows come from the award helpers. Both ends move back Options years,
                    // and the end also moves forward MonthValue months. Example: period 202406,
                    // Options 5 and MonthValue 2 select hires between '2019-6-01' and '2019-8-31'.
                    if (RptType == "SVS")
                    {
                        string sBeginDate = GetBeginDateForAward(sDefaultPeriod, Options);
                        string sEndDate = GetEndDateForAward(sDefaultPeriod, Options, MonthValue);

                        // The hire date is selected under the bracketed alias FieldName plus
                        // RepCode, such as [HIRED_DATE05]. Each SVS row thus gets its own column
                        // name and, below, its own table.
                        sSQL = "select EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103)" +
                            SqlIdent(FieldName + RepCode) + " from EMPLOYEE where HIRED_DATE between '" + sBeginDate + "' and '" + sEndDate + @"' ";
                        if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                        {
                            sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                        }
                        // Unlike OTH, SVS keeps only employees with no termination date at all:
                        // empty, null or 01/01/1900. A termination after the period start does not
                        // qualify.
                        sSQL += " AND (EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900') ";
                        // The table name is the field without underscores plus REPCODE, for
                        // example HIREDDATE05. WriteToExcel builds the same name for SVS rows.
                        DbConn.OpenTable(sSQL, bWithTrans, FieldName.Replace("_", "") + RepCode);

                        //if ENABLED ="0", clear the data, no need to display on RDL and EXCEL
                        if (dr["ENABLED"].ToString() == "0")
                        {
                            DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Clear();
                        }

                        if (DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Count > 0)
                        {
                            iCount = iCount + 1;
                            CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                            for (int j = 0; j < DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Count; j++)
                            {
                                DataRow drDataRow = DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows[j];
                                drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                            }
                        }

                        if (DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Count == 0)
                        {
                            DataRow newRow = DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].NewRow();
                            DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Add(newRow);
                            DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows[0]["EMP_NO"] = "NODATA";
                        }
                    }

                    // FREE rows join EMPLOYEE (alias A) to TABLENAME (alias B), and the window
                    // starts directly at the period's first day. The result table keeps FieldName
                    // unchanged, underscores included.
                    if (RptType == "FREE")
                    {
                        sSQL = "select A.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," +
                            FieldName + ",103)" + FieldName + @" from Employee A, " + TableName + @" B where A.EMP_NO=B.EMP_NO and " +
                            FieldName + " between '" + sDefaultPeriod + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' ";
                        if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                        {
                            sSQL = sSQL + "and A.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                        }
                        // FREE also keeps only employees without any termination date, like SVS.
                        sSQL += " AND (A.TERMINATION_DATE='' OR A.TERMINATION_DATE IS NULL OR A.TERMINATION_DATE='01/01/1900') ";
                        b = DbConn.OpenTable(sSQL, bWithTrans, FieldName);

                        //if ENABLED ="0", clear the data, no need to display on RDL and EXCEL
                        if (dr["ENABLED"].ToString() == "0")
                        {
                            DbConn.dbDataSet.Tables[FieldName].Clear();
                        }

                        if (DbConn.dbDataSet.Tables.Contains(FieldName))
                            if (DbConn.dbDataSet.Tables[FieldName].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[FieldName].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[FieldName].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }
                            }

                        if (DbConn.dbDataSet.Tables[FieldName].Rows.Count == 0)
                        {
                            DataRow newRow = DbConn.dbDataSet.Tables[FieldName].NewRow();
                            DbConn.dbDataSet.Tables[FieldName].Rows.Add(newRow);
                            DbConn.dbDataSet.Tables[FieldName].Rows[0]["EMP_NO"] = "NODATA";
                        }

                    }
                }
            }
            // Returns the shared data set itself, not a copy, so later changes through the
            // connection show up in it.
            return DbConn.dbDataSet;
        }
        /// <summary>
        /// Returns the start date unchanged; the month count is ignored. Every window therefore
        /// begins on the first-of-month date it is given.
        /// </summary>
        public string GetBeginDate(string sCurrentDate, int iVarianceMonth)
        {
            return sCurrentDate;
        }

        /// <summary>
        /// Moves the month forward iVarianceMonth times, rolling into January of the next year
        /// after December, and returns the last day of the resulting month as yyyy-MM-dd. Example:
        /// '2024-11-01' with 3 steps through 12, 1 (year 2025) and 2, and yields '2025-02-28'. With
        /// 0 it yields '2024-11-30'. A negative count leaves the month unchanged. The input must be
        /// yyyy-MM-dd, because characters 0-3 and 5-6 are parsed.
        /// </summary>
        public string GetEndDate(string sCurrentDate, int iVarianceMonth)
        {
            string dtTemp = sCurrentDate;
            string strEndDate = "";
            int iCurrentMonth = 0;
            string yearTemp = dtTemp.Substring(0, 4);
            int iPeriodyear = Convert.ToInt32(yearTemp);
            string monthTemp = dtTemp.Substring(5, 2);
            int i = iVarianceMonth;
            int iPeriodMonth = Convert.ToInt32(monthTemp);

            int num = 1;
            for (int j = 1; j <= i; j++)
            {
                iPeriodMonth++;
                num++;
                if (iPeriodMonth > 12)
                {
                    iPeriodyear++;
                    iPeriodMonth = 1;
                }
            }

            iCurrentMonth = iPeriodMonth;
            // MonthDays applies the leap-year rule, so February of 2024 gives 29 and February of
            // 2025 gives 28.
            int iLastDays = MonthDays(iCurrentMonth, iPeriodyear);
            // The string is built as yyyy-M-d and parsed by Convert.ToDateTime. ToString then pads
            // month and day to two digits, so 2025-2-28 becomes 2025-02-28.
            strEndDate = Convert.ToDateTime(iPeriodyear.ToString() + "-" + Math.Abs(iCurrentMonth).ToString() + "-" + iLastDays.ToString()).ToString("yyyy-MM-dd");
            return strEndDate;
        }

        /// <summary>
        /// Builds a comma list of quoted two-digit months for a SQL IN clause: the current month
        /// followed by the next iVarianceMonth months, wrapping from December to January. Example:
        /// '2024-11-01' with 3 gives '11','12','01','02', and '2024-05-01' with 2 gives
        /// '05','06','07'.
        /// </summary>
        public string GetBirthMonthRange(string sCurrentDate, int iVarianceMonth)
        {
            string sRange = "";
            int iCurrMonth = int.Parse(sCurrentDate.Substring(5, 2));
            int iEndMonth = iCurrMonth + iVarianceMonth;
            // Without a wrap, the loop lists the months after the current one up to the end month.
            // The trailing comma is then cut off.
            if (iEndMonth <= 12)
            {
                for (int i = iCurrMonth + 1; i <= iEndMonth; i++)
                {
                    if (i < 10) sRange = sRange + @"'0" + i.ToString() + @"',";
                    else sRange = sRange + @"'" + i.ToString() + @"',";
                }
                if (iVarianceMonth > 0) sRange = sRange.Substring(0, sRange.Length - 1);
                else sRange = iCurrMonth.ToString();
            }
            else
            {
                // With a wrap, the loop lists the rest of the year and then restarts at 1 for the
                // iEndMonth minus 12 months past December.
                for (int i = iCurrMonth + 1; i <= 12; i++)
                {
                    if (i < 10) sRange = sRange + @"'0" + i.ToString() + @"',";
                    else sRange = sRange + @"'" + i.ToString() + @"',";
                }
                for (int i = 1; i <= (iEndMonth - 12); i++)
                {
                    if (i < 10) sRange = sRange + @"'0" + i.ToString() + @"',";
                    else sRange = sRange + @"'" + i.ToString() + @"',";
                }
                if (iVarianceMonth > 0) sRange = sRange.Substring(0, sRange.Length - 1);
                else sRange = iCurrMonth.ToString();
            }
            // The current month is added in front last, with its own trailing comma, so it joins
            // onto the already trimmed list.
            if (iVarianceMonth != 0)
            {
                string sCurrentMonth = "";
                if (iCurrMonth <= 9) sCurrentMonth = @"'0" + iCurrMonth.ToString() + @"',";
                else sCurrentMonth = @"'" + iCurrMonth.ToString() + @"',";

                sRange = sCurrentMonth + sRange;
            }
            return sRange;
        }

        /// <summary>
        /// Returns the first day of the same month, iOptions years earlier, with no zero padding on
        /// the month. Example: '2024-06-01' with 5 gives '2019-6-01'.
        /// </summary>
        public string GetBeginDateForAward(string sCurrentDate, int iOptions)
        {
            int iYear = int.Parse(sCurrentDate.Substring(0, 4));
            int iMonth = int.Parse(sCurrentDate.Substring(5, 2));
            iYear = iYear - iOptions;
            return iYear.ToString() + "-" + iMonth.ToString() + "-01";
        }

        /// <summary>
        /// Moves back iOptions years and forward iVariance months, then returns the last day of
        /// that month as text with an unpadded month. Example: '2024-06-01' with 5 and 2 gives
        /// '2019-8-31'. With 4 and 8 the month reaches 14 and rolls to '2021-2-28'.
        /// </summary>
        public string GetEndDateForAward(string sCurrentDate, int iOptions, int iVariance)
        {
            int iYear = int.Parse(sCurrentDate.Substring(0, 4));
            int iMonth = int.Parse(sCurrentDate.Substring(5, 2));
            iYear = iYear - iOptions;
            iMonth = iMonth + iVariance;
            string strDays = "";
            // Only one 12-month rollover happens, so month sums from 13 to 24 land in the next
            // year. The February case tests the leap year after any rollover.
            if (iMonth > 12)
            {
                iYear++;
                iMonth = iMonth - 12;
            }
            switch (iMonth)
            {
                case 1: strDays = "-31"; break;
                case 2:
                    if (DateTime.IsLeapYear(iYear)) strDays = "-29";
                    else strDays = "-28";
                    break;
                case 3: strDays = "-31"; break;
                case 4: strDays = "-30"; break;
                case 5: strDays = "-31"; break;
                case 6: strDays = "-30"; break;
                case 7: strDays = "-31"; break;
                case 8: strDays = "-31"; break;
                case 9: strDays = "-30"; break;
                case 10: strDays = "-31"; break;
                case 11: strDays = "-30"; break;
                case 12: strDays = "-31"; break;
            }
            return iYear.ToString() + "-" + iMonth.ToString() + strDays;
        }

        /// <summary>
        /// Returns the day count of a month; February depends on IsLeapYear. Any month value other
        /// than 2, 4, 6, 9 or 11 gets 31.
        /// </summary>
        private int MonthDays(int month, int year)
        {
            switch (month)
            {
                case 2:
                    if (IsLeapYear(year))
                        return 29;
                    return 28;
                case 4:
                case 6:
                case 9:
                case 11:
                    return 30;
                default:
                    return 31;
            }
        }

        /// <summary>
        /// Applies the Gregorian rule: 2024 and 2000 are leap years, while 1900 is not, since it is
        /// divisible by 100 but not by 400.
        /// </summary>
        private bool IsLeapYear(int year)
        {
            return ((((year % 4) == 0) && ((year % 100) != 0)) || ((year % 400) == 0));
        }

        /// <summary>
        /// Converts any value to text, with null becoming empty through Convert.ToString, and
        /// doubles single quotes so the result fits inside a quoted SQL literal. Example: O'Neil
        /// becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets as a SQL Server identifier and doubles any ']' inside
        /// it. Null becomes '[]'. Example: HIRED_DATE05 becomes [HIRED_DATE05].
        /// </summary>
        private static string SqlIdent(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Reads the stored child-care leave codes from E_SETUP0 and returns them as a quoted list
        /// for an IN clause. Example: a stored value 'lc1,lc2' becomes 'LC1','LC2'. Codes are
        /// uppercased and have their quotes doubled. With no setup row the result is '' (two quote
        /// marks), so IN ('') stays valid SQL.
        /// </summary>
        private string ChildCodeList(DbConnect DbConn)
        {
            string sChildCodeList = string.Empty;
            string sCmd = string.Empty;
            DataTable dtResult = new DataTable();
            sCmd = "SELECT DISTINCT VALUE FROM E_SETUP0 WHERE CATEGORY='ePayroll' and [PARAM]='ChildCareCode'";
            // This OpenTable overload fills the local dtResult instead of a named table in
            // dbDataSet.
            DbConn.OpenTable(sCmd, dtResult);
            int x = 0;
            foreach (DataRow dr in dtResult.Rows)
            {
                string[] restypeSplit = dr["VALUE"].ToString().ToUpper().Trim().Split(',');
                List<string> allStatus = new List<string>(restypeSplit);
                // Empty entries left by doubled or trailing commas are removed, so no empty code
                // reaches the IN clause.
                if (allStatus.Contains(""))
                    allStatus.RemoveAll(T => T.ToString() == "");
                foreach (var code in allStatus)
                {
                    if (allStatus.Count == 1)
                        sChildCodeList = sChildCodeList + "'" + SqlText(code) + "'";
                    else
                    {
                        // x counts the codes written so far. The entry at position Count minus 1
                        // is written without a trailing comma, and every other entry gets one.
                        if (x == 0 || (x != (allStatus.Count - 1)))
                            sChildCodeList = sChildCodeList + "'" + SqlText(code) + "',";
                        else
                            sChildCodeList = sChildCodeList + "'" + SqlText(code) + "'";

                    }
                    x++;
                }


            }
            if (dtResult.Rows.Count == 0)
                sChildCodeList = "''";
            return sChildCodeList;
        }
        

        /// <summary>
        /// Returns the child-care setting text exactly as stored, commas included, only trimmed. If
        /// several distinct values exist, the last row read wins. On failure ErrMsg is set and an
        /// empty string is returned. It uses the shared name TempTable1, the same name the loaders
        /// use for prompt rows, so it replaces whatever is stored there.
        /// </summary>
        public string GetChildCareCode(ref DbConnect DbConn, bool bWithTrans)
        {
            bool bIsSuccessful = true;
            string sCmd = string.Empty;
            string sRetString = string.Empty;
            sCmd = @"SELECT DISTINCT VALUE FROM E_SETUP0 WHERE CATEGORY='ePayroll' AND [PARAM]='ChildCareCode'";

            bIsSuccessful = DbConn.OpenTable(sCmd, bWithTrans, "TempTable1");

            if (!bIsSuccessful)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TempTable1"].Rows)
                {
                    sRetString = dr["VALUE"].ToString().Trim();
                }
            }

            return sRetString;
        }

        /// <summary>
        /// Checks a comma-separated code list against the LEA category of the CODE table. An empty
        /// input sets DbConn.ErrMsg and returns false at once. Otherwise each non-empty entry,
        /// uppercased, must equal an existing CODE. Unknown entries are collected into one message
        /// in ErrMsg. The method returns false when ErrMsg is non-empty, including text left by an
        /// earlier call, and copies ErrMsg onto DbConn.ErrMsg before returning.
        /// </summary>
        public bool EnhanceChildCareCodeInput_Validate(string ChildCare, ref DbConnect DbConn, bool bWithTrans)
        {
            bool bIsSuccessful = true;
            string sCmd = string.Empty;
            string sInvalidCodeList = string.Empty;
            if (string.IsNullOrEmpty(ChildCare))
            {
                DbConn.ErrMsg = string.Format("Invalid Child Care Code.\r\n Please input and click SAVE PARAMETER button.");
                return false;
            }
            // Entries are not trimmed after the split, so 'LC1, LC2' is checked as 'LC1' and '
            // LC2', with the leading space kept.
            string[] allCodeList = ChildCare.ToUpper().Split(',');

            sCmd = "SELECT DISTINCT CODE FROM CODE WHERE CATEGORY='LEA' ORDER BY CODE";
            bIsSuccessful = DbConn.OpenTable(sCmd, bWithTrans, "CodeExist");
            DataRow[] row = null;
            for (int i = 0; i < allCodeList.Length; i++)
            {
                if (!string.IsNullOrEmpty(allCodeList[i]))
                {
                    // DataTable.Select takes a filter expression, so quotes in a code are doubled
                    // to keep the expression parseable.
                    row = DbConn.dbDataSet.Tables["CodeExist"].Select("CODE='" + allCodeList[i].Replace("'", "''") + "'");
                    if (row.Length == 0 || row == null)
                        sInvalidCodeList = sInvalidCodeList + " '" + allCodeList[i] + "' ";
                }
            }
            // Example: input 'AL,XX' where only AL exists gives "Invalid Child Care Code:  'XX' ."
            // followed by the save hint.
            if (!string.IsNullOrEmpty(sInvalidCodeList))
                ErrMsg = "Invalid Child Care Code: " + sInvalidCodeList + ".\r\n Please input and click SAVE PARAMETER button.";
            if (!string.IsNullOrEmpty(ErrMsg))
                bIsSuccessful = false;

            DbConn.ErrMsg = ErrMsg;
            return bIsSuccessful;
        }

        /// <summary>
        /// Stores the code list as one E_SETUP0 value. It updates the existing ChildCareCode row,
        /// or inserts one with MEMO 'Auto Prompting Report' when none exists. The text is saved as
        /// given apart from quote doubling, and null is saved as empty. Returns the ExecuteNonQuery
        /// result; any error stays on the connection and is not copied into ErrMsg.
        /// </summary>
        public bool SaveChildCareCode(ref DbConnect DbConn, bool bWithTrans, string ChildCareCode)
        {
            bool bIsSuccessful = false;
            string sCmd = string.Empty;
            string sSafeChildCareCode = (ChildCareCode ?? "").Replace("'", "''");


            sCmd = @"SELECT [PARAM] FROM E_SETUP0 WHERE CATEGORY='ePayroll' AND [PARAM]='ChildCareCode'";
            // The existence check loads into the shared dtCheckParam table, and its row count
            // decides between UPDATE and INSERT.
            DbConn.OpenTable(sCmd, bWithTrans, "dtCheckParam");

            if (DbConn.dbDataSet.Tables["dtCheckParam"].Rows.Count > 0)
            {
                sCmd = @" UPDATE E_SETUP0 
SET VALUE= '" + sSafeChildCareCode +
                    @"' WHERE CATEGORY='ePayroll' and [PARAM]='ChildCareCode' ";
            }
            else
                sCmd = @" INSERT INTO E_SETUP0 ([PARAM],VALUE,CATEGORY,MEMO)
VALUES ('ChildCareCode', '" + sSafeChildCareCode + @"', 'ePayroll', 'Auto Prompting Report')";

            bIsSuccessful = DbConn.ExecuteNonQuery(sCmd,bWithTrans);
            return bIsSuccessful;
        }
        /// <summary>
        /// Main loader. For each enabled prompt row of the user, or only the row with the given ID,
        /// it builds a report query and stores the result in DbConn.dbDataSet under a derived name
        /// that the WriteToExcel methods look up again. Most queries share an EMP_AGE text column,
        /// the XQUERY and UQUERY fragments, the session company filter, a termination filter and an
        /// ORDER BY chosen by itemAutoPrompt.Options. Returns null when the prompt rows cannot be
        /// read; otherwise returns the shared data set. iCount counts non-empty tables, except that
        /// LEAV_TRX adds its row count.
        /// </summary>
        public DataSet OpenDataTablebyDateField_Thet(ref DbConnect DbConn, bool bWithTrans, AutoPromptProfileItem itemAutoPrompt, ref int iCount, string ID = null)
        {
            iCount = 0;
            string sSQL = string.Empty;
            // Only enabled rows are read, and the customization also allows HR_DYNAMIC_DTL rows.
            if (EPayrollSession.Customize_Company == "ZENNETOR")
                sSQL = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','HR_DYNAMIC_DTL','LEAV_TRX')  order by RPTTYPE,REPCODE";
            else
                sSQL = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','LEAV_TRX')  order by RPTTYPE,REPCODE";
            // A non-empty ID narrows the run to that one prompt row. The row must still be enabled
            // and belong to the user.
            if (ID != null && ID != string.Empty)
            {
                if (EPayrollSession.Customize_Company == "ZENNETOR")
                    sSQL = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','HR_DYNAMIC_DTL','LEAV_TRX') AND  ID = '" + ID.Replace("'", "''") + "'   order by RPTTYPE,REPCODE";
                else
                    sSQL = "select * from PROMPT where USERID='" + SqlText(itemAutoPrompt.UserId) + "' AND ENABLED='1' AND TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS','VACCINATION','TRAINING','LEAV_TRX') AND  ID = '" + ID.Replace("'", "''") + "'  order by RPTTYPE,REPCODE";
            }

            bool b = DbConn.OpenTable(sSQL, bWithTrans, "TempTable1");
            if (b == false)
            {
                ErrMsg = DbConn.ErrMsg;
                // Unlike the older loader, a failed read ends here with null, so callers must
                // check for null before using the data set.
                return null;
            }

            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                string RptType = "";
                string RepCode = "";
                string FieldName = "";
                string TableName = "";
                int Options = 0;
                int MonthValue = 0;
                // The yyyyMM period becomes a first-of-month date: '202406' becomes '2024-06-01'.
                string sDefaultPeriod = itemAutoPrompt.Period.Substring(0, 4) + "-" + itemAutoPrompt.Period.Substring(4, 2) + "-01";

                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["TempTable1"].Rows[i];
                    RptType = dr["RPTTYPE"].ToString().Trim();
                    RepCode = dr["REPCODE"].ToString().Trim();
                    FieldName = dr["FIELDNAME"].ToString().Trim();
                    TableName = dr["TABLENAME"].ToString().Trim();
                    // Int32.Parse throws on an empty or non-numeric OPTIONS or MONTHVALUE, which
                    // stops the whole loop.
                    Options = Int32.Parse(dr["OPTIONS"].ToString());
                    MonthValue = Int32.Parse(dr["MONTHVALUE"].ToString().Trim());

                    if (RptType == "OTH")
                    {
                        if (TableName == "EMPLOYEE")
                        {
                            // Generic EMPLOYEE date field. The window runs from the period's first
                            // day to the end of the month MonthValue months later, and rows with
                            // an empty EMP_NO are excluded. DOB and FUND_LEVY have their own
                            // branches. PR_APPROVE_DATE also passes through here, but its branch
                            // below replaces this query.
                            if (FieldName != "DOB" && FieldName != "FUND_LEVY")
                            {
                                // EMP_AGE is text such as '24 Years 4 month'. When the month count
                                // from DOB to today has remainder 11, the years are rounded up and
                                // the month part is blank. Otherwise the years come from the month
                                // count to the period's first day, and the months are the
                                // remainder plus 1. Example: DOB 2000-03-15, today in June 2024
                                // and period 202406 give 291 months, remainder 3, so '24 Years 4
                                // month'.
                                sSQL = @"select EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," + FieldName + ",103)" + FieldName + @" from " + TableName + @" where " +
                                    FieldName + @" between '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' AND EMP_NO <> '' ";
                                // XQUERY and UQUERY are appended as raw SQL directly after the
                                // WHERE conditions. Each fragment must therefore begin with its
                                // own connector, such as AND. The company filter comes after them.
                                if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                    sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                    sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // Replaces the query built above. strList holds month counts, counting
                            // down from 13 and 25 in pairs. MonthValue 2 gives
                            // '13','25','12','24','11','23'. Zero or less gives only '13','25'.
                            if (FieldName == "PR_APPROVE_DATE")
                            {
                                string strList = string.Empty;
                                int STATUS1 = 13;
                                int STATUS2 = 25;
                                if (MonthValue > 0)
                                {
                                    for (int x = 0; x < (MonthValue + 1); x++)
                                    {
                                        strList = strList + @"'" + (STATUS1 - x).ToString().Trim() + @"','" + (STATUS2 - x).ToString().Trim() + @"'";
                                        if (x != MonthValue)
                                            strList += ",";
                                    }

                                }
                                else
                                    strList = @"'" + (STATUS1).ToString() + @"','" + (STATUS2).ToString() + @"'";

                                // Year and month come from the login session, not from the prompt
                                // period, and Convert.ToInt16 requires them to fit a short.
                                int iYear = Convert.ToInt16(LoginSession.Year.ToString().Trim());
                                int iMonth = Convert.ToInt16(LoginSession.Month.ToString().Trim());


                                // DURATION is the whole-month difference from the approval month
                                // to the login month. Example: approval in 2023-05 with login
                                // 2024-06 gives 12 + 1 = 13. STATUS is '2' above 13 and '1'
                                // otherwise. Only rows whose DURATION appears in strList are kept.
                                sSQL = @"select EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,
 convert(varchar(12),HIRED_DATE,103) HIRED_DATE,
 convert(varchar(12),PR_APPROVE_DATE,103)PR_APPROVE_DATE, ((" + iYear.ToString() + "- YEAR(PR_APPROVE_DATE))*12)+(" + iMonth.ToString() + @"-MONTH(PR_APPROVE_DATE))DURATION,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, 
 CASE WHEN (((" + iYear.ToString() + "- YEAR(PR_APPROVE_DATE))*12)+(" + iMonth.ToString() + @"-MONTH(PR_APPROVE_DATE))) >13
 THEN '2'
 ELSE
 '1' END AS [STATUS]
 FROM EMPLOYEE WHERE
 PR_APPROVE_DATE is not null
 AND(((" + iYear.ToString() + " - YEAR(PR_APPROVE_DATE)) * 12) + (" + iMonth.ToString() + " - MONTH(PR_APPROVE_DATE)))IN(" + strList + @")
 AND EMP_NO <> ''  ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                    sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                    sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // Birth-month match as in the older loader, now with EMP_AGE added,
                            // empty EMP_NO excluded and the XQUERY and UQUERY fragments appended.
                            if (FieldName == "DOB")
                            {
                                sSQL = @"select EMP_NO, EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,
 convert(varchar(12),HIRED_DATE,103) HIRED_DATE,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, convert(varchar(12)," +
                                    FieldName + ",103)DOB from EMPLOYEE where subString(CONVERT(CHAR(6),DOB,12),3,2) in (" + GetBirthMonthRange(sDefaultPeriod, MonthValue) + ") AND EMP_NO <> '' ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                    sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                    sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // Keeps employees in the listed FUND_LEVY classes whose age in months
                            // falls in a window ending one month after 55, 60 or 65 years. The
                            // month terms cancel out. With A as the login month count minus the
                            // birth month count, each test becomes A between 661 minus MonthValue
                            // and 661, 721 minus MonthValue and 721, or 781 minus MonthValue and
                            // 781. Example: MonthValue 2 at age 55 keeps A from 659 to 661, that
                            // is 54 years 11 months to 55 years 1 month.
                            if (FieldName == "FUND_LEVY")
                            {
                                int iYear = Convert.ToInt16(LoginSession.Year.ToString().Trim());
                                int iMonth = Convert.ToInt16(LoginSession.Month.ToString().Trim());

                                // AGE is the number of days from birth to today divided by 365.25,
                                // rounded to two places. The writers use it for headings and for
                                // the age split. PR_APPROVE_DATE is fetched only for the PR split
                                // below.
                                sSQL = @"SELECT EMPLOYEE.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12),DOB,103) AS DOB, FUND_LEVY,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, 
 round((SELECT DATEDIFF(DAY,DOB,GETDATE())/365.25),2) AS AGE, EMPLOYEE.PR_APPROVE_DATE 
 FROM EMPLOYEE WHERE 
 FUND_LEVY IN('PR','PR1','PR1_ER','PR2','PR2_ER','PR3','CLASS1','VOL1','VOL2','VOL3','VOL4','VOL5') AND 
 ((" + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) >= 55 * 12 + " + iMonth.ToString() + " - " + MonthValue.ToString() + @" + 1 AND
   " + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) <= 55 * 12 + " + iMonth.ToString() + @" + 1) OR
  (" + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) >= 60 * 12 + " + iMonth.ToString() + " - " + MonthValue.ToString() + @" + 1 AND
   " + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) <= 60 * 12 + " + iMonth.ToString() + @" + 1) OR
  (" + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) >= 65 * 12 + " + iMonth.ToString() + " - " + MonthValue.ToString() + @" + 1 AND
   " + iMonth.ToString() + " + (" + iYear.ToString() + " * 12 + " + iMonth.ToString() + @") - ((SELECT YEAR(DOB)) * 12 + (SELECT MONTH(DOB))) <= 65 * 12 + " + iMonth.ToString() + " + 1))";

                                if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                    sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                                if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                    sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                                {
                                    sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                                }
                            }
                            // Every EMPLOYEE branch gets the active-employee filter except
                            // TERMINATION_DATE reports, so terminated staff still appear in those.
                            if (FieldName != "TERMINATION_DATE" && TableName == "EMPLOYEE")
                                sSQL = sSQL + " AND ((EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";
                            // ORDER BY follows itemAutoPrompt.Options, the option passed in by the
                            // caller, not the row's OPTIONS column. A value of 1 sorts by employee
                            // number first, and anything else sorts by the date first. Date text
                            // is converted back with style 103 so that it sorts by calendar order.
                            // FUND_LEVY sorts on the class text directly.
                            if (FieldName == "FUND_LEVY")
                                sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO," + FieldName + " ASC" : FieldName + @",EMPLOYEE.EMP_NO");
                            else
                                sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO,CONVERT(DATETIME," + FieldName + " ,103) ASC" : "CONVERT(DATETIME, " + FieldName + ", 103) ASC ,EMPLOYEE.EMP_NO");

                            // The table name drops underscores, giving names such as FUNDLEVY,
                            // PRAPPROVEDATE or DOB. The writers rebuild the same names.
                            string sTempTablename = FieldName.Replace("_", "");
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename);

                            // A table with rows adds one to iCount. Its department and occupation
                            // codes are replaced by descriptions, with two lookups per row.
                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }

                            }
                            if (FieldName == "FUND_LEVY")
                            {
                                // PR employees are split into PR1/PR2/PR3 by years since PR approval
                                if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                                {
                                    foreach (DataRow drLevy in DbConn.dbDataSet.Tables[sTempTablename].Rows)
                                    {
                                        if (drLevy["FUND_LEVY"].ToString().Trim() == "PR" && !string.IsNullOrEmpty(drLevy["PR_APPROVE_DATE"].ToString()))
                                        {
                                            // A value that parses to DateTime's default (1 January
                                            // of year 1) is skipped, so that row keeps the class
                                            // 'PR'. Rows with an empty approval date also keep
                                            // 'PR'.
                                            if (DateTime.Parse(drLevy["PR_APPROVE_DATE"].ToString()) != default(DateTime))
                                            {
                                                // CalYear counts years from the approval month to
                                                // the login period: up to 1 gives PR1, up to 2 gives
                                                // PR2, and more gives PR3. Example: approval in
                                                // March 2022 with period 202406 gives 27 months,
                                                // which is 2.25 years, so PR3.
                                                double dPrYears = CalYear(DateTime.Parse(drLevy["PR_APPROVE_DATE"].ToString()), LoginSession.Period.ToString());
                                                if (dPrYears <= 1)
                                                    drLevy["FUND_LEVY"] = "PR1";
                                                else if (dPrYears > 1 && dPrYears <= 2)
                                                    drLevy["FUND_LEVY"] = "PR2";
                                                else
                                                    drLevy["FUND_LEVY"] = "PR3";
                                            }
                                        }
                                    }
                                }
                                // The helper column is dropped once the split is done, whether or
                                // not there were rows, so the table keeps only report columns.
                                DbConn.dbDataSet.Tables[sTempTablename].Columns.Remove("PR_APPROVE_DATE");
                            }
                        }
                        // Joins VACCINATION to EMPLOYEE on EMP_NO and filters on
                        // VACCINATION.<FieldName>, while the date column selected is always
                        // VAC_DATE_EXP. The result table is the field name without underscores. An
                        // empty result gets no extra handling here.
                        if (TableName == "VACCINATION")
                        {
                            sSQL = @"SELECT EMPLOYEE.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12),VAC_DATE_EXP,103) AS VAC_DATE_EXP,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE 
 FROM EMPLOYEE , VACCINATION WHERE VACCINATION.EMP_NO=EMPLOYEE.EMP_NO AND " + TableName + @"." + FieldName +
                                " BETWEEN '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' AND '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            // Active-employee filter: no termination date, 01/01/1900, or
                            // termination after the period start.
                            sSQL = sSQL + " AND ((EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";

                            // The Options value chooses between employee-first and date-first
                            // ordering, with dates converted back from dd/mm/yyyy text.
                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO,CONVERT(DATETIME," + FieldName + " ,103) ASC" : "CONVERT(DATETIME, " + FieldName + ", 103) ASC ,EMPLOYEE.EMP_NO");
                            string sTempTablename = FieldName.Replace("_", "");
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename);

                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }

                            }
                        }
                        // Joins TRAINING to EMPLOYEE through EMP_CODE. Course descriptions come
                        // from CODE rows of category 'ED' through a LEFT JOIN, so courses without
                        // a code row still appear, with a null description. The combined result is
                        // stored under the field name without underscores plus REPCODE, then split
                        // per course.
                        if (TableName == "TRAINING")
                        {
                            sSQL = @"SELECT EMPLOYEE.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,CONVERT(VARCHAR(12),EXPIRY_DATE,103) AS EXPIRY_DATE ,RTRIM(training.course_code)course_code, RTRIM(code.[DESC]) AS course_description, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE 
 FROM EMPLOYEE,TRAINING  LEFT JOIN code ON code.code = training.course_code AND code.category = 'ED' WHERE EMP_CODE=EMPLOYEE.EMP_NO AND " + TableName + @"." + FieldName +
                                " BETWEEN '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' AND '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            sSQL = sSQL + " AND ((EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";

                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO,CONVERT(DATETIME," + FieldName + " ,103) ASC" : "CONVERT(DATETIME, " + FieldName + ", 103) ASC ,EMPLOYEE.EMP_NO");
                            string sTempTablename = FieldName.Replace("_", "");

                            string sTableName = sTempTablename + RepCode;
                            DbConn.OpenTable(sSQL, bWithTrans, sTableName);

                            // Indexing a DataTableCollection by a missing name returns null, so
                            // the check below also covers the case where no table was created.
                            DataTable dtResult = DbConn.dbDataSet.Tables[sTableName];

                            if (dtResult != null && dtResult.Rows.Count > 0)
                            {
                                //Get Distinct
                                DataTable dtDistinct = dtResult.DefaultView.ToTable(true, "course_code", "course_description");

                                // The combined table counts once toward iCount, and its codes are
                                // turned into descriptions before the per-course copies are made.
                                // The copies therefore carry descriptions too.
                                if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                                {
                                    iCount = iCount + 1;
                                    CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                    for (int j = 0; j < DbConn.dbDataSet.Tables[sTableName].Rows.Count; j++)
                                    {
                                        DataRow drDataRow = DbConn.dbDataSet.Tables[sTableName].Rows[j];
                                        drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                        drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                    }
                                }


                                //data by course code
                                if (dtDistinct != null && dtDistinct.Rows.Count > 0)
                                {
                                    // Each distinct course gets its own copy of its rows, named
                                    // Table_0, Table_1 and so on by its position in dtDistinct.
                                    // WriteToExcel_Thet looks for exactly these names and adds one
                                    // settings row per table. Example: courses A and B give
                                    // Table_0 holding the A rows and Table_1 holding the B rows.
                                    for (int k = 0; k < dtDistinct.Rows.Count; k++)
                                    {
                                        //find correspond course code
                                        string TrCode = dtDistinct.Rows[k]["course_code"].ToString();
                                        // Quotes in the course code are doubled for the Select
                                        // filter expression.
                                        DataRow[] rows = DbConn.dbDataSet.Tables[sTableName].Select("course_code = '" + TrCode.Replace("'", "''") + "'");
                                        //Convert datarow[] to datatable
                                        if (rows.Length > 0)
                                        {
                                            // CopyToDataTable builds a new table from the selected
                                            // rows, so later changes to the combined table do not
                                            // affect the per-course tables.
                                            DataTable dt = rows.CopyToDataTable();
                                            dt.TableName = ("Table_") + k.ToString();
                                            DbConn.dbDataSet.Tables.Add(dt);
                                        }
                                    }
                                }

                            }
                        }
                        // DISTINCT removes duplicate joined rows. The raw date is also selected as
                        // <FieldName>_2. With DISTINCT, SQL Server requires ORDER BY columns to
                        // appear in the select list, and sorting on the raw value keeps calendar
                        // order. Sorting the dd/mm/yyyy text would put '02/01/2024' before
                        // '15/12/2023'.
                        if (TableName == "EMPLOYMT" || TableName == "EMP_PROS")
                        {
                            sSQL = @"select DISTINCT EMPLOYEE.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," + FieldName + ",103)" + FieldName + ", " + FieldName + @" " + FieldName + @"_2 from EMPLOYEE ," + TableName + @"  where EMPLOYEE.EMP_NO=" + TableName + @".EMP_NO and " +
                                 TableName + @"." + FieldName + " between '" + GetBeginDate(sDefaultPeriod, MonthValue) + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' AND EMPLOYEE.EMP_NO <> '' ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                // The company condition is qualified with EMPLOYEE, because both
                                // joined tables are named in the FROM clause.
                                sSQL = sSQL + "and EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            sSQL = sSQL + " AND ((EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";
                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO," + FieldName + @"_2 ASC" : FieldName + @"_2 ASC,EMPLOYEE.EMP_NO");

                            string sTempTablename = FieldName.Replace("_", "");
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename);
                            // The helper column is removed after the fill so the table holds only
                            // report columns.
                            DbConn.dbDataSet.Tables[sTempTablename].Columns.Remove(FieldName + "_2");
                            if (DbConn.dbDataSet.Tables[sTempTablename].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }

                            }
                        }
                        // Reads a date kept in HR_DYNAMIC_DTL.VALUE for the entry with DATA_INDEX
                        // 6 under RESOURCE_KEY 'PROBODYINFO', converted with style 103, and
                        // filters it by the window. Employees with TERMINATION_STATUS RE or TD, or
                        // with a termination date before the period, are excluded. Because this is
                        // a LEFT JOIN from HR_DYNAMIC_DTL, detail rows without an employee cannot
                        // meet these employee conditions.
                        if (TableName == "HR_DYNAMIC_DTL")
                        {
                            sSQL = @"SELECT E.EMP_NO,CONVERT(VARCHAR(12),VALUE,103) AS VALUE ,
 EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE 
 FROM HR_DYNAMIC_DTL HR
 LEFT JOIN EMPLOYEE E ON HR.EMP_NO=E.EMP_NO
 WHERE DATA_INDEX=6 and RESOURCE_KEY='PROBODYINFO'
 AND REC_ID IN(SELECT REC_ID FROM HR_DYNAMIC HRD WHERE HRD.EMP_NO=HR.EMP_NO AND RESOURCE_KEY='PROBODYINFO')
 AND Convert(DATETIME,CONVERT(VARCHAR(12),VALUE,103),103) BETWEEN '" + GetBeginDate(sDefaultPeriod, MonthValue) + @"' 
 AND '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' 
 AND (E.TERMINATION_STATUS NOT IN( 'RE','TD')  AND (E.TERMINATION_DATE='' OR E.TERMINATION_DATE IS NULL OR E.TERMINATION_DATE='01/01/1900' OR E.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";
                            // The fragments are rewritten for the E alias: XQUERY swaps only
                            // EMPLOYEE.EMP_NO, while UQUERY swaps every 'EMPLOYEE'.
                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL = sSQL + itemAutoPrompt.XQUERY.Replace("EMPLOYEE.EMP_NO", "E.EMP_NO") + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL = sSQL + itemAutoPrompt.UQUERY.Replace("EMPLOYEE", "E") + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL = sSQL + "and E.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }

                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"E.EMP_NO," + FieldName + " ASC" : FieldName + @" ASC,E.EMP_NO");

                            string sTempTablename = FieldName.Replace("_", "");
                            // The table name is the field without underscores plus REPCODE. For
                            // example, field VALUE with REPCODE 19 gives VALUE19, whose distinct
                            // EMP_NO values the writers count.
                            string sTempTablename1 = sTempTablename + RepCode;
                            DbConn.OpenTable(sSQL, bWithTrans, sTempTablename1);

                            if (DbConn.dbDataSet.Tables.Contains(sTempTablename1))
                                if (DbConn.dbDataSet.Tables[sTempTablename1].Rows.Count > 0)
                                {
                                    iCount = iCount + 1;
                                    CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                    for (int j = 0; j < DbConn.dbDataSet.Tables[sTempTablename1].Rows.Count; j++)
                                    {
                                        DataRow drDataRow = DbConn.dbDataSet.Tables[sTempTablename1].Rows[j];
                                        drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                        drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                    }
                                }
                        }

                        // Child-care leave. Two result sets are built, and both start with the
                        // same batch that declares and fills the @TEMP table variable. That batch
                        // is prefixed to each query because a table variable exists only within
                        // the batch that declares it. Leave is limited to codes from
                        // ChildCodeList, approved entries and dates in the period's calendar year.
                        if (TableName == "LEAV_TRX")
                        {
                            string sSQL1 = string.Empty;
                            string sSQLtemp = string.Empty;
                            string GetChildlist = ChildCodeList(DbConn);
                            // Year bounds: period 202406 gives '2024-01-01' to '2024-12-31'.
                            String GetBPeriodlist = itemAutoPrompt.Period.Substring(0, 4) + "-01-01";
                            String GetEPeriodlist = itemAutoPrompt.Period.Substring(0, 4) + "-12-31";

                            #region TempHour
                            // @TEMP holds one row per employee. NDAY is the total of approved
                            // child-care leave this year, where codes with METHOD 'H' count hours
                            // divided by 8 and other codes count days. Alongside it are the summed
                            // taken, balance and entitlement values from EMP_LVTX for the period
                            // month. Codes tied to the employee's leave scheme are combined with
                            // codes that have no scheme and apply to everyone.
                            sSQL = @"
 DECLARE @TEMP TABLE (EMP_NO VARCHAR(12), NDAY FLOAT,TAKEN_MTH FLOAT,BALANCE_MTH FLOAT,ENTITLE_MTH FLOAT)  
 INSERT INTO @TEMP
 SELECT EMP_NO,SUM(NDAY)NDAY,SUM(TXTAKE),SUM(TXBALANCE),SUM(TXENTITLE) FROM
 (SELECT EMP_NO,CODE,METHOD, CASE WHEN METHOD = 'H' THEN[HOUR] / 8 ELSE[DAY] END AS NDAY,
 TXTAKE,TXBALANCE,TXENTITLE
 FROM
 (
 --EMPLOYEE LEAVE_SCHEME FOUND IN CODE TABLE
 SELECT EMP_NO, METHOD, CODE
 FROM CODE INNER JOIN EMPLOYEE ON EMPLOYEE.LEAVE_SCHEME = CODE.LEAVE_SCHEME
 AND CODE.ISACTIVE = 1 AND CODE.CATEGORY = 'LEA' AND CODE IN(" + GetChildlist + @")
 UNION
 -- EMPLOYEE LEAVE_SCHEME NOT FOUND IN CODE TABLE, TAKE NULL LEAVE_SCHEME
 SELECT E.EMP_NO, METHOD, CODE
 FROM CODE, (SELECT EMP_NO FROM EMPLOYEE)E
 WHERE CODE.ISACTIVE = 1 AND CODE.CATEGORY = 'LEA' AND CODE IN(" + GetChildlist + @")
 AND (CODE.LEAVE_SCHEME IS NULL OR CODE.LEAVE_SCHEME='') 
 ) B
 INNER JOIN
 (SELECT SUM(ISNULL(DAY, 0))[DAY], SUM(ISNULL(HOUR, 0))[HOUR], L.LEAVE_CODE, L.EMPCODE,
 ISNULL(E.TXTAKE,0)TXTAKE,ISNULL(E.TXBALANCE,0)TXBALANCE,ISNULL(E.TXENTITLE_1,0)TXENTITLE 
 FROM " + TableName + @" L 
 INNER JOIN EMP_LVTX E ON L.EMPCODE=E.EMPCODE AND L.LEAVE_CODE=E.LEAVE_CODE 
 WHERE L.LEAVE_CODE IN(" + GetChildlist + @") AND APPROVED = 'Y'
 AND E.[MONTH]='" + itemAutoPrompt.Period.Substring(4, 2) + @"' AND E.[YEAR]='" + LoginSession.Period.Substring(0, 4) + @"'
 AND L.[DATE] BETWEEN '" + GetBPeriodlist + @"' AND '" + GetEPeriodlist + @"'
 GROUP BY L.LEAVE_CODE, L.EMPCODE,E.TXTAKE,E.TXBALANCE,E.TXENTITLE_1)C
 ON B.EMP_NO = C.EMPCODE AND B.CODE = C.LEAVE_CODE ) A GROUP BY EMP_NO
 ORDER BY EMP_NO";
                            #endregion


                            // Detail rows, one per approved leave entry. DATE_DETAIL reads like
                            // 'CODE - 05/03/2024 - 1.50', where DAY 1 and HOUR 4 give 1 + 4/8 =
                            // 1.50. Department and occupation descriptions are looked up in SQL,
                            // so no adapter loop follows. An employee qualifies after taking leave
                            // this month with no balance left, some entitlement, NDAY of at least
                            // 6 and an active status, or after taking leave with a termination
                            // month equal to the period.
                            sSQL1 = @"

 SELECT L.EMPCODE,EMP_NAME,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='DEP' AND CODE=DEPARTMENT_CODE)DEPARTMENT_CODE,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=OCCUPATION_CODE)OCCUPATION_CODE,
  convert(varchar(12),HIRED_DATE,103) HIRED_DATE, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, 
 (L.LEAVE_CODE + ' - ' + CONVERT(VARCHAR, L.[DATE], 103) + ' - ' + CONVERT(VARCHAR, CAST([DAY] + ([HOUR] / 8)AS DECIMAL(16, 2)))) 
 AS DATE_DETAIL, CONVERT(DATETIME,L.[DATE] ,103) AS [DATE], NDAY
 FROM " + TableName + @" L INNER JOIN EMPLOYEE ON L.EMPCODE = EMPLOYEE.EMP_NO
 INNER JOIN @TEMP T ON L.EMPCODE = T.EMP_NO 
 WHERE L.LEAVE_CODE IN(" + GetChildlist + @") AND L.APPROVED = 'Y'
 AND L.[DATE] BETWEEN '" + GetBPeriodlist + @"' AND '" + GetEPeriodlist + @"'
 AND 
 (
 (T.TAKEN_MTH > 0 AND T.BALANCE_MTH <= 0  AND T.ENTITLE_MTH > 0 AND(T.NDAY >= 6) 
 AND (TERMINATION_STATUS NOT IN( 'RE','TD')  AND (TERMINATION_DATE='' OR TERMINATION_DATE IS NULL OR TERMINATION_DATE='01/01/1900' OR TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) 
 ) or
 (T.TAKEN_MTH > 0 AND dbo.fnFormatDate(Dateadd(Month, Datediff(Month, 0, DATEADD(m, 0, convert(datetime, ISNULL(TERMINATION_DATE, '1900-01-01'), 103))), 0), 'YYYYMM') = '" + itemAutoPrompt.Period + @"')
 )";

                            // The fragments and company filter continue the detail query's WHERE
                            // clause, after the closing parenthesis of the qualifying test.
                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL1 = sSQL1 + itemAutoPrompt.XQUERY + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL1 = sSQL1 + itemAutoPrompt.UQUERY + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL1 = sSQL1 + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            // The Options value sorts by employee then date, or by date then
                            // employee.
                            sSQL1 = sSQL1 + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO,CONVERT(DATETIME,L.[DATE] ,103) ASC" : "CONVERT(DATETIME, L.[DATE], 103) ASC ,EMPLOYEE.EMP_NO");

                            string sTempTablename = FieldName.Replace("_", "");
                            // The table is named from the field, so ECHILD_DATE gives ECHILDDATE.
                            // iCount grows by this table's row count rather than by one.
                            sSQLtemp = sSQL + sSQL1;
                            DbConn.OpenTable(sSQLtemp, bWithTrans, sTempTablename);

                            iCount = iCount + DbConn.dbDataSet.Tables[sTempTablename].Rows.Count;

                            // Summary rows from EMP_LVTX for the same qualifying employees: leave
                            // code, entitlement, taken and balance for the period month. The outer
                            // SELECT DISTINCT removes duplicates.
                            sSQL1 = @"

 SELECT DISTINCT EMPCODE,EMP_NAME,LEAVE,TXENTITLE,TXTAKE,TXBALANCE, EMP_AGE 
 FROM (
 SELECT E.EMPCODE,EMP_NAME,
 LEAVE_CODE AS LEAVE,
 TXENTITLE_1 TXENTITLE,TXTAKE,TXBALANCE, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE 
 FROM EMP_LVTX E INNER JOIN EMPLOYEE ON E.EMPCODE=EMPLOYEE.EMP_NO  
 INNER JOIN @TEMP T ON E.EMPCODE = T.EMP_NO 
 WHERE E.LEAVE_CODE IN(" + GetChildlist + @") 
 AND [MONTH]='" + itemAutoPrompt.Period.Substring(4, 2) + @"' AND [YEAR]='" + itemAutoPrompt.Period.Substring(0, 4) + @"'
 AND 
 (
 (T.TAKEN_MTH > 0 AND T.BALANCE_MTH <= 0  AND T.ENTITLE_MTH > 0 AND(T.NDAY >= 6) 
 AND (TERMINATION_STATUS NOT IN( 'RE','TD')  AND (TERMINATION_DATE='' OR TERMINATION_DATE IS NULL OR TERMINATION_DATE='01/01/1900' OR TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) 
 ) or
 (T.TAKEN_MTH > 0 AND dbo.fnFormatDate(Dateadd(Month, Datediff(Month, 0, DATEADD(m, 0, convert(datetime, ISNULL(TERMINATION_DATE, '1900-01-01'), 103))), 0), 'YYYYMM') = '" + itemAutoPrompt.Period + @"')
 )";

                            if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                                sSQL1 = sSQL1 + itemAutoPrompt.XQUERY + " ";
                            if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                                sSQL1 = sSQL1 + itemAutoPrompt.UQUERY + " ";
                            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                            {
                                sSQL1 = sSQL1 + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                            }
                            // Closes the derived table A opened in this query, so the fragments
                            // and company filter above sit inside the subquery's WHERE clause.
                            sSQL1 += @"
 )A ORDER BY EMPCODE";
                            // The fixed name dtTaken matches the FIELDNAME that OpenFieldTable
                            // adds, and WriteToExcel_Thet places this table on the taken-leave
                            // sheet.
                            string sTempTablename1 = "dtTaken";
                            sSQLtemp = sSQL + sSQL1;
                            DbConn.OpenTable(sSQLtemp, bWithTrans, sTempTablename1);
                            if (DbConn.dbDataSet.Tables[sTempTablename1].Rows.Count > 0)
                            {
                                LeaveTakenReportAdapter LeaveTakenReportAdapter = new LeaveTakenReportAdapter();
                                foreach (DataRow r in DbConn.dbDataSet.Tables[sTempTablename1].Rows)
                                {
                                    // LEAVE codes become uppercase descriptions looked up per
                                    // employee through LeaveTakenReportAdapter.
                                    r["LEAVE"] = LeaveTakenReportAdapter.GetDescription(ref DbConn, bWithTrans, r["LEAVE"].ToString().Trim(), r["EMPCODE"].ToString().Trim()).ToUpper();
                                }
                            }
                        }
                    }

                    // SVS uses the same award window as the older loader, now with EMP_AGE, the
                    // fragments and the active-employee filter, which admits terminations after
                    // the period start.
                    if (RptType == "SVS")
                    {
                        string sBeginDate = GetBeginDateForAward(sDefaultPeriod, Options);
                        string sEndDate = GetEndDateForAward(sDefaultPeriod, Options, MonthValue);

                        // Example: field HIRED_DATE with REPCODE 05 selects
                        // convert(varchar(12),[HIRED_DATE],103) as [HIRED_DATE05] into table
                        // HIREDDATE05.
                        sSQL = @"select EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," + SqlIdent(FieldName) + ",103)" + SqlIdent(FieldName + RepCode) + @"
 , Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE 
 from EMPLOYEE where " + SqlIdent(FieldName) + @" between '" + sBeginDate + "' and '" + sEndDate + @"' AND EMP_NO <> '' ";

                        if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                            sSQL = sSQL + itemAutoPrompt.XQUERY + " ";
                        if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                            sSQL = sSQL + itemAutoPrompt.UQUERY + " ";
                        if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                        {
                            sSQL = sSQL + "and COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                        }

                        sSQL = sSQL + " AND ((EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900' OR EMPLOYEE.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";

                        sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"EMPLOYEE.EMP_NO,CONVERT(DATETIME," + SqlIdent(FieldName) + " ,103) ASC" : "CONVERT(DATETIME, " + SqlIdent(FieldName) + ", 103) ASC ,EMPLOYEE.EMP_NO");

                        DbConn.OpenTable(sSQL, bWithTrans, FieldName.Replace("_", "") + RepCode);

                        if (DbConn.dbDataSet.Tables.Contains(FieldName.Replace("_", "") + RepCode))
                            if (DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[FieldName.Replace("_", "") + RepCode].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }
                            }
                    }

                    // FREE rows. DATE21 to DATE30 are not read from the joined table; their dates
                    // come from the EMP_FREEFIELD row whose FREEFIELD_ID belongs to the FREEFIELD
                    // row with that CTLFIELD. Other fields are read directly. In both cases the
                    // window starts at the period's first day.
                    if (RptType == "FREE")
                    {
                        if (FieldName == "DATE21" || FieldName == "DATE22" || FieldName == "DATE23" || FieldName == "DATE24"
                            || FieldName == "DATE25" || FieldName == "DATE26" || FieldName == "DATE27" || FieldName == "DATE28" || FieldName == "DATE29" || FieldName == "DATE30")
                        {
                            sSQL = @"select A.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12), EF.[FF_DATE] ,103)" +
                                FieldName + @" from Employee A, " + TableName + @" B, EMP_FREEFIELD EF where A.EMP_NO=B.EMP_NO and A.EMP_NO=EF.EMP_NO " +
                                " and EF.FREEFIELD_ID=(SELECT ID FROM FREEFIELD WHERE CTLFIELD = '" + FieldName + @"') and EF.[FF_DATE] between '" + sDefaultPeriod + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' AND A.EMP_NO <> '' ";
                        }
                        else
                        {
                            sSQL = @"select A.EMP_NO,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years ' 
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, convert(varchar(12),HIRED_DATE,103) HIRED_DATE,convert(varchar(12)," +
                                FieldName + @",103)" + FieldName + @" from Employee A, " + TableName + @" B where A.EMP_NO=B.EMP_NO and " +
                                FieldName + " between '" + sDefaultPeriod + "' and '" + GetEndDate(sDefaultPeriod, MonthValue) + @"' AND A.EMP_NO <> '' ";
                        }


                        // Every 'EMPLOYEE' in the fragments becomes the alias A, because this FROM
                        // clause names the employee table only through that alias.
                        if (!string.IsNullOrEmpty(itemAutoPrompt.XQUERY))
                            sSQL = sSQL + itemAutoPrompt.XQUERY.Replace("EMPLOYEE", "A") + " ";
                        if (!string.IsNullOrEmpty(itemAutoPrompt.UQUERY))
                            sSQL = sSQL + itemAutoPrompt.UQUERY.Replace("EMPLOYEE", "A") + " ";
                        if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                        {
                            sSQL = sSQL + "and A.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                        }
                        // Active-employee filter on alias A, the same rule as the other branches.
                        sSQL = sSQL + " AND ((A.TERMINATION_DATE='' OR A.TERMINATION_DATE IS NULL OR A.TERMINATION_DATE='01/01/1900' OR A.TERMINATION_DATE>CONVERT(datetime,'" + LoginSession.Period + @"'+'01',103) )) ";
                        if (FieldName == "DATE21" || FieldName == "DATE22" || FieldName == "DATE23" || FieldName == "DATE24"
                            || FieldName == "DATE25" || FieldName == "DATE26" || FieldName == "DATE27" || FieldName == "DATE28" || FieldName == "DATE29" || FieldName == "DATE30")
                        {
                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"A.EMP_NO,CONVERT(DATETIME, EF.[FF_DATE] ,103) ASC" : "CONVERT(DATETIME, EF.[FF_DATE] , 103) ASC ,A.EMP_NO");
                        }
                        else
                        {
                            sSQL = sSQL + @"
 ORDER BY " + ((itemAutoPrompt.Options == 1) ? @"A.EMP_NO,CONVERT(DATETIME," + FieldName + " ,103) ASC" : "CONVERT(DATETIME, " + FieldName + ", 103) ASC ,A.EMP_NO");
                        }
                        // Execute Query
                        b = DbConn.OpenTable(sSQL, bWithTrans, FieldName);

                        // The table keeps the field name unchanged, for example DATE21, and counts
                        // once toward iCount when it has rows.
                        if (DbConn.dbDataSet.Tables.Contains(FieldName))
                            if (DbConn.dbDataSet.Tables[FieldName].Rows.Count > 0)
                            {
                                iCount = iCount + 1;
                                CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
                                for (int j = 0; j < DbConn.dbDataSet.Tables[FieldName].Rows.Count; j++)
                                {
                                    DataRow drDataRow = DbConn.dbDataSet.Tables[FieldName].Rows[j];
                                    drDataRow["DEPARTMENT_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["DEPARTMENT_CODE"].ToString().Trim(), "DEP");
                                    drDataRow["OCCUPATION_CODE"] = CompanynameAdapter.GetDescription(ref DbConn, bWithTrans, drDataRow["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                                }
                            }

                    }
                }
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the years, to two decimals, from the month of dDate to the month of a yyyyMM
        /// period; days are ignored. Example: dDate 2022-03-15 with period '202406' gives 24294 −
        /// 24267 = 27 months, which is 2.25. A date after the period gives a negative value.
        /// </summary>
        public Double CalYear(DateTime dDate, string LogOnPeriod)
        {
            int iYear, iMonth, iDay;
            Double dYear = 0;
            iYear = dDate.Year;
            iMonth = dDate.Month;
            iDay = dDate.Day;
            dYear = int.Parse(LogOnPeriod.Substring(4, 2)) + (int.Parse(LogOnPeriod.Substring(0, 4)) * 12) - ((iYear * 12) + iMonth);
            return Math.Round(dYear / 12, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Fills the first sheet of the workbook template at Path with one section per settings row
        /// whose result table has rows, then saves the file in place. The data set must already be
        /// loaded on the same DbConnect; FieldTable is reloaded here. Nothing is written when
        /// FieldTable is empty or the file cannot be opened. Each section has a heading, a row of
        /// `&lt;#Table.Column&gt;` placeholders in a named range, and a total line.
        /// </summary>
        public void WriteToExcel_NonChildCare(AutoPromptProfileItem promptProfileItem, ref DbConnect DbConn, string Path)
        {
            AutoPromptProfileItem itemAutoPrompt = promptProfileItem;
            OpenFieldTable(ref DbConn, false, itemAutoPrompt, "FieldTable");
            if (DbConn.dbDataSet.Tables.Contains("FieldTable"))
                if (DbConn.dbDataSet.Tables["FieldTable"].Rows.Count > 0)
                {
                    // Row indexes are zero-based. The first section's heading goes in row 5 and
                    // its placeholders in row 6. Each section then moves both rows down by four,
                    // so the next uses rows 9 and 10.
                    int iEnhancedStartRow = 5;
                    int iEnhancedEndRow = 6;
                    List<string> lstEmp = new List<string>();
                    string sEMP = string.Empty;
                    String ReportFileNameOutput = Path;
                    Workbook workbook = new Workbook();

                    try
                    {
                        workbook.Open(ReportFileNameOutput);
                    }
                    catch (Exception ex)
                    {
                        // If the file cannot be opened, the exception is dropped and nothing is
                        // saved or reported.
                        return;
                    }
                    Worksheets worksheets = workbook.Worksheets;
                    Worksheet worksheetVALUE = worksheets[0];
                    Cells cVALUE = worksheetVALUE.Cells;
                    Names myNames = workbook.Worksheets.Names;
                    // A single 8-point style is applied to each placeholder row. The flag limits
                    // ApplyStyle to copying the font and shading parts of it.
                    Aspose.Cells.Style myStyleCellShadingColor = workbook.Styles[workbook.Styles.Add()];
                    myStyleCellShadingColor.Font.Size = 8;
                    StyleFlag flag;
                    flag = new StyleFlag();
                    flag.Font = true;
                    flag.CellShading = true;


                    // Removes rows from row 5 down and clears a block starting at row 4, so
                    // sections written by an earlier run do not remain.
                    cVALUE.DeleteRows(5, 10000, true);
                    //Clear the Contents
                    cVALUE.ClearContents(4, 0, 200, 4);

                    // Counts each employee in VALUE19 once, however many rows they have. That
                    // section uses this count as its total.
                    if (DbConn.dbDataSet.Tables.Contains("VALUE19"))
                    {
                        foreach (DataRow r in DbConn.dbDataSet.Tables["VALUE19"].Rows)
                        {
                            sEMP = r["EMP_NO"].ToString().Trim();

                            if (!lstEmp.Contains(sEMP))
                                lstEmp.Add(sEMP);
                        }
                    }

                    for (int i = 0; i < DbConn.dbDataSet.Tables["FieldTable"].Rows.Count; i++)
                    {
                        DataRow drFields = DbConn.dbDataSet.Tables["FieldTable"].Rows[i];
                        string TableName = drFields["TABLENAME"].ToString().Trim();
                        string FieldName = drFields["FIELDNAME"].ToString().Trim();
                        string RepDesc = drFields["REPDESC"].ToString().Trim();
                        string RepCode = drFields["REPCODE"].ToString().Trim();
                        string RptType = drFields["RPTTYPE"].ToString().Trim();
                        string tempVALUE = "";
                        // The period's month, parsed from yyyyMM, is what the date filter below
                        // compares against.
                        DateTime one = DateTime.ParseExact(itemAutoPrompt.Period.ToString().Trim(), "yyyyMM", null);
                        int CMonth = one.Month;
                        //filter table.
                        foreach (DataTable dt in DbConn.dbDataSet.Tables)
                        {
                            // A table is filtered when one of its columns, with underscores
                            // removed, matches the table name, for example column HIRED_DATE in
                            // table HIREDDATE. SelectParam 'today' keeps dates on today's day of
                            // month within the period month, 'month' keeps dates in the period
                            // month, and any other value keeps every row. A null date is treated
                            // as 1 January of year 1. This pass repeats for every settings row,
                            // and later passes find nothing new to drop.
                            string sTableMName = dt.TableName.Trim();
                            if (dt.Rows.Count > 0)
                            {
                                foreach (System.Data.DataColumn method in dt.Columns)
                                {
                                    string sColumnName = method.ColumnName.Trim();
                                    sTableMName = sTableMName.Replace("_", "");
                                    if (sColumnName.Replace("_", "") == sTableMName)
                                    {
                                        // FUNDLEVY matches through its FUND_LEVY column, which
                                        // holds a class rather than a date, so DOB is tested
                                        // instead.
                                        if (sTableMName.ToString().Trim() == "FUNDLEVY")
                                        {
                                            foreach (DataRow test in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                            {
                                                DateTime @dateTime = test["DOB"] != DBNull.Value ? Convert.ToDateTime(test["DOB"]) : DateTime.MinValue;
                                                if (!String.IsNullOrEmpty(itemAutoPrompt.SelectParam))
                                                {
                                                    if (itemAutoPrompt.SelectParam == "today")
                                                    {
                                                        if (dateTime.Day != DateTime.Today.Day)
                                                        {
                                                            test.Delete();
                                                        }
                                                        else
                                                            if (dateTime.Month != CMonth)
                                                            test.Delete();
                                                    }
                                                    else if (itemAutoPrompt.SelectParam == "month")
                                                    {
                                                        if (dateTime.Month != CMonth)
                                                            test.Delete();

                                                    }
                                                    else
                                                        continue;
                                                }

                                            }
                                        }
                                        else
                                        {
                                            foreach (DataRow test in DbConn.dbDataSet.Tables[sTableMName].Rows)
                                            {
                                                DateTime @dateTime = test[sColumnName] != DBNull.Value ? Convert.ToDateTime(test[sColumnName]) : DateTime.MinValue;

                                                if (!String.IsNullOrEmpty(itemAutoPrompt.SelectParam))
                                                {
                                                    if (itemAutoPrompt.SelectParam == "today")
                                                    {

                                                        if (dateTime.Day != DateTime.Today.Day)
                                                        {
                                                            test.Delete();
                                                        }
                                                        else
                                                            if (dateTime.Month != CMonth)
                                                            test.Delete();
                                                    }
                                                    else if (itemAutoPrompt.SelectParam == "month")
                                                    {
                                                        if (dateTime.Month != CMonth)
                                                            test.Delete();

                                                    }
                                                    else
                                                        continue;
                                                }
                                            }
                                        }
                                        // Rows loaded from the database are only marked by Delete,
                                        // which lets the foreach continue. AcceptChanges then
                                        // removes the marked rows.
                                        DbConn.dbDataSet.Tables[sTableMName].AcceptChanges();
                                    }
                                }
                            }

                        }

                        // Maps the settings row to the name the loader used. REPCODE 13 and 19
                        // append the code (for example VALUE19), SVS always appends it, and other
                        // rows only drop underscores.
                        if (RptType == "OTH" || RptType == "FREE")
                        {
                            if (RepCode.ToString().Trim() == "13" || RepCode.ToString().Trim() == "19")
                                tempVALUE = FieldName.Replace("_", "") + RepCode;
                            else
                                tempVALUE = FieldName.Replace("_", "");
                        }
                        else if (RptType == "SVS")
                        {
                            tempVALUE = FieldName.Replace("_", "") + RepCode;
                        }

                        // Split & filter data by STATUS into differetTable
                        if (FieldName == "PR_APPROVE_DATE")
                        {
                            // PRAPPROVEDATE rows are copied into one table per STATUS value,
                            // PRAPPROVEDATE_1 and PRAPPROVEDATE_2, and each gets its own section
                            // and count. stringList skips statuses already handled. STATUS '1'
                            // gets the first-to-second-year heading, and any other value gets the
                            // second-to-third-year heading.
                            List<string> stringList = new List<string>();
                            if (DbConn.dbDataSet.Tables.Contains("PRAPPROVEDATE"))
                                if (DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows.Count != 0)
                                {
                                    foreach (DataRow row in DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows)

                                    {
                                        string value = row["STATUS"].ToString().Trim();

                                        if (stringList.Contains(value))
                                        {
                                            continue;
                                        }

                                        // Clone copies only the columns. Matching rows are then
                                        // added from their ItemArray values.
                                        DataTable tableTaxExportItemList = DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Clone();
                                        foreach (DataRow rowTaxExportItemList in DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows)
                                        {
                                            if (rowTaxExportItemList["STATUS"].ToString().Trim() == value.ToString().Trim())
                                                tableTaxExportItemList.Rows.Add(rowTaxExportItemList.ItemArray);
                                        }


                                        // The new table is named after the section, so its
                                        // placeholders can refer to it, for example
                                        // PRAPPROVEDATE_1.EMP_NO.
                                        tableTaxExportItemList.TableName = tempVALUE + "_" + value.ToString().Trim();
                                        DbConn.dbDataSet.Tables.Add(tableTaxExportItemList);
                                        if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                            if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                            {
                                                //Heading
                                                cVALUE[iEnhancedStartRow, 0].PutValue(row["STATUS"].ToString().Trim() == "1" ? "PR 1ST YEAR TO PR 2ND YEAR" : "PR 2ND YEAR TO PR 3RD YEAR");
                                                cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                                cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;
                                                cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_NO" + ">");
                                                cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_NAME" + ">");
                                                cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".DEPARTMENT_CODE" + ">");
                                                cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".OCCUPATION_CODE" + ">");
                                                cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_AGE" + ">");
                                                cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".HIRED_DATE" + ">");
                                                cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".PR_APPROVE_DATE" + ">");

                                                // The range named __Table__ covers the seven
                                                // placeholder cells of this section.
                                                Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                                range.Name = "__" + tempVALUE + "_" + value.ToString().Trim() + "__";
                                                range.ApplyStyle(myStyleCellShadingColor, flag);
                                                cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                                cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                                // The cell is first set to empty and then to the
                                                // count text for this section's table.
                                                cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                                cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + tableTaxExportItemList.Rows.Count.ToString(), true);

                                                // Moves four rows down for the next section.
                                                iEnhancedStartRow = iEnhancedStartRow + 4;
                                                iEnhancedEndRow = iEnhancedEndRow + 4;
                                            }
                                        stringList.Add(value);
                                    }
                                }
                        }

                        // Fund levy gets one table and one section per FUND_LEVY value, such as
                        // FUNDLEVY_PR1 or FUNDLEVY_CLASS1. GetDesc builds the heading from the AGE
                        // of the first row that has that value.
                        if (tempVALUE == "FUNDLEVY" && RptType == "OTH")
                        {
                            List<string> stringList = new List<string>();
                            if (DbConn.dbDataSet.Tables["FUNDLEVY"].Rows.Count != 0)
                            {
                                foreach (DataRow row in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                {
                                    string value = row["FUND_LEVY"].ToString().Trim();

                                    if (stringList.Contains(value))
                                    {
                                        continue;
                                    }
                                    DataTable tableTaxExportItemList = DbConn.dbDataSet.Tables["FUNDLEVY"].Clone();

                                    foreach (DataRow rowTaxExportItemList in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                    {
                                        if (rowTaxExportItemList["FUND_LEVY"].ToString().Trim() == value.ToString().Trim())
                                            tableTaxExportItemList.Rows.Add(rowTaxExportItemList.ItemArray);
                                    }

                                    tableTaxExportItemList.TableName = tempVALUE + "_" + value.ToString().Trim();
                                    DbConn.dbDataSet.Tables.Add(tableTaxExportItemList);

                                    string FundLevy = string.IsNullOrEmpty(row["FUND_LEVY"].ToString().Trim()) ? "" : row["FUND_LEVY"].ToString().Trim();
                                    double AGE = string.IsNullOrEmpty(row["AGE"].ToString().Trim()) ? 0 : Convert.ToDouble(row["AGE"].ToString().Trim());

                                    // A section is written only when the combined FUNDLEVY table
                                    // has rows, and its total is the split table's row count.
                                    if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                    {
                                        //Heading
                                        {
                                            cVALUE[iEnhancedStartRow, 0].PutValue(GetDesc(FundLevy, AGE, RepDesc), true);
                                            cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                            cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;
                                            cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".EMP_NO" + ">");
                                            cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".EMP_NAME" + ">");
                                            cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".DEPARTMENT_CODE" + ">");
                                            cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".OCCUPATION_CODE" + ">");
                                            cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".EMP_AGE" + ">");
                                            cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".HIRED_DATE" + ">");
                                            cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim()  + ".DOB" + ">");

                                            Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                            range.Name = "__" + tempVALUE + "_" + value.ToString().Trim()  + "__";
                                            range.ApplyStyle(myStyleCellShadingColor, flag);
                                            cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                            cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + tableTaxExportItemList.Rows.Count.ToString(), true);

                                            iEnhancedStartRow = iEnhancedStartRow + 4;
                                            iEnhancedEndRow = iEnhancedEndRow + 4;
                                        }
                                    }
                                    stringList.Add(value);
                                }
                            }
                        }
                        else
                        {
                            // Every other result gets one section with the prompt's REPDESC as
                            // heading. Column 6 shows the date field; for SVS it uses the field
                            // name plus REPCODE, matching the alias the loader gave it.
                            if (FieldName != "PR_APPROVE_DATE")
                                if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                    if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                    {
                                        //Heading
                                        cVALUE[iEnhancedStartRow, 0].PutValue(RepDesc, true);
                                        cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                        cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;

                                        cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + ".EMP_NO" + ">");
                                        cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + ".EMP_NAME" + ">");
                                        cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + ".DEPARTMENT_CODE" + ">");
                                        cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + ".OCCUPATION_CODE" + ">");
                                        cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + ".EMP_AGE" + ">");
                                        cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + ".HIRED_DATE" + ">");
                                        if (RptType == "OTH" || RptType == "FREE") cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "." + FieldName + ">");
                                        if (RptType == "SVS") cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "." + FieldName + RepCode + ">");
                                        Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                        range.Name = "__" + tempVALUE + "__";
                                        range.ApplyStyle(myStyleCellShadingColor, flag);
                                        cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                        cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                        cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                        // DataTable.ToString gives the table name when no display
                                        // expression is set. VALUE19 therefore shows the distinct
                                        // employee count, and other tables show their row count.
                                        if (DbConn.dbDataSet.Tables[tempVALUE].ToString().Trim() == "VALUE19")
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + lstEmp.Count.ToString(), true);
                                        else
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + DbConn.dbDataSet.Tables[tempVALUE].Rows.Count.ToString(), true);

                                        iEnhancedStartRow = iEnhancedStartRow + 4;
                                        iEnhancedEndRow = iEnhancedEndRow + 4;
                                    }
                        }
                    }
                    // Saves over the template file.
                    workbook.Save(ReportFileNameOutput);
                    // KillProcess then acts on every running process named Excel, not only one
                    // tied to this workbook.
                    KillProcess("Excel");
                }
        }

        /// <summary>
        /// Writer for a three-sheet template: sheet 0 holds the stacked sections, sheet 1 the
        /// taken-leave list (dtTaken), and sheet 2 the child-care detail list (ECHILDDATE). Unlike
        /// the other writer, it clears all three sheets before checking FieldTable, so an empty
        /// FieldTable still saves a cleared workbook. It also adds one settings row per split
        /// training table, and it splits fund-levy data by both class and age.
        /// </summary>
        public void WriteToExcel_Thet(AutoPromptProfileItem promptProfileItem, ref DbConnect DbConn, string Path)
        {
            AutoPromptProfileItem itemAutoPrompt = promptProfileItem;
            OpenFieldTable(ref DbConn, false, itemAutoPrompt, "FieldTable");
            int iEnhancedStartRow = 5;
            int iEnhancedEndRow = 6;
            List<string> lstEmp = new List<string>();
            string sEMP = string.Empty;
            String ReportFileNameOutput = Path;
            Workbook workbook = new Workbook();

            try
            {
                workbook.Open(ReportFileNameOutput);
            }
            catch (Exception ex)
            {
                return;
            }
            Worksheets worksheets = workbook.Worksheets;
            Worksheet worksheetVALUE = worksheets[0];
            // The template is expected to have at least three sheets, in this order.
            Worksheet worksheetTaken = worksheets[1];
            Worksheet worksheetECHILD_DATE = worksheets[2];
            Cells cVALUE = worksheetVALUE.Cells;
            Cells cTaken = worksheetTaken.Cells;
            Cells cECHILD_DATE = worksheetECHILD_DATE.Cells;
            Names myNames = workbook.Worksheets.Names;

            Aspose.Cells.Style myStyleCellShadingColor = workbook.Styles[workbook.Styles.Add()];
            myStyleCellShadingColor.Font.Size = 8;
            myStyleCellShadingColor.Font.Name = "Arial Unicode MS";
            StyleFlag flag;
            flag = new StyleFlag();
            flag.Font = true;
            // Setting FontName on the flag makes ApplyStyle also copy the font name set on the
            // style above.
            flag.FontName = true;
            flag.CellShading = true;

            cVALUE.DeleteRows(5, 10000, true);
            //Clear the Contents
            cVALUE.ClearContents(4, 0, 200, 4);

            //Clear the Contents for Taken Leave
            cTaken.DeleteRows(5, 10000, true);
            // The taken-leave sheet is cleared across the columns used below, 0 to 13.
            cTaken.ClearContents(5, 0, 200, 14);

            //Clear the Contents for ECHILD_DATE
            cECHILD_DATE.DeleteRows(5, 10000, true);
            cECHILD_DATE.ClearContents(4, 0, 200, 4);
            // Layout happens only when FieldTable has rows, but the save below runs either way.
            if (DbConn.dbDataSet.Tables.Contains("FieldTable"))
                if (DbConn.dbDataSet.Tables["FieldTable"].Rows.Count > 0)
                {

                    // Each employee in VALUE19 is counted once for that section's total.
                    if (DbConn.dbDataSet.Tables.Contains("VALUE19"))
                    {
                        foreach (DataRow r in DbConn.dbDataSet.Tables["VALUE19"].Rows)
                        {
                            sEMP = r["EMP_NO"].ToString().Trim();

                            if (!lstEmp.Contains(sEMP))
                                lstEmp.Add(sEMP);
                        }
                    }
                    // TRAINING - one field row per course table
                    DataRow[] drTRAINING = DbConn.dbDataSet.Tables["FieldTable"].Select("TABLENAME='TRAINING' AND RPTTYPE='OTH'");

                    // Create New Row and Copy the Code ID details 
                    if (drTRAINING != null && drTRAINING.Length > 0)
                    {
                        // New IDs start above the current highest ID. With a maximum of 40,
                        // Table_0 gets 50 and Table_1 gets 51.
                        int maxIntValue = DbConn.dbDataSet.Tables["FieldTable"].AsEnumerable().Max(row => row.Field<Int32>("id"));
                        // The nested loop finds the index j for each Table_j present. Each table
                        // found adds one FieldTable row that copies the first TRAINING OTH row's
                        // REPCODE, options and month settings. The new row appends the course
                        // description to REPDESC and sets FIELDNAME to the table name.
                        foreach (DataTable dt in DbConn.dbDataSet.Tables)
                        {
                            for (int j = 0; j < DbConn.dbDataSet.Tables.Count; j++)
                            {
                                if (dt.TableName == "Table_" + j.ToString())
                                {
                                    DataRow drFIELDNAME = DbConn.dbDataSet.Tables["FieldTable"].NewRow();
                                    drFIELDNAME["USERID"] = (DbConn.dbDataSet.Tables["FieldTable"].Rows[0]["USERID"].ToString());
                                    drFIELDNAME["RPTTYPE"] = "OTH";
                                    drFIELDNAME["REPCODE"] = drTRAINING[0]["REPCODE"].ToString();
                                    drFIELDNAME["REPDESC"] = drTRAINING[0]["REPDESC"].ToString() + " (" + (dt.Rows[0]["COURSE_DESCRIPTION"].ToString()) + ")";
                                    drFIELDNAME["ENABLED"] = "1";
                                    drFIELDNAME["FIELDNAME"] = dt.TableName;
                                    drFIELDNAME["TABLENAME"] = ("TRAINING");
                                    drFIELDNAME["OPTIONS"] = drTRAINING[0]["OPTIONS"].ToString().Trim();
                                    drFIELDNAME["PRDMTH"] = (drTRAINING[0]["PRDMTH"].ToString());
                                    drFIELDNAME["MONTHVALUE"] = (drTRAINING[0]["MONTHVALUE"]);
                                    drFIELDNAME["ID"] = maxIntValue + (j + 10);

                                    DbConn.dbDataSet.Tables["FieldTable"].Rows.Add(drFIELDNAME);
                                }
                            }
                        }
                    }


                    // FieldTable.Rows.Count is read on every pass, so the rows just added are laid
                    // out as well.
                    for (int i = 0; i < DbConn.dbDataSet.Tables["FieldTable"].Rows.Count; i++)
                    {
                        DataRow drFields = DbConn.dbDataSet.Tables["FieldTable"].Rows[i];
                        string TableName = drFields["TABLENAME"].ToString().Trim();
                        string FieldName = drFields["FIELDNAME"].ToString().Trim();
                        string RepDesc = drFields["REPDESC"].ToString().Trim();
                        string RepCode = drFields["REPCODE"].ToString().Trim();
                        string RptType = drFields["RPTTYPE"].ToString().Trim();
                        string tempVALUE = "";
                        DateTime one = DateTime.ParseExact(itemAutoPrompt.Period.ToString().Trim(), "yyyyMM", null);
                        int CMonth = one.Month;
                        //filter table.
                        foreach (DataTable dt in DbConn.dbDataSet.Tables)
                        {
                            string sTableMName = dt.TableName.Trim();
                            if (dt.Rows.Count > 0)
                            {
                                foreach (System.Data.DataColumn method in dt.Columns)
                                {
                                    // Same per-table date filter as in WriteToExcel_NonChildCare,
                                    // repeated for each settings row.
                                    string sColumnName = method.ColumnName.Trim();
                                    sTableMName = sTableMName.Replace("_", "");
                                    if (sColumnName.Replace("_", "") == sTableMName)
                                    {
                                        if (sTableMName.ToString().Trim() == "FUNDLEVY")
                                        {
                                            foreach (DataRow test in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                            {

                                                DateTime @dateTime = test["DOB"] != DBNull.Value ? Convert.ToDateTime(test["DOB"]) : DateTime.MinValue;
                                                if (!String.IsNullOrEmpty(itemAutoPrompt.SelectParam))
                                                {
                                                    if (itemAutoPrompt.SelectParam == "today")
                                                    {

                                                        if (dateTime.Day != DateTime.Today.Day)
                                                        {
                                                            test.Delete();
                                                        }
                                                        else
                                                            if (dateTime.Month != CMonth)
                                                            test.Delete();
                                                    }
                                                    else if (itemAutoPrompt.SelectParam == "month")
                                                    {
                                                        if (dateTime.Month != CMonth)
                                                            test.Delete();

                                                    }
                                                    else
                                                        continue;
                                                }

                                            }
                                        }
                                        else
                                        {
                                            foreach (DataRow test in DbConn.dbDataSet.Tables[sTableMName].Rows)
                                            {

                                                DateTime @dateTime = test[sColumnName] != DBNull.Value ? Convert.ToDateTime(test[sColumnName]) : DateTime.MinValue;

                                                if (!String.IsNullOrEmpty(itemAutoPrompt.SelectParam))
                                                {
                                                    if (itemAutoPrompt.SelectParam == "today")
                                                    {

                                                        if (dateTime.Day != DateTime.Today.Day)
                                                        {
                                                            test.Delete();
                                                        }
                                                        else
                                                            if (dateTime.Month != CMonth)
                                                            test.Delete();
                                                    }
                                                    else if (itemAutoPrompt.SelectParam == "month")
                                                    {
                                                        if (dateTime.Month != CMonth)
                                                            test.Delete();

                                                    }
                                                    else
                                                        continue;
                                                }
                                            }
                                        }
                                        DbConn.dbDataSet.Tables[sTableMName].AcceptChanges();
                                    }
                                }
                            }

                        }

                        if (RptType == "OTH" || RptType == "FREE")
                        {
                            // skip the base TRAINING row, the per-course rows are written instead
                            if (TableName.Trim().ToUpper() == "TRAINING" && FieldName.ToUpper().Trim() == "EXPIRY_DATE")
                                continue;
                            else if (RepCode.ToString().Trim() == "13" && FieldName.StartsWith("Table_"))
                            {
                                // Only REPCODE 13 rows take this path. Per-course rows keep their
                                // table name as tempVALUE, and FieldName becomes EXPIRY_DATE, so
                                // column 6 shows `<#Table_0.EXPIRY_DATE>`. Other REPCODE 13 or 19
                                // rows append the code, except dtTaken, DATE13 and DATE19, which
                                // keep only the underscore-free name.
                                tempVALUE = FieldName;
                                TableName = FieldName;
                                FieldName = "EXPIRY_DATE";
                            }
                            else if ((RepCode.ToString().Trim() == "13" || RepCode.ToString().Trim() == "19") && (FieldName != "dtTaken" && FieldName != "DATE13" && FieldName != "DATE19"))
                                tempVALUE = FieldName.Replace("_", "") + RepCode;
                            else
                                tempVALUE = FieldName.Replace("_", "");
                        }
                        else if (RptType == "SVS")
                        {
                            // SVS always appends REPCODE, matching the loader's table names.
                            tempVALUE = FieldName.Replace("_", "") + RepCode;
                        }

                        // Split & filter data by STATUS into differetTable
                        if (FieldName == "PR_APPROVE_DATE")
                        {
                            // Same per-STATUS split and sections as in the other writer.
                            List<string> stringList = new List<string>();
                            if (DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows.Count != 0)
                            {
                                foreach (DataRow row in DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows)
                                {
                                    string value = row["STATUS"].ToString().Trim();

                                    if (stringList.Contains(value))
                                    {
                                        continue;
                                    }

                                    DataTable tableTaxExportItemList = DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Clone();
                                    foreach (DataRow rowTaxExportItemList in DbConn.dbDataSet.Tables["PRAPPROVEDATE"].Rows)
                                    {
                                        if (rowTaxExportItemList["STATUS"].ToString().Trim() == value.ToString().Trim())
                                            tableTaxExportItemList.Rows.Add(rowTaxExportItemList.ItemArray);
                                    }

                                    tableTaxExportItemList.TableName = tempVALUE + "_" + value.ToString().Trim();
                                    DbConn.dbDataSet.Tables.Add(tableTaxExportItemList);
                                    if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                        if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                        {
                                            //Heading
                                            cVALUE[iEnhancedStartRow, 0].PutValue(row["STATUS"].ToString().Trim() == "1" ? "PR 1ST YEAR TO PR 2ND YEAR" : "PR 2ND YEAR TO PR 3RD YEAR");
                                            cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                            cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;
                                            cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_NO" + ">");
                                            cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_NAME" + ">");
                                            cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".DEPARTMENT_CODE" + ">");
                                            cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".OCCUPATION_CODE" + ">");
                                            cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".EMP_AGE" + ">");
                                            cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".HIRED_DATE" + ">");
                                            cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + ".PR_APPROVE_DATE" + ">");

                                            Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                            range.Name = "__" + tempVALUE + "_" + value.ToString().Trim() + "__";
                                            range.ApplyStyle(myStyleCellShadingColor, flag);
                                            cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                            cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + tableTaxExportItemList.Rows.Count.ToString(), true);

                                            iEnhancedStartRow = iEnhancedStartRow + 4;
                                            iEnhancedEndRow = iEnhancedEndRow + 4;
                                        }
                                    stringList.Add(value);
                                }
                            }
                        }

                        if (tempVALUE == "FUNDLEVY" && RptType == "OTH")
                        {
                            List<string> stringList = new List<string>();
                            if (DbConn.dbDataSet.Tables["FUNDLEVY"].Rows.Count != 0)
                            {
                                foreach (DataRow row in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                {
                                    string value = row["FUND_LEVY"].ToString().Trim();
                                    // The first two characters of AGE split each class further.
                                    // Class PR1 with AGE 54.92 goes to FUNDLEVY_PR1_54, with its
                                    // own heading and count.
                                    string ageValue = row["AGE"].ToString().Trim().Substring(0, 2);

                                    // The key joins class and age, for example 'PR154', so each
                                    // pair is handled once.
                                    if (stringList.Contains(value + ageValue))
                                    {
                                        continue;
                                    }
                                    DataTable tableTaxExportItemList = DbConn.dbDataSet.Tables["FUNDLEVY"].Clone();

                                    foreach (DataRow rowTaxExportItemList in DbConn.dbDataSet.Tables["FUNDLEVY"].Rows)
                                    {
                                        if (rowTaxExportItemList["FUND_LEVY"].ToString().Trim() == value.ToString().Trim() && rowTaxExportItemList["AGE"].ToString().Trim().Substring(0, 2) == ageValue.ToString().Trim())
                                            tableTaxExportItemList.Rows.Add(rowTaxExportItemList.ItemArray);
                                    }

                                    // The table name carries both parts so the placeholders below
                                    // point to this class and age group only.
                                    tableTaxExportItemList.TableName = tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim();
                                    DbConn.dbDataSet.Tables.Add(tableTaxExportItemList);


                                    string FundLevy = string.IsNullOrEmpty(row["FUND_LEVY"].ToString().Trim()) ? "" : row["FUND_LEVY"].ToString().Trim();
                                    double AGE = string.IsNullOrEmpty(row["AGE"].ToString().Trim()) ? 0 : Convert.ToDouble(row["AGE"].ToString().Trim());


                                    if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                        if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                        {
                                            //Heading
                                            {
                                                cVALUE[iEnhancedStartRow, 0].PutValue(GetDesc(FundLevy, AGE, RepDesc), true);
                                                cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                                cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;
                                                cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".EMP_NO" + ">");
                                                cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".EMP_NAME" + ">");
                                                cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".DEPARTMENT_CODE" + ">");
                                                cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".OCCUPATION_CODE" + ">");
                                                cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".EMP_AGE" + ">");
                                                cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".HIRED_DATE" + ">");
                                                cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + ".DOB" + ">");

                                                Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                                range.Name = "__" + tempVALUE + "_" + value.ToString().Trim() + "_" + ageValue.ToString().Trim() + "__";
                                                range.ApplyStyle(myStyleCellShadingColor, flag);
                                                cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                                cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                                cVALUE[iEnhancedStartRow, 2].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                                cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                                cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + tableTaxExportItemList.Rows.Count.ToString(), true);

                                                iEnhancedStartRow = iEnhancedStartRow + 4;
                                                iEnhancedEndRow = iEnhancedEndRow + 4;
                                            }
                                        }

                                    stringList.Add(value + ageValue);
                                }
                            }
                        }
                        else if (FieldName == "dtTaken")
                        {
                            //Taken Leave Sheet
                            if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                {
                                    // Taken-leave list: one placeholder row, row 6 on sheet 1,
                                    // with employee, name, leave and three amount columns. Each
                                    // amount placeholder carries a '<#format cell(General)>'
                                    // marker. No heading or total is written on this sheet.
                                    cTaken[7, 0].Style.Font.Size = 8;

                                    cTaken[6, 0].PutValue(@"<#" + tempVALUE + ".EMPCODE" + ">");
                                    cTaken[6, 1].PutValue(@"<#" + tempVALUE + ".EMP_NAME" + ">");
                                    cTaken[6, 6].PutValue(@"<#" + tempVALUE + ".LEAVE" + ">");
                                    cTaken[6, 11].PutValue(@"<#" + tempVALUE + ".TXENTITLE" + @"><#format cell(General)>");
                                    cTaken[6, 12].PutValue(@"<#" + tempVALUE + ".TXTAKE" + @"><#format cell(General)>");
                                    cTaken[6, 13].PutValue(@"<#" + tempVALUE + ".TXBALANCE" + @"><#format cell(General)>");
                                    Range range = worksheetTaken.Cells.CreateRange(6, 0, 1, 14);
                                    range.Name = "__" + tempVALUE + "__";
                                    range.ApplyStyle(myStyleCellShadingColor, flag);

                                }
                        }
                        else if (FieldName == "ECHILD_DATE")
                        {
                            //eChildCare_Value
                            if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                {
                                    // Child-care detail sheet: heading in row 5, placeholders in
                                    // row 6, total in row 7. The total counts detail records, not
                                    // distinct employees.
                                    cECHILD_DATE[5, 0].PutValue(RepDesc, true);
                                    cECHILD_DATE[5, 0].Style.Font.Size = 9;
                                    cECHILD_DATE[7, 0].Style.Font.Size = 8;

                                    cECHILD_DATE[6, 0].PutValue(@"<#" + tempVALUE + ".EMPCODE" + ">");
                                    cECHILD_DATE[6, 1].PutValue(@"<#" + tempVALUE + ".EMP_NAME" + ">");
                                    cECHILD_DATE[6, 2].PutValue(@"<#" + tempVALUE + ".DEPARTMENT_CODE" + ">");
                                    cECHILD_DATE[6, 3].PutValue(@"<#" + tempVALUE + ".OCCUPATION_CODE" + ">");
                                    cECHILD_DATE[6, 4].PutValue(@"<#" + tempVALUE + ".EMP_AGE" + ">");
                                    cECHILD_DATE[6, 5].PutValue(@"<#" + tempVALUE + ".HIRED_DATE" + ">");
                                    cECHILD_DATE[6, 6].PutValue(@"<#" + tempVALUE + ".DATE_DETAIL" + ">");

                                    Range range = worksheetECHILD_DATE.Cells.CreateRange(6, 0, 1, 7);
                                    range.Name = "__" + tempVALUE + "__";
                                    range.ApplyStyle(myStyleCellShadingColor, flag);
                                    cECHILD_DATE[5, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                    cECHILD_DATE[5, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                    cECHILD_DATE[7, 0].PutValue("", true);
                                    cECHILD_DATE[7, 0].PutValue("Total Records : " + DbConn.dbDataSet.Tables[tempVALUE].Rows.Count.ToString(), true);
                                }
                        }
                        else
                        {
                            // The generic section is the same as in WriteToExcel_NonChildCare. It
                            // also serves the per-course training tables, whose column 6 reads
                            // EXPIRY_DATE.
                            if (FieldName != "PR_APPROVE_DATE")
                                if (DbConn.dbDataSet.Tables.Contains(tempVALUE))
                                    if (DbConn.dbDataSet.Tables[tempVALUE].Rows.Count > 0)
                                    {
                                        //Heading
                                        cVALUE[iEnhancedStartRow, 0].PutValue(RepDesc, true);
                                        cVALUE[iEnhancedStartRow, 0].Style.Font.Size = 9;
                                        cVALUE[iEnhancedEndRow + 1, 0].Style.Font.Size = 8;

                                        cVALUE[iEnhancedEndRow, 0].PutValue(@"<#" + tempVALUE + ".EMP_NO" + ">");
                                        cVALUE[iEnhancedEndRow, 1].PutValue(@"<#" + tempVALUE + ".EMP_NAME" + ">");
                                        cVALUE[iEnhancedEndRow, 2].PutValue(@"<#" + tempVALUE + ".DEPARTMENT_CODE" + ">");
                                        cVALUE[iEnhancedEndRow, 3].PutValue(@"<#" + tempVALUE + ".OCCUPATION_CODE" + ">");
                                        cVALUE[iEnhancedEndRow, 4].PutValue(@"<#" + tempVALUE + ".EMP_AGE" + ">");
                                        cVALUE[iEnhancedEndRow, 5].PutValue(@"<#" + tempVALUE + ".HIRED_DATE" + ">");
                                        if (RptType == "OTH" || RptType == "FREE") cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "." + FieldName + ">");
                                        if (RptType == "SVS") cVALUE[iEnhancedEndRow, 6].PutValue(@"<#" + tempVALUE + "." + FieldName + RepCode + ">");
                                        Range range = worksheetVALUE.Cells.CreateRange(iEnhancedEndRow, 0, 1, 7);
                                        range.Name = "__" + tempVALUE + "__";
                                        range.ApplyStyle(myStyleCellShadingColor, flag);
                                        cVALUE[iEnhancedStartRow, 0].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                                        cVALUE[iEnhancedStartRow, 1].Style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

                                        cVALUE[iEnhancedEndRow + 1, 0].PutValue("", true);
                                        if (DbConn.dbDataSet.Tables[tempVALUE].ToString().Trim() == "VALUE19")
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + lstEmp.Count.ToString(), true);
                                        else
                                            cVALUE[iEnhancedEndRow + 1, 0].PutValue("Total Employee Count : " + DbConn.dbDataSet.Tables[tempVALUE].Rows.Count.ToString(), true);

                                        iEnhancedStartRow = iEnhancedStartRow + 4;
                                        iEnhancedEndRow = iEnhancedEndRow + 4;
                                    }
                        }
                    }

                }
            // Saves even when no section was written, so the cleared template is kept.
            workbook.Save(ReportFileNameOutput);
            KillProcess("Excel");
        }

        /// <summary>
        /// Turns a fund-levy class into its section heading, with AGE rounded to one decimal.
        /// Example: PR1 with 54.92 gives the PR 1st year heading ending '[AGE]: 54.9'. Classes not
        /// covered by the switch keep the REPDESC passed in.
        /// </summary>
        private string GetDesc(string FundLevy, double AGE, string sDescr)
        {
            switch (FundLevy)
            {
                case "PR1": sDescr = "LIST OF PR 1ST YEAR EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "PR1_ER": sDescr = "LIST OF PR 1ST YEAR FULL EMPLOYER WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "PR2": sDescr = "LIST OF PR 2ND YEAR EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "PR2_ER": sDescr = "LIST OF PR 2ND YEAR FULL EMPLOYER WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "PR3": sDescr = "LIST OF PR 3RD YEAR EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "CLASS1": sDescr = "LIST OF SINGAPOREAN EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "VOL1": sDescr = "LIST OF VOLUNTARY SCHEME 1 EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "VOL2": sDescr = "LIST OF VOLUNTARY SCHEME 2 EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "VOL3": sDescr = "LIST OF VOLUNTARY SCHEME 3 EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "VOL4": sDescr = "LIST OF VOLUNTARY SCHEME 4 EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
                case "VOL5": sDescr = "LIST OF VOLUNTARY SCHEME 5 EMPLOYEE WITH CHANGES IN CPF RATE [AGE]: " + Math.Round(AGE, 1).ToString(); break;
            }
            return sDescr;
        }

        /// <summary>
        /// Asks each process with the given name to close its main window, and kills it when
        /// CloseMainWindow returns false. Any exception ends the loop without being reported.
        /// </summary>
        private void KillProcess(string processName)
        {
            Process p = new Process();
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }

                }
            }
            catch (System.Exception ex)
            {
            }
        }

        public DataTable GetDashboardInformation(string UserID, DateTime dStartDate, DateTime dEndDate, string QueryAll, ref DbConnect dbconn)
        {
            string sModifyDate = string.Empty;

            int iHired = 0, iTerminated = 0;

            DataTable dtSummary = new DataTable();
            dtSummary.Columns.Add(new DataColumn("MODIFYDATE", typeof(DateTime)));
            dtSummary.Columns.Add(new DataColumn("HIRED", typeof(int)));
            dtSummary.Columns.Add(new DataColumn("TERMINATED", typeof(int)));
            dtSummary.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dtSummary.Columns.Add(new DataColumn("PW_EXPIRY_DATE", typeof(DateTime)));
            dtSummary.Columns.Add(new DataColumn("ROLE", typeof(string)));
            // The single row is added first, so each step fills its own column in place.
            dtSummary.Rows.Add(dtSummary.NewRow());



            // Login Information

            //Last Modified & Error Handling
            string Sql = "SELECT TOP 1 TRANSTAMP FROM AuditMain WHERE USERID =  @UserID ORDER BY TRANSTAMP DESC";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@UserID", UserID);
            // ExecuteScalar returns the latest TRANSTAMP as text. With no audit row it stays empty
            // and is stored as DBNull. Otherwise the text is assigned to the DateTime column,
            // which converts it.
            bool retexec = dbconn.ExecuteScalar(Sql, false, ref sModifyDate, parameters);
            if (retexec == false)
            {
                ErrMsg = dbconn.ErrMsg;
                throw new Exception(dbconn.ErrMsg);
            }
            // handle empty data way
            if (sModifyDate == string.Empty || sModifyDate == null)
                dtSummary.Rows[0]["MODIFYDATE"] = DBNull.Value;
            else
                dtSummary.Rows[0]["MODIFYDATE"] = sModifyDate;

            dtSummary.Rows[0]["HIRED"] = iHired;
            dtSummary.Rows[0]["TERMINATED"] = iTerminated;


            //Login ID & PW Expiry Date
            DataTable dtPwID = new DataTable();
            Sql = "SELECT UAP.EMP_NO,UP.PW_EXPIRY_DATE FROM USER_ACCESS_PROFILE UAP, USER_PROFILE UP WHERE UAP.USERID = UP.USERID AND UP.USERID = @UserID";
            // Only the first joined row is used below.
            retexec = dbconn.FillTable(Sql, false, ref dtPwID, parameters);
            if (retexec == false)
            {
                ErrMsg = dbconn.ErrMsg;
                throw new Exception(dbconn.ErrMsg);
            }

            if (dtPwID != null && dtPwID.Rows.Count > 0)
            {
                dtSummary.Rows[0]["EMP_NO"] = dtPwID.Rows[0]["EMP_NO"];
                dtSummary.Rows[0]["PW_EXPIRY_DATE"] = dtPwID.Rows[0]["PW_EXPIRY_DATE"];
            }


            // Role
            string sUserRoleResult = string.Empty;
            // The subquery is compared with '=', so it must return at most one PROFILE_ID for the
            // user, or the statement fails and the method throws.
            Sql = @"SELECT GP.[DESCRIPTION] FROM GROUP_USER_PROFILE GUP,GROUP_PROFILE_MASTER GP WHERE 
 GUP.GROUP_ID = GP.GROUP_ID 
 AND GUP.PROFILE_ID = (SELECT PROFILE_ID FROM GROUP_USER_PROFILE WHERE USERID = @UserID) 
 AND USERID = @UserID";
            retexec = dbconn.ExecuteScalar(Sql, false, ref sUserRoleResult, parameters);
            if (retexec == false)
            {
                ErrMsg = dbconn.ErrMsg;
                throw new Exception(dbconn.ErrMsg);
            }

            // ROLE is filled only when the login row was found, although the role query runs
            // either way.
            if (dtPwID != null && dtPwID.Rows.Count > 0)
            {
                dtSummary.Rows[0]["ROLE"] = sUserRoleResult;

            }


            return dtSummary;
        }

        /// <summary>
        /// Returns true when LOG_MAIL holds at least one successful EPAYROLL RETENTION entry dated
        /// from dStartDate to dEndDate, both ends included. Errors set ErrMsg and throw.
        /// </summary>
        public bool LoadLogMain(DateTime dStartDate, DateTime dEndDate, ref DbConnect dbconn)
        {
            DataTable dtLogRes = new DataTable();
            string Sql = @"SELECT * FROM LOG_MAIL WHERE [STATUS]='Success' AND [DATE]  >= @FristDateOfTheMonth AND [DATE] <= @LastDateOfTheMonth AND MODULE='EPAYROLL' AND CATEGORY='RETENTION'";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@LastDateOfTheMonth", dEndDate);
            parameters.Add("@FristDateOfTheMonth", dStartDate);
            bool retexec = dbconn.FillTable(Sql, false, ref dtLogRes, parameters);
            if (retexec == false)
            {
                ErrMsg = dbconn.ErrMsg;
                throw new Exception(dbconn.ErrMsg);
            }

            if (dtLogRes != null && dtLogRes.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Inserts one LOG_MAIL row stamped with the current date and time. Every '@' in the
        /// statement becomes the connection's parameter prefix, and the dictionary keys use the
        /// same prefix, so statement and parameters match. Failure is detected from a non-empty
        /// dbconn.ErrMsg after the call, including text left from before, and is rethrown as an
        /// exception.
        /// </summary>
        public void InsertLogMail(string Status, string From, string To, string Subject, string Body, string Module, string Category, string User, ref DbConnect dbconn)
        {
            string Sql = @"INSERT INTO LOG_MAIL ([STATUS],[DATE],[TIME],[FROM],[TO],[SUBJECT],BODY,MODULE,CATEGORY,[USER_ID]) 
 VALUES(@Status, @Date, @Time, @From, @To, @Subject, @Body, @Module, @Category, @UserId)";
            Sql = Sql.Replace("@", dbconn.ParamSyntax);
            // DATE holds today at midnight, and TIME holds the current short time on 1900-01-01,
            // so the two columns together carry one timestamp.
            Dictionary<string, object> parameters = new Dictionary<string, object>
                    {       
                        {dbconn.ParamSyntax + "Status", Status},
                        {dbconn.ParamSyntax + "Date", Convert.ToDateTime(DateTime.Now.ToShortDateString())},
                        {dbconn.ParamSyntax + "Time", Convert.ToDateTime("1900-01-01 " + DateTime.Now.ToShortTimeString())},
                        {dbconn.ParamSyntax + "From", From},
                        {dbconn.ParamSyntax + "To", To},
                        {dbconn.ParamSyntax + "Subject", Subject},
                        {dbconn.ParamSyntax + "Body", Body},
                        {dbconn.ParamSyntax + "Module", Module},
                        {dbconn.ParamSyntax + "Category", Category},
                        {dbconn.ParamSyntax + "UserId", User},
                    };
            try
            {
                dbconn.ExecuteNonQuery(Sql, dbconn.dbTrans, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                parameters = null;
            }
        }
    }
}
