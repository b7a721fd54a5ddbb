/*
 * Builds the data behind time card reports and employee pickers from TIMECARD joined to EMPLOYEE
 * on trimmed employee numbers. Queries are assembled as text from caller conditions, session
 * values and a TimeCardItem of criteria. They are loaded into the shared DbConnect dataset under
 * fixed names such as GROUPTABLE and TBLRPTTIMECARD. CreateReportTC opens an Excel template and
 * runs FlexCel over the dataset returned by LoadDataTimeCard. LoadTimeCard_Thet fills the same two
 * tables, adds one decimal column per pay code filled row by row from stored procedures, then
 * sorts. Failures surface through ErrMsg and a false or null return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Keeps no state other than ErrMsg, which is set on failures and never cleared on success.
    /// </summary>
    public class csWebRptTimeCard
    {
        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }
        /// <summary>
        /// sCondition is appended raw after the fixed join, so it must begin with AND or be empty.
        /// The list is cleared first. On success it gets one item per distinct employee number,
        /// with equal text and value; on failure it gets a single blank item.
        /// </summary>
        public bool FillInDDLEmpNo(ref DbConnect dbConn, string sCondition, DropDownList ddlEmpNo)
        {
            bool bResult = false;
            // RTRIM on both sides lets employee numbers that differ only by trailing spaces still
            // join.
            string sSql = " Select distinct AA.Emp_No as [EmployeeNo]  " +
                         " from TIMECARD AA, Employee BB" +
                         " Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition;

            ReportFlexAdapter rptAdapter = new ReportFlexAdapter();
            DataTable dtTC = new DataTable();

            ddlEmpNo.Items.Clear();
            if (rptAdapter.FillDataSetForReport(ref dbConn, sSql, "TBLDDLTC"))
            {
                dtTC = dbConn.dbDataSet.Tables["TBLDDLTC"];
                int i = 0;

                foreach (DataRow dr in dtTC.Rows)
                {
                    ddlEmpNo.Items.Add(dr["EmployeeNo"].ToString());
                    // Index i points at the item just added, because the list was cleared and only
                    // this loop adds to it.
                    ddlEmpNo.Items[i].Text = dr["EmployeeNo"].ToString();
                    ddlEmpNo.Items[i].Value = dr["EmployeeNo"].ToString();
                    i++;
                }

                bResult = true;
            }
            else
            {
                bResult = false;
                ddlEmpNo.Items.Add("");
                ddlEmpNo.Items[0].Text = "";
                ddlEmpNo.Items[0].Value = "";

                dtTC = null;
            }
            return bResult;
        }

        /// <summary>
        /// Returns the loaded TBLGVTC table, or null when the load fails, so callers must check for
        /// null before binding.
        /// </summary>
        public DataTable FillTableGVTimeCard(ref DbConnect dbConn, string sCondition)
        {
            string strSQL = " Select WORKING_STORE as [Working Store], AA.Emp_No as [EmployeeNo], Trans_Date [Trans Date], TOT_HR ,  T10_HR ," +
            " T15_HR , T20_HR, TPH_HR, TNO_GD_ATTD  , DOC_NAME, Period, TempID " +
            "  from TIMECARD AA, Employee BB" +
            " Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition;
            DataTable dtTC = new DataTable();
            var rptAdapter = new ReportFlexAdapter();
            if (rptAdapter.FillDataSetForReport(ref dbConn, strSQL, "TBLGVTC"))
            {
                dtTC = dbConn.dbDataSet.Tables["TBLGVTC"];
            }
            else
            {
                dtTC = null;
            }

            return dtTC;
        }

        //New Report Timecard
        public DataSet LoadDataTimeCard(ref DbConnect dbConn, string sCondition, string dt1, string dt2, string sGrpFldName, string rpttype, TimeCardItem TimeCardItem)
        {
            // Builds two queries on the same filter: a distinct list of groups into GROUPTABLE,
            // and time card rows into TBLRPTTIMECARD. It then adds company and user tables for the
            // report header. The session must hold LoginToken and EPayrollToken. The login period
            // needs at least six characters, because Substring(0, 6) is taken from it.
            ReportFlexAdapter rptAdapter = new ReportFlexAdapter();
            string strPeriod = "200909";
            strPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string UID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PROFCODE = EPayrollSession.sProfileID.ToUpper();
            string XQuery = "";
            // The session XQuery text is spliced in for $QueryString$ in both queries, and a
            // missing value becomes empty text.
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if(XQuery == null)
            {
                XQuery = "";
            }

            // The category code is the first three characters of sGrpFldName, so a name shorter
            // than three characters throws. For DEPARTMENT_CODE the code is DEP, and GroupName
            // reads CodeDesc + ' : ' + the group value + '-' + the CODE description. The period
            // test follows --, so SQL Server reads it as a comment to the end of its line.
            string SQLGrp = " Select distinct BB." + sGrpFldName + " as GroupCode" +
                           " , (Select top 1 [DESC] from CODE where CATEGORY='" + sGrpFldName.Substring(0, 3).ToString().TrimEnd() + "') as GroupDesc" +
                           " , (Select top 1 CodeDesc from CategoryTable where Code='" + sGrpFldName.Substring(0, 3).ToString().TrimEnd() + "' )  + ' : ' +  BB." + sGrpFldName + " + '-' + (Select top 1 [DESC] from CODE where CATEGORY='" + sGrpFldName.Substring(0, 3).ToString().TrimEnd() + "') as GroupName" +
                           " from EMPLOYEE BB, TIMECARD AA" +
                           " Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition +
                           "    $QueryString$  --and AA.Period='" + strPeriod.Substring(0, 6) + "' ";

            // The leading \r\n starts a new line, which keeps this employee range out of the --
            // comment above, so the range still filters.
            SQLGrp += "\r\nAND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'\r\n";

            // Tokens are replaced in this order with $QueryString$ last, so a $LOGON_PERIOD$ or
            // $PROFCODE$ written inside XQuery is left as it is. Only tokens in sCondition or in
            // the employee range get expanded. $LOGON_PERIOD$ becomes the first six characters of
            // the login period, wrapped in quotes.
            SQLGrp = SQLGrp.Replace("$LOGON_PERIOD$", "'" + strPeriod.Substring(0, 6) + "'");
            SQLGrp = SQLGrp.Replace("$PROFCODE$", PROFCODE);
            SQLGrp = SQLGrp.Replace("$QueryString$", XQuery);

            bool bPaysheetTri = rptAdapter.FillDataSetForReport(ref dbConn, SQLGrp, "GROUPTABLE");

            string SQL = " Select AA.Emp_No as [EmployeeNo],   EMP_NAME, "
                         + " Sum(isnull(TOT_HR,0)) as TOT_HR , "
                         + " Sum(isnull(T10_HR,0)) as T10_HR,"
                         + " Sum(isnull(T15_HR,0)) as T15_HR ,"
                         + " Sum(isnull(T20_HR,0)) as  T20_HR ,"
                         + " Sum(isnull(TPH_HR,0)) as  TPH_HR,  BB.Section_CODE, BB.Department_Code, BB.Division_Code , BB." + sGrpFldName + " as GroupCode "
                         + " from TIMECARD AA, Employee BB Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition +
                         "    $QueryString$  and AA.Period='" + strPeriod.Substring(0, 6) + "'  Group by " +
                         "AA.Emp_No ,   EMP_NAME,  BB.Section_CODE, BB.Department_Code, BB.Division_Code ";

            // DAILY, in any letter case, gives one row per time card record with its date and
            // document fields. Any other value gives per-employee sums where ISNULL counts a
            // missing hour as 0, so hours of 8 and null total 8.
            if (rpttype.ToUpper() == "DAILY")
            {
                SQL = " Select RUNSEQ as ID, WORKING_STORE , AA.Emp_No as [EmployeeNo],   EMP_NAME,  Trans_Date [TransDate]," +
                     " TOT_HR ,  T10_HR, T15_HR , T20_HR , TPH_HR, TNO_GD_ATTD  , DOC_NAME , Period, TempID ," +
                     " BB.Section_CODE, BB.Department_Code, BB.Division_Code , BB." + sGrpFldName + " as GroupCode " +
                     " from TIMECARD AA, Employee BB" +
                     " Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition +
                     "    $QueryString$  --and AA.Period='" + strPeriod.Substring(0, 6) + "' ";
                SQL += "\r\nAND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'\r\n";
            }
            else
            {
                // Here too the period test sits behind --. The employee range ends with \r\n, so
                // GROUP BY starts on its own line outside that comment.
                SQL = " Select AA.Emp_No as [EmployeeNo],   EMP_NAME,  Sum(isnull(TOT_HR,0)) as TOT_HR , " +
                    " Sum(isnull(T10_HR,0)) as T10_HR, Sum(isnull(T15_HR,0)) as T15_HR , Sum(isnull(T20_HR,0)) as " +
                    " T20_HR , Sum(isnull(TPH_HR,0)) as  TPH_HR,  BB.Section_CODE, BB.Department_Code," +
                    " BB.Division_Code , BB." + sGrpFldName + " as GroupCode  from TIMECARD AA, Employee BB" +
                    " Where RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) and AA.Emp_No is not null " + sCondition +
                    "    $QueryString$  --and AA.Period='" + strPeriod.Substring(0, 6) + "' " + 
                    "\r\nAND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'\r\n" +
                    " Group by " +
                    "AA.Emp_No ,   EMP_NAME,  BB.Section_CODE, BB.Department_Code, BB.Division_Code ";
            }

            // Uses the same replacement order as the group query, so tokens inside XQuery are
            // again left unexpanded.
            SQL = SQL.Replace("$LOGON_PERIOD$", "'" + strPeriod.Substring(0, 6) + "'");
            SQL = SQL.Replace("$PROFCODE$", PROFCODE);
            SQL = SQL.Replace("$QueryString$", XQuery);

            bool bPaysheetTri2 = rptAdapter.FillDataSetForReport(ref dbConn, SQL, "TBLRPTTIMECARD");

            String sCriteria = csReportFlex.ProfileCodePayPara1();

            string stredCompanyID = csReportFlex.GetCompanyNameLogon();
            string strCadetSQL = "";


            // Get the logoned user ID to retieve the Company Code
            string strClientCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            string strCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();

            // An empty session company code falls back to a non-null CompanyCode looked up from
            // Companies, and an empty country becomes SINGAPORE.
            if (strClientCompanyCode == "")
            {
                strClientCompanyCode = rptAdapter.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }

            if (strCountry == "")
            {
                strCountry = "SINGAPORE";
            }

            // CompanyTable gets one row with the company name and a title built from the two range
            // strings, so dt1 A and dt2 B give From : A to B.
            strCadetSQL = "select Top 1 CompanyName ,  " +
                         "'From : " + EscapeSqlValue(dt1) + " to " + EscapeSqlValue(dt2) + "' as ReportTitle " +
                         " from Companies where CompanyCode='" + EscapeSqlValue(strClientCompanyCode) + "' ";
          
            // UserID holds the user id as a constant column, and Companies only supplies the row.
            // The table is empty when no company has a non-empty name.
            string strsqlUser = "select Top 1 '" + EscapeSqlValue(UID) + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";
            DataTable dtCompany = new DataTable();
            DataTable dtCadet = new DataTable();
            DataTable dtUserID = new DataTable();
            bool bResult = rptAdapter.FillDataSetForReport(ref dbConn, strCadetSQL, "CompanyTable");
            rptAdapter.FillDataSetForReport(ref dbConn, strsqlUser, "UserID");
            dtCompany = dbConn.dbDataSet.Tables["TBLRPTTIMECARD"];
            dtCadet = dbConn.dbDataSet.Tables["CompanyTable"];
            dtUserID = dbConn.dbDataSet.Tables["UserID"];
            // Returns the connection's own dataset object, so the template sees GROUPTABLE,
            // TBLRPTTIMECARD, CompanyTable and UserID, plus any other table that dataset already
            // held.
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Opens the template, fills it through FlexCel from LoadDataTimeCard, and returns the
        /// filled workbook for the caller to save or send. Returns null for an empty template name
        /// and for any exception.
        /// </summary>
        public ExcelFile CreateReportTC(ref DbConnect dbConn, string TemplateTemplateFileName, string sCondition,
                                        string dt1, string dt2, string grpfldname, string rpttype, TimeCardItem TimeCardItem)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string s_xls;
                s_xls = TemplateTemplateFileName;



                if (!(String.IsNullOrEmpty(s_xls)))
                {
                    

                    xls.Open(s_xls);

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsFormReader = new DataSet();

                        // Load the main data with the condition filter
                        dsFormReader = LoadDataTimeCard(ref dbConn, sCondition, dt1, dt2, grpfldname, rpttype, TimeCardItem);
                        if (dsFormReader != null)
                        {
                            // AddTable with a DataSet registers each of its tables under its own
                            // table name, which is the name the template's ranges refer to.
                            fr.AddTable(dsFormReader);
                        }

                        // Run writes the report into the opened xls in memory; nothing is saved to
                        // disk here.
                        fr.Run(xls);

                        return xls;
                    }
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                // Every exception is caught. Only one whose message contains OutOfMemoryException
                // forces a garbage collection and records ErrMsg; any other returns null and
                // leaves ErrMsg as it was.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
            
                    System.GC.Collect();
                    ErrMsg = e.Message;
                    return null;
                }
                return null;
            }
        }
        public enum ReportType
        {
            GetStarted, MultipleSheet, PivotTable,
            ColumnGenerate
        }

        /// <summary>
        /// Returns rotated Letter for every report type; the argument is not read.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter_Rotated;
        }

        /// <summary>
        /// Excel is 1, so PDF takes the next value, 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF
        }        

        /// <summary>
        /// Fills GROUPTABLE and TBLRPTTIMECARD for the date range, department list and employee
        /// range in TimeCardItem. It then widens TBLRPTTIMECARD with one decimal column per pay
        /// code, fills those per row, and swaps in a sorted copy. Code is spliced in as a column
        /// name and Department as the body of an IN list, such as 'D1','D2', so both must arrive as
        /// ready SQL text. Returns false with ErrMsg set when a query or the pay code procedure
        /// fails.
        /// </summary>
        public bool LoadTimeCard_Thet(ref DbConnect dbConn, TimeCardItem TimeCardItem)
        {
            string cmdText = string.Empty;

            cmdText = "SELECT DISTINCT BB." + TimeCardItem.Code + " AS GROUPCODE,\r\n";
            cmdText += "(SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + EscapeSqlValue(TimeCardItem.GroupBy) + "' AND Code=BB." + TimeCardItem.Code + ") AS GROUPDESC,\r\n";
            cmdText += "(SELECT TOP 1 RTRIM(CODEDESC) FROM CATEGORYTABLE WHERE CODE = '" + EscapeSqlValue(TimeCardItem.GroupBy) + "' )  + ' : ' +  RTRIM(BB." + TimeCardItem.Code + ") + ' - ' + (SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + EscapeSqlValue(TimeCardItem.GroupBy) + "' AND Code=BB." + TimeCardItem.Code + ") AS GROUPNAME\r\n";
            cmdText += "FROM EMPLOYEE BB, TIMECARD AA\r\n";
            // The dates go in as yyyy/MM/dd text, and the / in that format is replaced by the
            // current culture's date separator.
            cmdText += "WHERE RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) AND AA.EMP_NO IS NOT NULL AND TRANS_DATE BETWEEN '" + TimeCardItem.FromDate.ToString("yyyy/MM/dd") + "' AND '" + TimeCardItem.ToDate.ToString("yyyy/MM/dd") + "'\r\n";
            cmdText += "AND BB.DEPARTMENT_CODE IN (" + TimeCardItem.Department + ")";
            cmdText += "AND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'";

            if (!dbConn.OpenTable(cmdText, "GROUPTABLE"))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            // Daily rows expose AA.WORKING_STORE under the name DEPARTMENT_CODE, while the filter
            // still uses the employee's own department.
            if (TimeCardItem.ReportType.ToUpper() == "DAILY")
            {
                cmdText = "SELECT AA.EMP_NO AS [EMPLOYEENO], EMP_NAME, BB.SECTION_CODE, BB.DIVISION_CODE, AA.WORKING_STORE as DEPARTMENT_CODE, TRANS_DATE [TRANSDATE],\r\n";
                cmdText += "TOT_HR, T10_HR, T15_HR, T20_HR, TPH_HR,\r\n";
                cmdText += " BB." + TimeCardItem.Code + " AS GROUPCODE\r\n";
                cmdText += "FROM TIMECARD AA, EMPLOYEE BB\r\n";
                cmdText += "WHERE RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) AND AA.EMP_NO IS NOT NULL ";
                cmdText += " AND TRANS_DATE BETWEEN '" + TimeCardItem.FromDate.ToString("yyyy/MM/dd") + "' AND '" + TimeCardItem.ToDate.ToString("yyyy/MM/dd") + "'\r\n";
                cmdText += "AND BB.DEPARTMENT_CODE IN (" + TimeCardItem.Department + ")";
                cmdText += "AND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'";
            }
            else
            {
                // Summary rows sum the hours per employee over the range, with ISNULL counting a
                // missing value as 0.
                cmdText = "SELECT AA.EMP_NO AS [EMPLOYEENO], EMP_NAME, BB.SECTION_CODE, BB.DIVISION_CODE, BB.DEPARTMENT_CODE,\r\n";
                cmdText += "SUM(ISNULL(TOT_HR,0)) AS TOT_HR, SUM(ISNULL(T10_HR,0)) AS T10_HR,\r\n";
                cmdText += "SUM(ISNULL(T15_HR,0)) AS T15_HR, SUM(ISNULL(T20_HR,0)) AS T20_HR, SUM(ISNULL(TPH_HR,0)) AS TPH_HR,\r\n";
                cmdText += "BB." + TimeCardItem.Code + " AS GROUPCODE\r\n";
                cmdText += "FROM TIMECARD AA, EMPLOYEE BB\r\n";
                    cmdText += "WHERE RTRIM(AA.EMP_NO) = RTRIM(BB.EMP_NO) AND AA.EMP_NO IS NOT NULL ";
                cmdText += " AND TRANS_DATE BETWEEN '" + TimeCardItem.FromDate.ToString("yyyy/MM/dd") + "' AND '" + TimeCardItem.ToDate.ToString("yyyy/MM/dd") + "'\r\n";
                cmdText += "AND BB.DEPARTMENT_CODE IN (" + TimeCardItem.Department + ")\r\n";
                cmdText += "AND BB.EMP_NO BETWEEN '" + EscapeSqlValue(TimeCardItem.FromEmployee) + "' AND '" + EscapeSqlValue(TimeCardItem.ToEmployee) + "'\r\n";
                cmdText += "GROUP BY AA.EMP_NO, EMP_NAME, BB.SECTION_CODE, BB.DEPARTMENT_CODE, BB.DIVISION_CODE";
            }

            if (!dbConn.OpenTable(cmdText, "TBLRPTTIMECARD"))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("FROMEMPCODE", TimeCardItem.FromEmployee);
            param.Add("TOEMPCODE", TimeCardItem.ToEmployee);
            param.Add("FROMDATE", TimeCardItem.FromDate);
            param.Add("TODATE", TimeCardItem.ToDate);

            // Runs the procedure with the employee and date range into PAYCODETABLE; each PAYCODE
            // value in it becomes a column below.
            if (!dbConn.ExecuteStoredProcedure("TIMECARD_SELECTPAYCODE", "PAYCODETABLE", param))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            // Column names are the trimmed PAYCODE values. A repeated code, or one equal to an
            // existing column such as TOT_HR, makes Columns.Add throw.
            foreach (DataRow row in dbConn.dbDataSet.Tables["PAYCODETABLE"].Rows)
                dbConn.dbDataSet.Tables["TBLRPTTIMECARD"].Columns.Add(row["PAYCODE"].ToString().Trim(), typeof(decimal));

            // Each row is matched with its own pay values. SUMMARY, in any case, asks for the
            // whole date range, and anything else parses the row's TRANSDATE. Only the DAILY query
            // selects TRANSDATE, so ReportType must be DAILY or SUMMARY.
            for (int i = 0; i < dbConn.dbDataSet.Tables["TBLRPTTIMECARD"].Rows.Count; i++)
            {
                DataRow dr = dbConn.dbDataSet.Tables["TBLRPTTIMECARD"].Rows[i];
                DataTable table;
                if (TimeCardItem.ReportType.ToUpper() == "SUMMARY")
                    table = GETFROM_TABLE_REFPERM(dbConn, dr["EMPLOYEENO"].ToString().Trim(), TimeCardItem);
                else
                    table = GETFROM_TABLE_REFPERM(dbConn, dr["EMPLOYEENO"].ToString().Trim(), DateTime.Parse(dr["TRANSDATE"].ToString()));

                // Every pay-code column starts at 0, so a code with no value for this row shows 0
                // rather than DBNull.
                foreach (DataRow row in dbConn.dbDataSet.Tables["PAYCODETABLE"].Rows)
                    dr[row["PAYCODE"].ToString().Trim()] = 0;

                if (table.Rows.Count != 0)
                {
                    // FIELD must name one of the pay-code columns after trimming, and VALUE_EE
                    // must parse as a decimal in the current culture. A later row with the same
                    // FIELD overwrites the earlier value.
                    foreach (DataRow row in table.Rows)
                        dr[row["FIELD"].ToString().Trim()] = decimal.Parse(row["VALUE_EE"].ToString());
                }
            }

            // SortBy is a DataView sort expression. Summary sorts by it alone. Daily adds
            // TRANSDATE as a second key unless SortBy is exactly TRANSDATE, so EMPLOYEENO becomes
            // EMPLOYEENO,TRANSDATE.
            var dv = new DataView(dbConn.dbDataSet.Tables["TBLRPTTIMECARD"]);
            if (TimeCardItem.ReportType.ToUpper() == "SUMMARY")
                dv.Sort = TimeCardItem.SortBy;
            else
            {
                if (TimeCardItem.SortBy != "TRANSDATE")
                  dv.Sort = TimeCardItem.SortBy + ",TRANSDATE";
                else
                  dv.Sort = TimeCardItem.SortBy;
            }
            // The unsorted table is removed first because ToTable copies it under the same name,
            // TBLRPTTIMECARD, and a DataSet cannot hold two tables with one name.
            dbConn.dbDataSet.Tables.Remove("TBLRPTTIMECARD");
            dbConn.dbDataSet.Tables.Add(dv.ToTable());

            return true;
        }

        /// <summary>
        /// Runs TIMECARD_DETAIL_GETTABLEREFPERM for one employee on one date into the Temp table
        /// and returns it. Returns null with ErrMsg set when the call fails.
        /// </summary>
        private DataTable GETFROM_TABLE_REFPERM(DbConnect DbConn, string EMP_NO, DateTime TransDate)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", EMP_NO);
            param.Add("TRANSDATE", TransDate);

            if (!DbConn.ExecuteStoredProcedure("TIMECARD_DETAIL_GETTABLEREFPERM", "Temp", param))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Does the summary case, running TIMECARD_SUMMARY_GETTABLEREFPERM for one employee from
        /// FromDate to ToDate into the same Temp table name. Returns null with ErrMsg set on
        /// failure.
        /// </summary>
        private DataTable GETFROM_TABLE_REFPERM(DbConnect DbConn, string EMP_NO, TimeCardItem TimeCardItem)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", EMP_NO);
            param.Add("FROMDATE", TimeCardItem.FromDate);
            param.Add("TODATE", TimeCardItem.ToDate);

            if (!DbConn.ExecuteStoredProcedure("TIMECARD_SUMMARY_GETTABLEREFPERM", "Temp", param))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its quoted literal; null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Fills both employee lists with the distinct employee numbers that have time cards in
        /// sPeriod. XQuery and UQuery are spliced raw after the first condition, so each must begin
        /// with AND or be empty. The fixed AND follows UQuery with no space in between.
        /// </summary>
        public bool EmployeeDataBind(ref DbConnect DbConn, DropDownList ddlFrom, DropDownList ddlTo, string sPeriod, string XQuery, string UQuery, string year, DateTime startDate, DateTime EndDate)
        {
            string strSQL = string.Empty;
            bool bResult = false;
            DataTable theDataTable = new DataTable();

            // An employee qualifies when the last payment date lies in the range, is null, is
            // 01/01/1900, or falls in a later year than year. With year N, anyone last paid in
            // year N+1 still appears. year is spliced in unquoted as a number.
            strSQL = "SELECT DISTINCT T.EMP_NO FROM TIMECARD T,EMPLOYEE WHERE T.EMP_NO <> '' " +
                     XQuery +
                     UQuery +
                     "AND (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' " +
                     "AND '" + EndDate.ToString("MM-dd-yyyy") + "' " +
                     "OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL " +
                     "OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900' " +
                     "OR " + year + "<YEAR(EMPLOYEE.LAST_PAYMENT_DATE))";

            strSQL += " AND T.EMP_NO = EMPLOYEE.EMP_NO  AND T.PERIOD = '" + EscapeSqlValue(sPeriod) + "'";

            bResult = DbConn.OpenTable(strSQL, ref theDataTable);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult = false;
            }

            // When there are rows, both lists get the same numbers and To defaults to the last
            // item, so the range starts out covering every listed employee. With no rows, a NO
            // DATA item with an empty value goes at the top of each list.
            if (theDataTable != null && theDataTable.Rows.Count > 0)
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(theDataTable, ddlFrom, "EMP_NO", "EMP_NO");
                Lorrerex.WebUtil.WebControl.FillDropDownList(theDataTable, ddlTo, "EMP_NO", "EMP_NO");
                ddlTo.SelectedIndex = ddlTo.Items.Count - 1;
            }
            else
            {
                ddlFrom.Items.Insert(0, new ListItem("NO DATA", ""));
                ddlTo.Items.Insert(0, new ListItem("NO DATA", ""));
            }

            // Returns true after a successful query even when no employee was found; it returns
            // false only when the query fails.
            return bResult = true;
        }
    }

    /// <summary>
    /// Carries report criteria to the methods above. Department is used as ready IN-list text, Code
    /// as a column name, GroupBy as a category code, SortBy as a DataView sort expression, and
    /// ReportType as DAILY or SUMMARY.
    /// </summary>
    public class TimeCardItem
    {
        private string _FromEmployee;
        private string _ToEmployee;
        private DateTime _FromDate;
        private DateTime _ToDate;
        private string _Department;
        private string _GroupBy;
        private string _FilterBy;
        private string _ReportType;
        private string _Code;
        private string _FromPeriod;
        private string _ToPeriod;
        private string _ExportTo;
        private string _SortBy;

        public string FromEmployee
        {
            get { return _FromEmployee; }
            set { _FromEmployee = value; }
        }

        public string ToEmployee
        {
            get { return _ToEmployee; }
            set { _ToEmployee = value; }
        }

        public DateTime FromDate
        {
            get { return _FromDate; }
            set { _FromDate = value; }
        }

        public DateTime ToDate
        {
            get { return _ToDate; }
            set { _ToDate = value; }
        }

        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        public string GroupBy
        {
            get { return _GroupBy; }
            set { _GroupBy = value; }
        }

        public string FilterBy
        {
            get { return _FilterBy; }
            set { _FilterBy = value; }
        }

        public string ReportType
        {
            get { return _ReportType; }
            set { _ReportType = value; }
        }

        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        public string FromPeriod
        {
            get { return _FromPeriod; }
            set { _FromPeriod = value; }
        }

        public string ToPeriod
        {
            get { return _ToPeriod; }
            set { _ToPeriod = value; }
        }

        public string ExportTo
        {
            get { return _ExportTo; }
            set { _ExportTo = value; }
        }

        public string SortBy
        {
            get { return _SortBy; }
            set { _SortBy = value; }
        }
    }
}
